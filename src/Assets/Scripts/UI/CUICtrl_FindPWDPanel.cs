/*
 * Resets a password by phone number in three steps. OnClickSendBtn checks that the number has 11
 * characters and asks the game logic to verify it. The VerifyPhoneRet reply starts the SendCode
 * coroutine, which posts an SMS request over HTTP. On success it stores the phone number and the
 * code, locks the phone field and starts a 60-second resend countdown. OnClickResetBtn checks the
 * fields and the stored code, then asks the game logic to reset. ResetPWDRet reports the result,
 * and after a success it sets m_bClosePanel so that the next Confirm click leaves the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using OBVOLIX.FenraRa.GameData;
using System.Security.Cryptography;
using System.Text;
using LitJson;

public class CUICtrl_FindPWDPanel : CUICtrl_UIPanel {

	private const string SmsSdkAppId = "YOUR_SMS_SDK_APP_ID";

	private Button m_pcSendBtn;
	private InputField m_pcTelNumInput;
	private InputField m_pcCodeInput;
	private InputField m_pcPasswordInput;

	/// <summary>
	/// Seconds gathered toward the next countdown tick; Update resets it to 0 on each whole second.
	/// </summary>
	private float timer = 0;
	private bool  m_bBegin = false;
	/// <summary>
	/// Set only after a successful reset. OnClickConfirmBtn reads it to go back to the register
	/// panel.
	/// </summary>
	private bool m_bClosePanel = false;

	/// <summary>
	/// Taken from the input in VerifyPhoneRet and kept only if SendCode succeeds. Any failure, or a
	/// finished reset, empties it. OnClickResetBtn treats any length other than 11 as "no code
	/// requested".
	/// </summary>
	private String phone = String.Empty;

	/// <summary>
	/// Holds the number SendCode sent, as decimal text. OnClickResetBtn compares the typed code to
	/// it exactly.
	/// </summary>
	private String m_pszCurCode = String.Empty;


	void Start()
	{
        transform.FindChild("Image").FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(OnClickImageBackBtn);
        m_pcSendBtn = transform.FindChild("Image").FindChild("Send").GetComponent<Button>();
        m_pcSendBtn.onClick.AddListener(OnClickSendBtn);
        transform.FindChild("Image").FindChild("Reset").GetComponent<Button>().onClick.AddListener(OnClickResetBtn);
		transform.FindChild("ErrorPanel").FindChild("Image").FindChild("Confirm").GetComponent<Button>().onClick.AddListener(OnClickConfirmBtn);

        m_pcTelNumInput = transform.FindChild("Image").FindChild("Tel").GetComponent<InputField>();
        m_pcCodeInput = transform.FindChild("Image").FindChild("Code").GetComponent<InputField>();
        m_pcPasswordInput = transform.FindChild("Image").FindChild("NewPWD").GetComponent<InputField>();
	}

    /// <summary>
    /// Each time the panel is shown, the code and password are cleared and the phone field is
    /// unlocked, since SendCode locks it. The phone text itself is kept. The null checks cover
    /// cases where the fields are not yet assigned, because Start fills them.
    /// </summary>
    void OnEnable()
    {
        if(null != m_pcCodeInput)
        {
            m_pcCodeInput.text = string.Empty;
        }

        if(null != m_pcPasswordInput)
        {
            m_pcPasswordInput.text = string.Empty;
        }

        if(null != m_pcTelNumInput)
        {
            m_pcTelNumInput.interactable = true;
        }

        m_bClosePanel = false;
        CGameEvent.AddListener<String>(EGameEvent.eGameEvent_ShowErrorPanel, ShowErrorPanel);

        CGameEvent.AddListener<int>(EGameEvent.eGameEvent_VerifyPhoneRet, VerifyPhoneRet);
        CGameEvent.AddListener<int>(EGameEvent.eGameEvent_ResetPWDRet, ResetPWDRet);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<String>(EGameEvent.eGameEvent_ShowErrorPanel, ShowErrorPanel);

        CGameEvent.RemoveListener<int>(EGameEvent.eGameEvent_VerifyPhoneRet, VerifyPhoneRet);
        CGameEvent.RemoveListener<int>(EGameEvent.eGameEvent_ResetPWDRet, ResetPWDRet);
    }

    /// <summary>
    /// The countdown starts at -1 so Update does nothing until a send starts. Example:
    /// OnClickSendBtn sets it to 1, so the button shows 1, then 0 after a second, and unlocks a
    /// second later when it reaches -1. SendCode's 60 gives roughly a one-minute lock.
    /// </summary>
    int countdown = -1;
	void Update(){
		if (m_bBegin) {
			timer += Time.deltaTime;
			if (timer >= 1) {
				timer = 0;
				countdown--;
			}

			if(countdown >= 0)
			{
				m_pcSendBtn.interactable = false;
				m_pcSendBtn.gameObject.GetComponentInChildren<Text>().text = countdown+"秒";
			}
			else
			{
				m_pcSendBtn.interactable = true;
				m_pcSendBtn.gameObject.GetComponentInChildren<Text>().text = "发送验证码";
				m_bBegin = false;
			}
		}
	}

    /// <summary>
    /// 0 is success. Any other value shows the failure message and keeps the entered data.
    /// </summary>
    void ResetPWDRet(int n32Ret)
    {
        if (n32Ret == 0)
        {
			ShowErrorPanel("重置密码成功！");
            phone = String.Empty;
			m_bClosePanel =  true;
        }
        else
        {
            ShowErrorPanel("重置密码失败！");
        }
    }

    void OnClickImageBackBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_RegisterAccount_RegisterPanel();
    }

	/// <summary>
	/// Hides the message panel. Only after a successful reset does this also return to the register
	/// panel, clearing the flag first so it happens once.
	/// </summary>
	void OnClickConfirmBtn()
	{
		transform.FindChild("ErrorPanel").gameObject.SetActive (false);
		if (m_bClosePanel) {
			m_bClosePanel = false;
			OnClickImageBackBtn ();
		}  
	}

	void ShowErrorPanel(String str)
	{
		transform.FindChild("ErrorPanel").FindChild ("Image").FindChild ("ErrorText").GetComponent<Text> ().text = str;
		transform.FindChild("ErrorPanel").gameObject.SetActive (true);
	}

    /// <summary>
    /// 1 continues to sending the code. The input is checked again because it may have changed
    /// while verification was pending. 0 and all other values each show their own message.
    /// </summary>
    void VerifyPhoneRet(int n32Ret)
    {
        if(n32Ret == 1)
        { 
            phone = m_pcTelNumInput.text;
            if (phone == null || phone.Length != 11)
            {
				ShowErrorPanel("请输入正确的手机号码！");
                return;
            }

            StartCoroutine(SendCode(phone));
        }
        else if (n32Ret == 0)
        {
            ShowErrorPanel("手机号码未注册！");
        }
        else
        {
			ShowErrorPanel("该手机号码注册异常！");
        }
    }

    /// <summary>
    /// Only the length is checked here. The short countdown of 1 disables the button while the
    /// verify request is pending.
    /// </summary>
    void OnClickSendBtn()
    {
        if(m_pcTelNumInput.text.Length != 11)
        {
			ShowErrorPanel("请输入正确的手机号码！");
            return;
        }
        countdown = 1;
        m_bBegin = true;
        CGLCtrl_GameLogic.Instance.OnUIAsk_VerifyPhone(m_pcTelNumInput.text);
    }

    /// <summary>
    /// The checks run in order: code requested, code entered, password entered, code matches. The
    /// first one that fails shows its message and stops.
    /// </summary>
    void OnClickResetBtn()
    {
        String code = m_pcCodeInput.text;
        String password = m_pcPasswordInput.text;

        if(phone.Length != 11)
        {
			ShowErrorPanel("请先获取验证码！");
            return;
        }

        if(code == String.Empty)
        {
			ShowErrorPanel("请输入验证码！");
            return;
        }

        if(password == String.Empty)
        {
			ShowErrorPanel("密码不能为空！");
            return;
        }

        if (code != m_pszCurCode)
        {
            ShowErrorPanel("验证码错误！");
            return;
        }
        CGLCtrl_GameLogic.Instance.OnUIAsk_ResetPWD(phone,  m_pcPasswordInput.text, code);
    }

    void AskResetPWD()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_ResetPWD(phone, m_pcPasswordInput.text, m_pcCodeInput.text);
    }

    /// <summary>
    /// Returns the first run of adjacent characters whose code lies strictly between the two
    /// bounds, or the fallback text if there is none. Example: if only indexes 2 and 3 qualify, the
    /// scan stops at 4 and returns Substring(2, 2).
    /// </summary>
    String StringToHanZI(String str)
    {
        int   n32Char = -1;
        int   start = -1;
        int   end = -1;
        for (int iorder = 0; iorder < str.Length; iorder++)
        {
            n32Char = str[iorder];
            if (n32Char > 19968 && n32Char < 40869)
            {
                if (start >= 0)
                {
                    end = iorder;
                }
                else
                {
                    start = iorder;
                    end = iorder;
                }
            }
            else if (start >= 0 && end >= 0)
            {
                break;
            }
        }
        if (end >= start && end >= 0)
        {
            return str.Substring(start, end - start + 1);
        }
        return "发生未知错误";
    } 

    /// <summary>
    /// Maps four random bytes into [min, max) by taking the remainder. For 100000 to 1000000 the
    /// range is 900000, which gives six-digit values. max must be greater than min, because a range
    /// of 0 divides by zero.
    /// </summary>
    static int SecureRandomRange(int min, int max)
    {
        byte[] bytes = new byte[4];
        RandomNumberGenerator rng = RandomNumberGenerator.Create();
        rng.GetBytes(bytes);
        uint value = BitConverter.ToUInt32(bytes, 0);
        return min + (int)(value % (uint)(max - min));
    }

    /// <summary>
    /// Each failure path empties phone, so Reset stays blocked until a code is really sent.
    /// </summary>
    IEnumerator SendCode(string telephone)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowErrorPanel("验证码发送失败");
            phone = String.Empty;
            yield break;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        int random = SecureRandomRange(100000, 1000000);
       
        // The URL comes from the FENRARA_SMS_URL environment variable, or the built-in address if
        // it is not set. The random value also becomes the code.
        String url = (Environment.GetEnvironmentVariable("FENRARA_SMS_URL") ?? "https://yun.tim.qq.com/v5/tlssmssvr/sendsms") + "?sdkappid=" + SmsSdkAppId + "&random=" + random;

        // CFunction.GetMsgData builds the body from the phone number and the random value. The
        // yield waits for the request to finish.
        WWW www = new WWW(url, UTF8Encoding.UTF8.GetBytes(CFunction.GetMsgData(telephone, random)), headers);
        yield return www;
        if(null != www.error)
        {
            ShowErrorPanel("验证码发送失败");
            phone = string.Empty;
        }
        else
        {
            // result 0 means the SMS was accepted. Otherwise the service's errmsg is shown as it
            // is.
            CMsgRet ret = JsonMapper.ToObject<CMsgRet>(www.text);
            if(ret.result == 0)
            {
                ShowErrorPanel("验证码已发送！");
                m_pcTelNumInput.interactable = false;
                phone = telephone;
                m_pszCurCode = "" + random;
                countdown = 60;
                m_bBegin = true;
            }
            else
            {
                ShowErrorPanel(ret.errmsg);
                phone = string.Empty;
            }
        }
    }
     
    /// <summary>
    /// Builds uppercase hex, two characters per byte, 32 in all. Because of ASCII encoding, any
    /// non-ASCII character is hashed as '?'.
    /// </summary>
    public string Md5Sum(string input)
    {
        // Use input string to calculate MD5 hash
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }
     
}
