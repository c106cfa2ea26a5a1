/*
 * Drives the registration form. Awake caches the inputs and wires Register and Back; OnEnable
 * clears the error and subscribes to eGameEvent_RegisterRet until OnDisable. Register checks the
 * fields locally and sends a CUser to the game logic. The result arrives later and either goes
 * through the same call the Back button uses or reports the phone as already registered.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_RegisterPanel : CUICtrl_UIPanel
{
    private InputField m_pcPhoneInput;
    private InputField m_pcPasswordInput;
    private InputField m_pcNameInput;
    private Text m_pcErrorText;

    void Awake()
    {
        m_pcPhoneInput = transform.FindChild("Phone").GetComponent<InputField>();
        m_pcPasswordInput = transform.FindChild("Password").GetComponent<InputField>();
        m_pcNameInput = transform.FindChild("Name").GetComponent<InputField>();
        m_pcErrorText = transform.FindChild("ErrorText").GetComponent<Text>();

        transform.FindChild("Register").GetComponent<Button>().onClick.AddListener(OnClickRegisterBtn);
        transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(CGLCtrl_GameLogic.Instance.OnUIAsk_RegisterAccount_RegisterPanel);
    }

    void OnEnable()
    {
        m_pcErrorText.text = string.Empty;
        CGameEvent.AddListener<int>(EGameEvent.eGameEvent_RegisterRet, OnGameEvent_RegisterRet);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<int>(EGameEvent.eGameEvent_RegisterRet, OnGameEvent_RegisterRet);
    }

    void OnClickRegisterBtn()
    {
        string phone = m_pcPhoneInput.text;
        // Only the length is checked, so any 11-character text passes, digits or not; for example,
        // "1380000000a" is accepted.
        if (phone == null || phone.Length != 11)
        {
            m_pcErrorText.text = "请输入正确的手机号码！";
            return;
        }
        if (string.IsNullOrEmpty(m_pcPasswordInput.text))
        {
            m_pcErrorText.text = "密码不能为空！";
            return;
        }
        // The phone is passed as both the first and the fourth constructor argument, and the name
        // may be empty.
        CGLCtrl_GameLogic.Instance.OnUIAsk_Register(new CUser(phone, m_pcPasswordInput.text, m_pcNameInput.text, phone, false, 0, ""));
    }

    void OnGameEvent_RegisterRet(int n32Ret)
    {
        // Any result of 0 or less is shown as the already-registered message.
        if (n32Ret > 0)
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_RegisterAccount_RegisterPanel();
        }
        else
        {
            m_pcErrorText.text = "该手机号码已注册！";
        }
    }
}
