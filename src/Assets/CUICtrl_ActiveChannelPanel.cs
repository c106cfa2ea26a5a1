/*
 * Drives the panel where a product code is entered and checked. Awake wires the back, activate,
 * confirm and cancel buttons. Submitting a code of at least ten characters passes it to the game
 * logic. Any other outcome shows an error message right away. The result comes back as an
 * ActiveChannelRet event, which shows a message and blocks the AR component until the user
 * confirms or cancels. Cancelling also leaves the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;
using EasyAR;

public class CUICtrl_ActiveChannelPanel : CUICtrl_UIPanel
{
    private Button m_pcBackBtn;

    private Transform m_pcEasyAR;

    private ARIsEasyBehaviour m_pcARIsEasy;

    private Transform m_pcMessagePanel;

    private Button m_pcConfirmBtn;

    private Text m_pcMessaage;

    private InputField m_pcCodeInput;

    void Awake()
    {
        m_pcBackBtn = transform.FindChild("BackBtn").GetComponent<Button>();

        m_pcEasyAR = transform.FindChild("EasyAR");

        m_pcARIsEasy = m_pcEasyAR.GetComponent<ARIsEasyBehaviour>();

        m_pcMessagePanel = transform.FindChild("MessagePanel");

        m_pcConfirmBtn = m_pcMessagePanel.FindChild("ConfirmBtn").GetComponent<Button>();

        m_pcMessaage = m_pcMessagePanel.FindChild("MessageText").GetComponent<Text>();

        transform.FindChild("ActiveBtn").GetComponent<Button>().onClick.AddListener(OnClick_ActiveBtn);

        m_pcCodeInput = transform.FindChild("CodeInput").GetComponent<InputField>();

        m_pcBackBtn.onClick.AddListener(OnClick_BackBtn);

        m_pcConfirmBtn.onClick.AddListener(OnClick_ConfirmMessage);

        m_pcMessagePanel.FindChild("CancelBtn").GetComponent<Button>().onClick.AddListener(OnClick_CancelBtn);
    }
    void Start()
    {

    }

    void OnEnable()
    {
        CGameEvent.AddListener<int>(EGameEvent.eGameEvent_ActiveChannelRet, OnGameEvent_ActiveChannelRet);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<int>(EGameEvent.eGameEvent_ActiveChannelRet, OnGameEvent_ActiveChannelRet);
    }
	void Update () {
	
	}

    private void OnClick_BackBtn()
    {
        if (null == CGLCtrl_GameLogic.Instance)
        {
            return;
        }

        CGLCtrl_GameLogic.Instance.OnUIAsk_ExitActiveChannelPanel();
    }

    private void OnClick_ConfirmMessage()
    {
        // Unblocks the AR component that OnGameEvent_ActiveChannelRet blocked, then hides the
        // message.
        m_pcARIsEasy.IfBlocked = false;
        m_pcMessagePanel.gameObject.SetActive(false);
    }

    private void OnClick_CancelBtn()
    {
        m_pcARIsEasy.IfBlocked = false;
        m_pcMessagePanel.gameObject.SetActive(false);

        // Cancel does everything confirm does and also exits through the back-button path.
        OnClick_BackBtn();
    }

    private void OnClick_ActiveBtn()
    {
        string strCode = m_pcCodeInput.text;

        // A return value of 0 means the result will arrive later through the event. Codes shorter
        // than ten characters never reach the game logic, because && stops evaluating first.
        if (strCode.Length >= 10 && CGLCtrl_GameLogic.Instance.OnUIAsk_ActiveBarCode(strCode) == 0)
        {
            return;
        }
        
        m_pcMessagePanel.gameObject.SetActive(true);
        m_pcMessaage.text = "请输入正确的验证码";
    }

    private void OnGameEvent_ActiveChannelRet(int n32RetCode)
    {
        m_pcARIsEasy.IfBlocked = true;
        m_pcMessagePanel.gameObject.SetActive(true);
        // Code 3 shows the genuine-product message and code 2 the already-verified message. Every
        // other code shows the failure message.
        if (n32RetCode == 3)
        {
            m_pcMessaage.text = "您的产品为正版产品，请放心使用（防伪码仅可验证一次）";
        }
        else if (n32RetCode == 2)
        {
            m_pcMessaage.text = "您的产品防伪码已被验证过，请确认自己的产品是第一次验证！（请勿重复验证）";
        }
        else
        {
            m_pcMessaage.text = "您的产品防伪码验证失败，请确认您的产品是示例品牌产品！";
        }
    }
}
