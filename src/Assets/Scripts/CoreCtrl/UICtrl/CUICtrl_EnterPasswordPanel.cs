/*
 * Collects a four-digit code from an on-screen keypad into four single-character input fields and
 * hands it to the game logic to check. Digits fill the first empty field, and the fourth digit
 * submits automatically. Del clears the last filled field, and OK submits whatever has been
 * entered. The result comes back as eGameEvent_VerifySetPWD: success hides the panel, failure
 * shows an error text. The fields are emptied each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CUICtrl_EnterPasswordPanel : CUICtrl_UIPanel {

    InputField m_pcFirstInput = null;
    InputField m_pcSecondInput = null;
    InputField m_pcThirdInput = null;
    InputField m_pcFourthInput = null;
    Text m_pcErrorText = null;

    Transform m_pcKeyBoard = null;

    void Awake()
    {
        m_pcFirstInput = transform.FindChild("PasswordContent").FindChild("FirstInput").GetComponent<InputField>();
        m_pcSecondInput = transform.FindChild("PasswordContent").FindChild("SecondInput").GetComponent<InputField>();
        m_pcThirdInput = transform.FindChild("PasswordContent").FindChild("ThirdInput").GetComponent<InputField>();
        m_pcFourthInput = transform.FindChild("PasswordContent").FindChild("FourthInput").GetComponent<InputField>();

        m_pcKeyBoard = transform.FindChild("KeyBoard");

        m_pcErrorText = transform.FindChild("PasswordContent").FindChild("Text").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
        // Start runs only once per panel, so the keypad listeners are added a single time, and the
        // prompt reflects HighPWD as it was when the panel first appeared.
        transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(OnClickBackBtn);

        EventSystem.current.SetSelectedGameObject(m_pcFirstInput.gameObject);

        // A missing HighPWD, or one that is not exactly 4 characters long, shows the prompt text
        // in the error label.
        if(CGLCtrl_GameLogic.Instance.HighPWD == null || CGLCtrl_GameLogic.Instance.HighPWD.Length != 4)
        {
            m_pcErrorText.gameObject.SetActive(true);
            m_pcErrorText.text = "请设置新密码";
        }else
        {
            m_pcErrorText.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_pcKeyBoard.childCount; i++)
        {
            Button btn = m_pcKeyBoard.GetChild(i).GetComponent<Button>();

            // The key's GameObject name is the command: "Del", "OK", or a digit for any other key.
            // Because btn is declared inside the loop, each closure captures its own button.
            btn.onClick.AddListener(delegate () { OnClickKey(btn.gameObject.name); });
        }
    }

    void OnEnable()
    {
        m_pcFirstInput.text = string.Empty;
        m_pcSecondInput.text = string.Empty;
        m_pcThirdInput.text = string.Empty;
        m_pcFourthInput.text = string.Empty;

        CGameEvent.AddListener<bool>(EGameEvent.eGameEvent_VerifySetPWD, VerifySetPWD);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<bool>(EGameEvent.eGameEvent_VerifySetPWD, VerifySetPWD);
    }

    void VerifySetPWD(bool bVerified)
    {

        if(bVerified)
        {
            gameObject.SetActive(false);
            m_pcErrorText.gameObject.SetActive(false);
        }
        else
        {
            m_pcErrorText.text = "密码错误";
            m_pcErrorText.gameObject.SetActive(true);
        }
    }

    void OnClickKey(string str)
    {
        switch (str)
        {
            case "Del":
                OnClickDel();
                break;
            case "OK":
                OnClickOK();
                break;
            default:
                OnClickNum(str);
                break;
        }
    }

    void OnClickNum(string str)
    {
        // Fields fill in order, so keys 1, 2, 3, 4 submit "1234". Once all four fields are full,
        // further digits are ignored until Del is pressed or the panel is re-enabled.
        if(m_pcFirstInput.text == string.Empty)
        {
            m_pcFirstInput.text = str;
        }
        else if (m_pcSecondInput.text == string.Empty)
        {
            m_pcSecondInput.text = str;
        }
        else if (m_pcThirdInput.text == string.Empty)
        {
            m_pcThirdInput.text = str;
        }
        else if (m_pcFourthInput.text == string.Empty)
        {
            m_pcFourthInput.text = str;

            OnClickOK();
        }
    }

    void OnClickDel()
    {
        // Clears from the last field backward and hides the error so the user can retype.
        if (m_pcFourthInput.text != string.Empty)
        {
            m_pcFourthInput.text = string.Empty;
        }
        else if (m_pcThirdInput.text != string.Empty)
        {
            m_pcThirdInput.text = string.Empty;
        }
        else if (m_pcSecondInput.text != string.Empty)
        {
            m_pcSecondInput.text = string.Empty;
        }
        else if (m_pcFirstInput.text != string.Empty)
        {
            m_pcFirstInput.text = string.Empty;
        }
        m_pcErrorText.gameObject.SetActive(false);
    }

    void OnClickOK()
    {
        // The concatenation is submitted even when some fields are empty; after two digits it
        // sends "12".
        string pwd = m_pcFirstInput.text + m_pcSecondInput.text + m_pcThirdInput.text + m_pcFourthInput.text;

        CGLCtrl_GameLogic.Instance.OnUIAsk_VerifySetPWD(pwd);
    }

    void OnClickBackBtn()
    {
        gameObject.SetActive(false);
    }

}
