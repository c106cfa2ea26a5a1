/*
 * Drives the main scene's UI: a three-tab bar, content panels of which one is tracked as current,
 * a loading overlay, an update or download prompt, an offline prompt and a login prompt. Panels
 * change either through tab clicks routed to OnClickKey or through global game events subscribed
 * in OnEnable and removed in OnDisable. The show methods hide m_pcLastPanel, activate their target
 * and store it, and the three tab panels also move the tab highlight. The update prompt works in
 * two steps: ShowUpdataTip stores a channel and type that OnClickYes and OnClickNo later act on.
 * Quit, re-login and login requests go out through CGLCtrl_GameLogic.
 */
using UnityEngine;
using OBVOLIX.FenraRa.GameData;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;

public class CUICtrl_MSUIRoot : CUICtrl_UIRoot
{
    /// <summary>
    /// Set to true whenever an add-channel result event arrives; this class itself never reads or
    /// clears it.
    /// </summary>
    public bool m_bRefreshChannelPanel = true;
    /// <summary>
    /// Set to true by the delete-channel result event in the same way; this class never reads or
    /// clears it.
    /// </summary>
    public bool m_bRefreshARPanel = true;

    /// <summary>
    /// Panel currently shown; each show method hides it before showing its own target, and
    /// OnClickKey compares against it to ignore taps on the tab already showing.
    /// </summary>
    private CUICtrl_UIPanel m_pcLastPanel;
    private CUICtrl_UIPanel m_pcChannelPanel;
    private CUICtrl_UIPanel m_pcManagerPanel;
    private CUICtrl_UIPanel m_pcMessagePanel;
    private CUICtrl_UIPanel m_pcEnterPasswordPanel;
    private CUICtrl_UIPanel m_pcQRScanPanel;
    private CUICtrl_UIPanel m_pcMinePanel;
    private CUICtrl_UIPanel m_pcActiveChannelPanel;
    private CUICtrl_UIPanel m_pcLeaveMessagePanel;
    private CUICtrl_UIPanel m_pcARChannelPanel;

    private Transform m_pcLoadingPanel;
    private Transform m_pcTabPanel;

    private Transform m_pcUpdataTip;
    /// <summary>
    /// Channel captured by ShowUpdataTip for OnClickYes and OnClickNo, so it is only meaningful
    /// once the prompt has been shown.
    /// </summary>
    private CChannelInfo m_pcCurChannel;
    /// <summary>
    /// Highlight objects, one per tab (child 1 of each tab button); the three tab show methods
    /// leave exactly one of them active.
    /// </summary>
    private GameObject m_pcARStoreGO;
    private GameObject m_pcMyARGO;
    private GameObject m_pcMeGO;
    private Transform m_pcOutlinePanel;

    /// <summary>
    /// Lets the login tip interrupt a Me tab tap only once per lifetime of this component; after
    /// that the tap goes straight to the mine panel.
    /// </summary>
    private bool m_bIsShowLoginTipPanel = true;
    private Transform m_pcLoginTipPanel;

