/*
 * Drives the AR study screen. Awake wires named child buttons and a slider to handlers that
 * forward each request to CGLCtrl_GameLogic.Instance. OnEnable and OnDisable subscribe to target
 * events on CGameEvent, so the loading text and identify box follow the loading state. The slider
 * moves the camera's RealityPlane child along z. The photo button saves a PNG screenshot under
 * persistentDataPath and shows it in the Photo child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EasyAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CUICtrl_StudyPanel : CUICtrl_UIPanel
{
    void Awake()
    {
        // Each control is looked up by child name. If a child is missing, FindChild yields null
        // and the GetComponent call throws, so the prefab must keep these names.
        m_pcBackBtn = transform.FindChild("BackBtn").GetComponent<Button>();
        m_pcChangeViewBtn = transform.FindChild("ChangeViewBtn").GetComponent<Button>();
        m_pcPlayVoiceBtn = transform.FindChild("PlayVoiceBtn").GetComponent<Button>();
        m_pcTakePhotoBtn = transform.FindChild("TakePhoto").GetComponent<Button>();
        m_pcChangeCameraBtn = transform.FindChild("ChangeCamera").GetComponent<Button>();
        m_pcLoadingText = transform.FindChild("LoadingText").gameObject;
        m_pcIdentifyBox = transform.FindChild("IdentifyBox").gameObject;
        transform.FindChild("Reset").GetComponent<Button>().onClick.AddListener(OnClick_ResetBtn);
        // RealityPlane is searched under Camera.main, so a camera tagged MainCamera with that
        // child must exist when the panel wakes.
        m_pcRealityPlane = Camera.main.transform.FindChild("RealityPlane");
        m_pcSlider = transform.FindChild("Slider").GetChild(0).GetComponent<Slider>();
        m_pcSlider.onValueChanged.AddListener(onSliderValueChanged);
        m_pcBackBtn.onClick.AddListener(OnClick_BackBtn);
        m_pcChangeViewBtn.onClick.AddListener(OnClick_ChangeViewBtn);
        m_pcPlayVoiceBtn.onClick.AddListener(OnClick_PlayVoiceBtn);
        m_pcTakePhotoBtn.onClick.AddListener(OnClick_TakePhotoBtn);
        m_pcChangeCameraBtn.onClick.AddListener(OnClick_ChangeCameraBtn);
    }

    /// <summary>
    /// 设置Slider的值的时候调用
    /// </summary>
    /// <param name="value">更改后的值</param>
    void onSliderValueChanged(float value)
    {
        // Maps the slider value linearly to the plane's local z: 0 gives 495, 0.5 gives 372.5 and
        // 1 gives 250, so raising the slider brings the plane nearer the camera.
        m_pcRealityPlane.localPosition = new Vector3(0,0,495-245*value);
        CGLCtrl_GameLogic.Instance.OnUIAsk_OnSliderValueChanged();
    }
    
    // Use this for initialization
    void Start()
    {
        // The voice button is hidden only in the Coloring3D state, while the loading text starts
        // hidden in every state until InitTargetStart shows it.
        if (CGLCtrl_GameLogic.Instance.CurGameState == OBVOLIX.FenraRa.GameData.EGameState.eGameState_Coloring3D)
        {
            m_pcPlayVoiceBtn.gameObject.SetActive(false);
        }
        m_pcLoadingText.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private Vector3 m_pcOriginalSize;
    private Quaternion m_pcOriginalAngle;
    private bool m_bIsPlaying = false;
    private bool m_IsRecording = false;

    private Button m_pcBackBtn;
    private Button m_pcChangeViewBtn;
    private Button m_pcZoomBtn;
    private Button m_pcShrinkBtn;
    private Button m_pcPlayVoiceBtn;
    private Button m_pcRecordBtn;
    private Button m_pcTakePhotoBtn;
    private Button m_pcChangeCameraBtn;
    //调节ARCamera的位置的滑条
    private Slider m_pcSlider;
    private bool m_bStart = false;
    private bool m_bChangeView = false;
    private RaycastHit hit;

    private void CheckInput()
    {
        if (Input.touchCount < 2)
            return;
        
        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);

        //如果第二点触摸开始，记录旧手指的位置，作为下一帧的前一帧数据参考
        if (newTouch2.phase == TouchPhase.Began)
        {
            oldTouch2 = newTouch2;
            oldTouch1 = newTouch1;
            return;
        }
        //计算老的两点距离和新的两点间距离，变大要放大模型，变小要放小模型
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

        //两个距离之差，为正表示放大手势， 为负表示缩小手势
        float offset = newDistance - oldDistance;
        if (Math.Abs(offset) <= 100)
        {
            float offsetX = oldTouch1.position.x - newTouch1.position.x;
            CGLCtrl_GameLogic.Instance.OnUIAsk_RotateModel(offsetX);
        }
        else
        {
            float scaleFactor = offset / 10000;
            CGLCtrl_GameLogic.Instance.OnUIAsk_SetModelSize(scaleFactor);
        }
    }

    void OnEnable()
    {
        // Each subscription is removed with the same signature in OnDisable. A disabled panel
        // therefore gets no target events, and re-enabling it does not add duplicates.
        CGameEvent.AddListener(EGameEvent.eGameEvent_InitTargetStart, InitTargetStart);
        CGameEvent.AddListener<uint, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetFound);
        CGameEvent.AddListener(EGameEvent.eGameEvent_InitTargetComplete, InitTargetComplete);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_InitTargetStart, InitTargetStart);
        CGameEvent.RemoveListener<uint, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetFound);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_InitTargetComplete, InitTargetComplete);
    }

    //当对象找到的时候
    void TargetFound(uint id, AssetBundle assb, Transform tran)
    {
        m_pcIdentifyBox.SetActive(false);
    }

    void InitTargetStart()
    {
        // Model loading shows the loading text and hides the identify box; InitTargetComplete
        // hides the text again but leaves the box hidden.
        m_pcLoadingText.SetActive(true);
        m_pcIdentifyBox.SetActive(false);
    }

    void InitTargetComplete()
    {
        m_pcLoadingText.SetActive(false);
    }

    Transform GetTopGO(Transform tran)
    {
        if (tran == null)
        {
            return null;
        }

        if (tran.GetComponent<EasyImageTargetBehaviour>() != null)
        {
            return tran;
        }

        return GetTopGO(tran.parent);
    }

    void OnClick_BackBtn()
    {
        Application.Quit();
    }

    void OnClick_ChangeViewBtn()
    {
        // The flag still holds the old view here. Leaving the changed view sets the icon back to 0
        // degrees, and entering it turns the icon 90 degrees about z. The flipped flag is then
        // passed on.
        if (m_bChangeView)
        {
            m_pcChangeViewBtn.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            m_pcChangeViewBtn.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
        m_bChangeView = !m_bChangeView;
        CGLCtrl_GameLogic.Instance.OnUIAsk_ChangeView(m_bChangeView);
    }

    void OnClick_ZoomBtn()
    {
        if (null == CGLCtrl_GameLogic.Instance)
        {
            return;
        }
        CGLCtrl_GameLogic.Instance.OnUIAsk_ZoomTarget();
    }

    void OnClick_ShrinkBtn()
    {
        if (null == CGLCtrl_GameLogic.Instance)
        {
            return;
        }
        CGLCtrl_GameLogic.Instance.OnUIAsk_ShrinkTarget();
    }

    void OnClick_PlayVoiceBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_PlayVoice();
    }

    void OnClick_TakePhotoBtn()
    {
        StartCoroutine(WaitCaptureScreen());
    }

    IEnumerator WaitCaptureScreen()
    {
        //写到屏幕上比较丑，暂时隐藏ui
        transform.localPosition = Vector3.one * 10000;
        Texture2D cutImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);//创建纹理  
       
        //等待本帧渲染结束后再读取屏幕
        yield return new WaitForEndOfFrame();  
        cutImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);//读取屏幕矩阵图像 
        cutImage.Apply();
        // Yielding the texture, which is not a yield instruction, just resumes the coroutine on
        // the next frame.
        yield return cutImage;  

        byte[] byt = cutImage.EncodeToPNG();
        // The name is OLY plus the local time as yyyyMMddHHmmss plus .png, and it is stored on the
        // game logic. The sharepic folder is created before the write so the path exists.
        CGLCtrl_GameLogic.Instance.PhotoName = "OLY" + string.Format("{0:yyyyMMddHHmmss}", DateTime.Now) + ".png";
        Directory.CreateDirectory(Application.persistentDataPath + "/sharepic");
        File.WriteAllBytes(Application.persistentDataPath + "/sharepic/" + CGLCtrl_GameLogic.Instance.PhotoName, byt);//保存图片  

        //将图片赋值给ui
        if (null != transform.FindChild("Photo").GetComponent<RawImage>().texture)
        {
            Destroy(transform.FindChild("Photo").GetComponent<RawImage>().texture);
        }
        transform.FindChild("Photo").GetComponent<RawImage>().texture = cutImage;
        transform.FindChild("Photo").gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
    }

    void OnClick_ResetBtn()
    {
        // Reset returns the panel to waiting for a target: the identify box is shown, the loading
        // text hidden and CurTarget cleared before the game logic reset.
        m_pcIdentifyBox.SetActive(true);
        m_pcLoadingText.SetActive(false);
        CGLCtrl_GameLogic.Instance.CurTarget = null;
        CGLCtrl_GameLogic.Instance.OnUIAsk_ResetBtn();
    }

    void OnClick_ChangeCameraBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_ChangeCamera();
    }

    private Vector3 m_pcOriVec;
    private GameObject m_pcLoadingText;
    private GameObject m_pcIdentifyBox;
    private Transform m_pcRealityPlane;

    private bool m_bZoom = false;
    private Vector2 touchfirst = Vector2.zero;
    private Vector2 touchsecond = Vector2.zero;
    private Vector2 lastTouchPos1 = Vector2.zero;
    private Vector2 lastTouchPos2 = Vector2.zero;
    private Touch oldTouch1, oldTouch2;
}
