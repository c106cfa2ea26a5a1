/*
 * Drives the login form. Awake caches the inputs and the error label and wires five buttons.
 * OnEnable clears the error, refills phone and password from the current user when remembering is
 * on, and subscribes to the login result; OnDisable unsubscribes. Pressing Login checks the fields
 * locally and passes a CUser to the game logic, and the reply arrives later as the
 * eGameEvent_LoginRet broadcast, which either completes the login or shows an error.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_LoginPanel : CUICtrl_UIPanel
{
    private InputField m_pcPhoneInput;
    private InputField m_pcPasswordInput;
    private Text m_pcRememberText;
    private Text m_pcErrorText;

    void Awake()
    {
        m_pcPhoneInput = transform.FindChild("Phone").GetComponent<InputField>();
        m_pcPasswordInput = transform.FindChild("Password").GetComponent<InputField>();
        m_pcRememberText = transform.FindChild("Remember").GetComponentInChildren<Text>();
        m_pcErrorText = transform.FindChild("ErrorText").GetComponent<Text>();

        transform.FindChild("Login").GetComponent<Button>().onClick.AddListener(OnClickLoginBtn);
        transform.FindChild("Remember").GetComponent<Button>().onClick.AddListener(OnClickRememberBtn);
        transform.FindChild("Register").GetComponent<Button>().onClick.AddListener(CGLCtrl_GameLogic.Instance.OnUIAsk_RegisterAccount_LoginPanel);
        transform.FindChild("Forget").GetComponent<Button>().onClick.AddListener(CGLCtrl_GameLogic.Instance.OnUIAsk_ForgetPassword);
        transform.FindChild("Guest").GetComponent<Button>().onClick.AddListener(CGLCtrl_GameLogic.Instance.OnUIAsk_LoginByVector);
    }

    void OnEnable()
    {
        m_pcErrorText.text = string.Empty;
        if (CGLCtrl_GameLogic.Instance.RememberPWD)
        {
            m_pcPhoneInput.text = CGLCtrl_GameLogic.Instance.CurUser.UserPhone;
            m_pcPasswordInput.text = CGLCtrl_GameLogic.Instance.CurUser.Password;
        }
        ShowRemember();
        // The handler stays registered only while the panel is shown; its type must be
        // Callback<int,int> to match whatever is already registered for this event, or CGameEvent
        // throws.
        CGameEvent.AddListener<int, int>(EGameEvent.eGameEvent_LoginRet, OnGameEvent_LoginRet);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<int, int>(EGameEvent.eGameEvent_LoginRet, OnGameEvent_LoginRet);
    }

    void ShowRemember()
    {
        m_pcRememberText.text = CGLCtrl_GameLogic.Instance.RememberPWD ? "√ 记住密码" : "记住密码";
    }

    void OnClickRememberBtn()
    {
        // The flag is kept on the game logic rather than on this panel, so the next OnEnable reads
        // it back to decide whether to refill the fields.
        CGLCtrl_GameLogic.Instance.RememberPWD = !CGLCtrl_GameLogic.Instance.RememberPWD;
        ShowRemember();
    }

    void OnClickLoginBtn()
    {
        if (string.IsNullOrEmpty(m_pcPhoneInput.text) || string.IsNullOrEmpty(m_pcPasswordInput.text))
        {
            m_pcErrorText.text = "手机号码和密码不能为空！";
            return;
        }
        m_pcErrorText.text = string.Empty;
        CGLCtrl_GameLogic.Instance.OnUIAsk_Login(new CUser(0, m_pcPhoneInput.text, m_pcPasswordInput.text));
    }

    void OnGameEvent_LoginRet(int n32Ret, int n32Type)
    {
        // A positive result completes the login, -3 shows the network error text, and 0 or any
        // other value shows the wrong phone or password text.
        if (n32Ret > 0)
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_LoginIn(CGLCtrl_GameLogic.Instance.RememberPWD);
        }
        else if (n32Ret == -3)
        {
            m_pcErrorText.text = "网络连接失败，请检查网络！";
        }
        else
        {
            m_pcErrorText.text = "手机号码或密码错误！";
        }
    }
}