    /// <summary>
    /// Prompt type from ShowUpdataTip: 1 selects the download labels and makes No just close the
    /// prompt; any other value selects the update labels and makes No enter the channel as it is.
    /// </summary>
    private int m_n32CurType;
    void Awake()
    {
        m_pcChannelPanel = transform.FindChild("ChannelPanel").GetComponent<CUICtrl_ChannelPanel>();
        m_pcQRScanPanel = transform.FindChild("QRScanPanel").GetComponent<CUICtrl_QRScanPanel>();
        m_pcMinePanel = transform.FindChild("MinePanel").GetComponent<CUICtrl_MinePanel>();
        m_pcLeaveMessagePanel = transform.FindChild("LeaveMessagePanel").GetComponent<CUICtrl_MessagePanel>();
        m_pcActiveChannelPanel = transform.FindChild("ActiveChannelPanel").GetComponent<CUICtrl_ActiveChannelPanel>();
        m_pcARChannelPanel = transform.FindChild("ARPanel").GetComponent<CUICtrl_ARPanel>();
        m_pcEnterPasswordPanel = transform.FindChild("EnterPasswordPanel").GetComponent<CUICtrl_EnterPasswordPanel>();
        m_pcLoadingPanel = transform.FindChild("LoadPanel");
        m_pcUpdataTip = transform.FindChild("UpdataTip");

        // Clicking the prompt's own Button closes it; child 1 holds the Yes and No buttons.
        m_pcUpdataTip.GetComponent<Button>().onClick.AddListener(CloseUpdataTip);
        m_pcUpdataTip.GetChild(1).FindChild("Yes").GetComponent<Button>().onClick.AddListener(OnClickYes);
        m_pcUpdataTip.GetChild(1).FindChild("No").GetComponent<Button>().onClick.AddListener(OnClickNo);

        m_pcTabPanel = transform.FindChild("Tab");
        // Tabs are fixed by child index: 0 for the AR store, 1 for my AR, 2 for me; the highlight
        // starts on tab 1 to match the initial channel panel.
        m_pcARStoreGO = m_pcTabPanel.GetChild(0).GetChild(1).gameObject;
        m_pcMyARGO = m_pcTabPanel.GetChild(1).GetChild(1).gameObject;
        m_pcMeGO = m_pcTabPanel.GetChild(2).GetChild(1).gameObject;
        m_pcMyARGO.SetActive(true);
        // btn is declared inside the loop, so each listener captures its own button and passes
        // that button's GameObject name to OnClickKey.
        for (int i = 0; i < 3; i++)
        {
            Button btn = m_pcTabPanel.GetChild(i).GetComponent<Button>();
            btn.onClick.AddListener(() => { OnClickKey(btn.gameObject.name); });
        }
        m_pcOutlinePanel = transform.FindChild("OutlinePanel");
        m_pcLoginTipPanel = transform.FindChild("LoginTipPanel");

    }

    void Start()
    {
        // Start runs after Awake, so the panel references exist; m_pcLastPanel is still null here,
        // so nothing is hidden and the channel panel becomes the first view.
        OnShow_ChannelPanel();
        // Offline prompt: No quits the application and Yes sets the game state back to login.
        m_pcOutlinePanel.FindChild("Image").FindChild("No").GetComponent<Button>().onClick.AddListener(ExitGame);
        m_pcOutlinePanel.FindChild("Image").FindChild("Yes").GetComponent<Button>().onClick.AddListener(ReLogin);
        // Login tip: No goes through OnClick_Cancel and Yes requests the login state.
        m_pcLoginTipPanel.FindChild("Image").FindChild("No").GetComponent<Button>().onClick.AddListener(OnClick_Cancel);
        m_pcLoginTipPanel.FindChild("Image").FindChild("Yes").GetComponent<Button>().onClick.AddListener(OnClick_Login);
    }


    void ExitGame()
    {
        Application.Quit();
    }
    void ReLogin()
    {
        CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
    }

