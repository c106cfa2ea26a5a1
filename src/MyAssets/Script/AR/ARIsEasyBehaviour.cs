/*
 * Splits camera use by game state. In the AR state with a current channel, Start spawns an image
 * target for each recognition picture of that channel. In other states, barcode text from
 * BarCodeScanner is handed to the game logic unless IfBlocked is set. While enabled, it also
 * listens for eGameEvent_ChangeCamera to flip between the front and back cameras; both
 * subscriptions are dropped in OnDisable.
 */
using UnityEngine;
using OBVOLIX.FenraRa.GameData;

namespace EasyAR
{
    /// <summary>
    /// 摄像头的主人：AR场景里加载频道的识别图，其他场景里扫描二维码
    /// </summary>
    public class ARIsEasyBehaviour : MonoBehaviour
    {
        public bool IfBlocked = false;

        void Start()
        {
            if (CGLCtrl_GameLogic.Instance.CurGameState == EGameState.eGameState_AR && null != CGLCtrl_GameLogic.Instance.CurChannelInfo)
            {
                LoadChanel(CGLCtrl_GameLogic.Instance.CurChannelInfo);
            }
        }

        void OnEnable()
        {
            BarCodeScanner.TextMessage += OnTextMessage;
            CGameEvent.AddListener(EGameEvent.eGameEvent_ChangeCamera, ChangeCamera);
        }

        void OnDisable()
        {
            BarCodeScanner.TextMessage -= OnTextMessage;
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_ChangeCamera, ChangeCamera);
        }

        /// <summary>
        /// 每个目标的每张识别图创建一个ImageTarget
        /// </summary>
        void LoadChanel(CChannelInfo pcChannelInfo)
        {
            // Pictures are looked up per channel; for example, channel 7 with picture a.jpg gives
            // persistentDataPath/7/a.jpg.
            string pszDirPath = Application.persistentDataPath + "/" + pcChannelInfo.Id + "/";
            foreach (CTargetInfo pcTargetInfo in pcChannelInfo.TargetDic.Values)
            {
                CreateTarget(pcTargetInfo, pszDirPath, pcTargetInfo.RecognitionPictureName);
                if (!string.IsNullOrEmpty(pcTargetInfo.RecognitionPictureName2))
                {
                    CreateTarget(pcTargetInfo, pszDirPath, pcTargetInfo.RecognitionPictureName2);
                }
            }
        }

        void CreateTarget(CTargetInfo pcTargetInfo, string pszDirPath, string pszPictureName)
        {
            // Each target is a fresh copy of the prefab held by the game logic, and its behaviour
            // gets the full path rather than the bare file name.
            GameObject pcTarget = (GameObject)Instantiate(CGLCtrl_GameLogic.Instance.ImageTargetPrefab);
            EasyImageTargetBehaviour pcBehaviour = pcTarget.GetComponent<EasyImageTargetBehaviour>();
            pcBehaviour.TargetInfo = pcTargetInfo;
            pcBehaviour.RecognitionPictureName = pszDirPath + pszPictureName;
            pcBehaviour.TargetName = pcTargetInfo.Name;
        }

        void OnTextMessage(string pszText)
        {
            // In the AR state, scanned text is dropped whatever the value of IfBlocked.
            if (!IfBlocked && CGLCtrl_GameLogic.Instance.CurGameState != EGameState.eGameState_AR)
            {
                CGLCtrl_GameLogic.Instance.OnEasyARAsk_GotText(pszText);
            }
        }

        void ChangeCamera()
        {
            CameraDevice.Type = CameraDevice.Type == CameraDeviceType.Back ? CameraDeviceType.Front : CameraDeviceType.Back;
        }
    }
}
