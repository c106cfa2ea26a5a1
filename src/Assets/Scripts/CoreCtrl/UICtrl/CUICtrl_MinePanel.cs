/*
 * Awake wires the three buttons once; OnEnable rewrites the name label each time the panel is
 * shown, using the phone number when the user name is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUICtrl_MinePanel : CUICtrl_UIPanel
{
    void Awake()
    {
        transform.FindChild("Message").GetComponent<Button>().onClick.AddListener(OnClickMessageBtn);
        transform.FindChild("Activate").GetComponent<Button>().onClick.AddListener(CGLCtrl_GameLogic.Instance.OnUIAsk_ActiveChannel);
        transform.FindChild("Password").GetComponent<Button>().onClick.AddListener(OnClickPasswordBtn);
    }

    void OnEnable()
    {
        OBVOLIX.FenraRa.GameData.CUser pcUser = CGLCtrl_GameLogic.Instance.CurUser;
        transform.FindChild("Name").GetComponent<Text>().text = string.IsNullOrEmpty(pcUser.UserName) ? pcUser.UserPhone : pcUser.UserName;
    }

    void OnClickMessageBtn()
    {
        // An ID of 0 sends the login-tip event instead of opening the message panel.
        if (CGLCtrl_GameLogic.Instance.CurUser.ID == 0)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowLoginTipPanel);
            return;
        }
        CGLCtrl_GameLogic.Instance.OnUIAsk_ShowLeaveMessagePanel();
    }

    void OnClickPasswordBtn()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowEnterPassWordPanel);
    }
}