    private void OnEnable()
    {
        // The null check lets this object enable before the game logic singleton exists, in which
        // case the AudioSource keeps its current enabled state.
        if(CGLCtrl_GameLogic.Instance != null)
        {
            GetComponent<AudioSource>().enabled = CGLCtrl_GameLogic.Instance.m_bIsPlaySound;
        }
        
        // Each subscription here is matched by a removal in OnDisable with the same event, handler
        // and type arguments, so these handlers run only while the object is enabled.
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowChannelPanel, OnShow_ChannelPanel);
        // The main-panel event and the channel-panel event both lead to the channel panel.
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowMainPanel, OnShow_ChannelPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowARChannelPanel, OnShow_ARChannelPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowManagerPanel, OnShow_ManagerPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowEnterPassWordPanel, OnShow_EnterPasswordPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowQRScenePanel, OnShow_QRScanPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowMinePanel, OnShow_MinePanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowActiveChannelInfoPanel, OnGameEvent_ShowActiveChannelInfoPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ExitActiveChannelPanel, OnGameEvent_ExitActiveChannelPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowLeaveMessagePanel, OnShow_LeaveMessagePanel);
        CGameEvent.AddListener<int>(EGameEvent.eGameEvent_StartLoad, StartLoad);
        CGameEvent.AddListener<CChannelInfo, int>(EGameEvent.eGameEvent_ShowUpdataTip, ShowUpdataTip);
        CGameEvent.AddListener(EGameEvent.eGameEvent_Outline, ShowOutlinePanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowLoginTipPanel, ShowLoginTipPanel);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannel);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannel);
        
    }
   
    private void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowChannelPanel, OnShow_ChannelPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowMainPanel, OnShow_ChannelPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowARChannelPanel, OnShow_ARChannelPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowManagerPanel, OnShow_ManagerPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowEnterPassWordPanel, OnShow_EnterPasswordPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowQRScenePanel, OnShow_QRScanPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowMinePanel, OnShow_MinePanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowActiveChannelInfoPanel, OnGameEvent_ShowActiveChannelInfoPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ExitActiveChannelPanel, OnGameEvent_ExitActiveChannelPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowLeaveMessagePanel, OnShow_LeaveMessagePanel);
        CGameEvent.RemoveListener<int>(EGameEvent.eGameEvent_StartLoad, StartLoad);
        CGameEvent.RemoveListener<CChannelInfo, int>(EGameEvent.eGameEvent_ShowUpdataTip, ShowUpdataTip);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_Outline, ShowOutlinePanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowLoginTipPanel, ShowLoginTipPanel);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannel);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannel);
    }

    private void AddChannel(uint un32ChannelId)
    {
        m_bRefreshChannelPanel = true;
    }

    private void DelChannel(uint un32ChannelId)
    {
        m_bRefreshARPanel = true;
    }

    private void ShowOutlinePanel()
    {
        m_pcOutlinePanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// Receives the clicked tab's GameObject name, so the case labels must match the hierarchy
    /// names exactly; a name that matches no case does nothing.
    /// </summary>
    private void OnClickKey(string str)
    {
        switch (str)
        {
            case "ARStroe":
                // Tapping the tab that is already showing returns without changing anything.
                if (m_pcLastPanel == m_pcARChannelPanel)
                {
                    return;
                }
                OnShow_ARChannelPanel();
                break;
            case "MyAR":
                if (m_pcLastPanel == m_pcChannelPanel)
                {
                    return;
                }
                OnShow_ChannelPanel();
                break;
            case "Me":
                if (m_pcLastPanel == m_pcMinePanel)
                {
                    return;
                }
                // With a user ID of 0 the first Me tap only opens the login tip and clears the
                // flag: tap Me, the tip opens; tap Me again, the mine panel opens. Cancelling the
                // tip also opens the mine panel through OnClick_Cancel.
                if (CGLCtrl_GameLogic.Instance.CurUser.ID == 0 && m_bIsShowLoginTipPanel)
                {
                    ShowLoginTipPanel();
                    m_bIsShowLoginTipPanel = false;
                    return;
                }
                OnShow_MinePanel();
                break;
        }

    }

    /// <summary>
    /// Shows the AR store panel and moves the highlight to tab 0; the matching methods below do the
    /// same for tab 1 and tab 2.
    /// </summary>
    void OnShow_ARChannelPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcARChannelPanel.gameObject.SetActive(true);
        m_pcARStoreGO.SetActive(true);
        m_pcMyARGO.SetActive(false);
        m_pcMeGO.SetActive(false);
        m_pcLastPanel = m_pcARChannelPanel;
    }
    void OnShow_ChannelPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcChannelPanel.gameObject.SetActive(true);
        m_pcARStoreGO.SetActive(false);
        m_pcMyARGO.SetActive(true);
        m_pcMeGO.SetActive(false);
        m_pcLastPanel = m_pcChannelPanel;

    }

    void OnShow_ManagerPanel()
    {
        // Without a manager panel reference the call returns and the current view stays as it is.
        if (null == m_pcManagerPanel)
        {
            return;
        }
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcManagerPanel.gameObject.SetActive(true);

        m_pcLastPanel = m_pcManagerPanel;
    }
    /// <summary>
    /// The password, QR, leave-message and active-channel panels replace the current panel but
    /// leave the tab highlight where it was.
    /// </summary>
    void OnShow_EnterPasswordPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcEnterPasswordPanel.gameObject.SetActive(true);

        m_pcLastPanel = m_pcEnterPasswordPanel;
    }
    void OnShow_QRScanPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcQRScanPanel.gameObject.SetActive(true);

        m_pcLastPanel = m_pcQRScanPanel;
    }
    void OnShow_MinePanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcMinePanel.gameObject.SetActive(true);
        m_pcARStoreGO.SetActive(false);
        m_pcMyARGO.SetActive(false);
        m_pcMeGO.SetActive(true);

        m_pcLastPanel = m_pcMinePanel;
    }
    void OnShow_LeaveMessagePanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcLeaveMessagePanel.gameObject.SetActive(true);

        m_pcLastPanel = m_pcLeaveMessagePanel;
    }
    void OnGameEvent_GameStateChanged(EGameState eNewGameState)
    {
    }
    void OnGameEvent_ShowActiveChannelInfoPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.gameObject.SetActive(false);
        }
        m_pcActiveChannelPanel.gameObject.SetActive(true);

        m_pcLastPanel = m_pcActiveChannelPanel;
    }

    void OnGameEvent_ExitActiveChannelPanel()
    {
        // Hides the active-channel panel directly, then switches to the mine panel;
        // OnShow_MinePanel also hides m_pcLastPanel in case another panel was recorded as last.
        if (null != m_pcActiveChannelPanel)
        {
            m_pcActiveChannelPanel.gameObject.SetActive(false);
        }
        OnShow_MinePanel();
    }

    /// <summary>
    /// Any positive value shows the loading overlay, and zero or below hides it; for example 2
    /// shows it and 0 hides it.
    /// </summary>
    private void StartLoad(int num)
    {
        if (num <= 0)
        {
            m_pcLoadingPanel.gameObject.SetActive(false);
        }
        else
        {
            m_pcLoadingPanel.gameObject.SetActive(true);
        }        
    }

    private void OnClickYes()
    {
        m_pcUpdataTip.gameObject.SetActive(false);
        // Uses the channel stored by ShowUpdataTip, so this handler assumes the prompt was opened
        // through that method first.
        CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelTargetInfoData(m_pcCurChannel.Id);
    }
    void OnClickNo()
    {
        m_pcUpdataTip.gameObject.SetActive(false);
        // Type 1 (download prompt) only closes the prompt; any other type enters the stored
        // channel without updating it.
        if (m_n32CurType == 1)
        {
            m_pcUpdataTip.gameObject.SetActive(false);
        }
        else
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_EnterChannel(m_pcCurChannel);
        }
    }

    private void ShowUpdataTip(CChannelInfo pcChannel,int type)
    {
        m_pcCurChannel = pcChannel;
        m_n32CurType = type;
        m_pcUpdataTip.gameObject.SetActive(true);
        // A single prompt object serves both types, so both button labels are rewritten on every
        // call.
        if(m_n32CurType == 1)
        {
            m_pcUpdataTip.GetChild(1).FindChild("Yes").GetComponentInChildren<Text>().text = "立即下载";
            m_pcUpdataTip.GetChild(1).FindChild("No").GetComponentInChildren<Text>().text = "取消下载";
        }
        else
        {
            m_pcUpdataTip.GetChild(1).FindChild("Yes").GetComponentInChildren<Text>().text = "立即更新";
            m_pcUpdataTip.GetChild(1).FindChild("No").GetComponentInChildren<Text>().text = "直接进入";
        }
    }

    private void CloseUpdataTip()
    {
       
        m_pcUpdataTip.gameObject.SetActive(false);
    }

   
    private void ShowLoginTipPanel()
    {
        m_pcLoginTipPanel.gameObject.SetActive(true);
        // The message depends on whether the mine panel is active: there it says the action needs
        // login, and anywhere else it recommends registering.
        if (m_pcMinePanel.gameObject.activeSelf)
        {
            m_pcLoginTipPanel.FindChild("Image").FindChild("Text").GetComponent<Text>().text = "该操作需登录后才能进行";
        }
        else
        {
            m_pcLoginTipPanel.FindChild("Image").FindChild("Text").GetComponent<Text>().text = "建议注册登录以获得更准确的宝宝行为数据";
        }
    }

    private void OnClick_Cancel()
    {
        // The tip closes either way; when the mine panel is not showing, cancelling also switches
        // to it, finishing the Me tab tap that the tip interrupted.
        if (m_pcMinePanel.gameObject.activeSelf)
        {
            m_pcLoginTipPanel.gameObject.SetActive(false);
        }
        else
        {
            OnShow_MinePanel();
            m_pcLoginTipPanel.gameObject.SetActive(false);
        }
    }

    private void OnClick_Login()
    {
        // Same request as ReLogin: it only sets the game state on the game logic singleton to
        // login.
        CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
    }
}
