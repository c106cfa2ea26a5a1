/*
 * Builds the grid of channel tiles for the channels the current user owns, and runs the panel-wide
 * delete mode with its confirmation dialog. Tiles are rebuilt from the game logic's dictionaries
 * whenever eGameEvent_ChannelList fires, or directly on enable when offline; online, enabling asks
 * the game logic to refresh instead. That refresh on enable happens only when the parent root's
 * m_bRefreshChannelPanel flag is set. The delete toggle broadcasts events that tiles listen to,
 * and a tile's delete button reaches back here through eGameEvent_ShowTipPanel. A deletion result
 * lowers the count shown at the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_ChannelPanel : CUICtrl_UIPanel {

    /// <summary>
    /// Prefab for one tile. It must carry CUICtrl_ChannelItem, or InitChannel skips the instance.
    /// </summary>
    public GameObject m_pcChannelItemPrefab;
    private Button m_pcChannelManagermentBtn = null;
    private Transform m_pcChannelContent = null;

    /// <summary>
    /// True while delete mode is on; only OnClickDelete toggles it, and OnDisable resets it.
    /// </summary>
    bool m_IsDelState = false;

    Text m_pcNumberText = null;
    Button m_pcDeleteBtn = null;

    Transform m_pcTipPanel = null;

    /// <summary>
    /// Channel waiting for confirmation in the tip panel; Yes, No and OnDisable clear it.
    /// </summary>
    CChannelInfo m_pcCurChannnel = null;

    CUICtrl_MSUIRoot m_pcUICtrl_MSUIRoot = null;

    void Awake()
    {
        m_pcChannelContent = transform.FindChild("Image").FindChild("ScrollRect").FindChild("ViewPoint").FindChild("ChannelContent");

        Transform pcTopTran = transform.FindChild("Top");
        m_pcNumberText = pcTopTran.FindChild("Number").GetComponent<Text>();

        // The panel must sit directly under the CUICtrl_MSUIRoot, which owns the refresh flag read
        // in OnEnable.
        m_pcUICtrl_MSUIRoot = transform.parent.GetComponent<CUICtrl_MSUIRoot>();

        m_pcDeleteBtn = pcTopTran.FindChild("Delete").GetComponent<Button>();
        m_pcDeleteBtn.onClick.AddListener(OnClickDelete);

        // Runs once here, so the cell size is multiplied a single time per panel instance.
        SetCellSize();

        m_pcTipPanel = transform.FindChild("TipPanel");
        m_pcTipPanel.GetChild(0).FindChild("Yes").GetComponent<Button>().onClick.AddListener(OnClickYes);
        m_pcTipPanel.GetChild(0).FindChild("No").GetComponent<Button>().onClick.AddListener(OnClickNo);

        m_pcChannelContent.FindChild("AddChannelBtn").GetComponent<Button>().onClick.AddListener(OnClickAddChannelBtn);
    }

    // Use this for initialization
    void Start () {

    }
    
    // Update is called once per frame
    void Update () {
	
	}

    void OnClickErWeiMaBtn()
    {
        // Tiles are told to leave delete mode before the channel is activated.
        CGameEvent.Broadcast(EGameEvent.eGameEvent_OnClickChannnelCancel);
        CGLCtrl_GameLogic.Instance.OnUIAsk_ActiveChannel();
    }

    void SetCellSize()
    {
        // Cells are scaled only on screens wider than 9:16, by the width divided by 1080. A
        // 1080x1920 screen is exactly 9:16 and stays unscaled, while 1200x1920 gives 19200 > 17280
        // and a factor of about 1.11.
        if(Screen.width * 16 > Screen.height * 9)
        {
            float fScale = Screen.width / 1080f;
            m_pcChannelContent.GetComponent<GridLayoutGroup>().cellSize *= fScale;
        }
    }

    void OnClickDelete()
    {
        // Entering delete mode makes each enabled tile show its delete button and disable its
        // click. The button hides its image and shows its first child to mark the active state.
        if (!m_IsDelState)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_OnClickChannnel);

            m_pcDeleteBtn.GetComponent<Image>().enabled = false;
            m_pcDeleteBtn.transform.GetChild(0).gameObject.SetActive(true);

            m_IsDelState = true;
        }
        else
        {
            m_pcDeleteBtn.GetComponent<Image>().enabled = true;
            m_pcDeleteBtn.transform.GetChild(0).gameObject.SetActive(false);

            CGameEvent.Broadcast(EGameEvent.eGameEvent_OnClickChannnelCancel);
            m_IsDelState = false;
        }
    }

    // 存储Item的Prefab
    //ReSharper disable once InconsistentNaming
    public GameObject ChannelItemPrefab { get { return m_pcChannelItemPrefab; } }

    //ReSharper disable once InconsistentNaming
    void OnEnable()
    {
        CGameEvent.AddListener(EGameEvent.eGameEvent_ChannelList, InitChannel);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannelRet);
        CGameEvent.AddListener<CChannelInfo>(EGameEvent.eGameEvent_ShowTipPanel, ShowTipPanel);

        // Offline, tiles are built from data already loaded; online, the game logic is asked to
        // refresh, and the panel rebuilds if eGameEvent_ChannelList arrives. Clearing the flag
        // limits this to once per request from the root.
        if (m_pcUICtrl_MSUIRoot.m_bRefreshChannelPanel)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                InitChannel();
            }
            else
            {
                UpdatePanel();
            }
            m_pcUICtrl_MSUIRoot.m_bRefreshChannelPanel = false;
        }
    }
    //ReSharper disable once InconsistentNaming
    void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ChannelList, InitChannel);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannelRet);
        CGameEvent.RemoveListener<CChannelInfo>(EGameEvent.eGameEvent_ShowTipPanel, ShowTipPanel);

        // Delete mode and any pending confirmation are dropped, so the panel reopens in normal
        // mode.
        m_pcDeleteBtn.GetComponent<Image>().enabled = true;
        m_pcDeleteBtn.transform.GetChild(0).gameObject.SetActive(false);
        m_IsDelState = false;

        m_pcCurChannnel = null;
        m_pcTipPanel.gameObject.SetActive(false);
    }

    void OnClick_ChannelManagerBtn( )
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_ChannelManager_ChannelPanel();
    }

    void InitChannel()
    {
        if (null == ChannelItemPrefab) return;
        // 先清空当前频道列表
        ClearChannel();

        var aChannel = new List<CChannelInfo>();
        // Owned entries whose ChannelId has no data in ChannelDic are skipped, so the count shown
        // can be lower than the number of owned entries.
        foreach (var pcUserChannelInfo in CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic)
        {
            if (!CGLCtrl_GameLogic.Instance.ChannelDic.ContainsKey(pcUserChannelInfo.Value.ChannelId))
            {
                continue;
            }
            aChannel.Add(CGLCtrl_GameLogic.Instance.ChannelDic[pcUserChannelInfo.Value.ChannelId]);
        }

        if (aChannel.Count > 0)
        {
            // 通知预加载器开始加载
            CGameEvent.Broadcast(EGameEvent.eGameEvent_StartLoad, aChannel.Count);

            // The preloader is first told the tile count, then gets one completion event per tile
            // that was set up; an instance without the item component sends none.
            foreach (CChannelInfo pcChannelInfo in aChannel)
            {
                GameObject pcItemGO = Instantiate(ChannelItemPrefab);

                CUICtrl_ChannelItem pcItemUICtrl = pcItemGO.GetComponent<CUICtrl_ChannelItem>();
                if (null == pcItemUICtrl)
                {
                    Debug.LogWarning("CUICtrl_ChannelPanel.OnChannelList() if (null == pcItemUICtrl)");
                    continue;
                }

                // 显示类赋值
                pcItemUICtrl.ChannelInfo = pcChannelInfo;
                // ChannelInfo has to be set before InitItem, which reads it to fill the tile and
                // choose its state.
                pcItemUICtrl.InitItem();
                pcItemGO.transform.SetParent(m_pcChannelContent);

                // 通知预加载Image
                CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
            }

            m_pcNumberText.text = aChannel.Count.ToString();

            // Keeps the add button after all the new tiles in the grid.
            m_pcChannelContent.FindChild("AddChannelBtn").SetAsLastSibling();
        }
        else
        {
            m_pcNumberText.text = aChannel.Count.ToString();
            // With no channels, the preloader still receives a count of zero.
            CGameEvent.Broadcast(EGameEvent.eGameEvent_StartLoad, 0);
        }
    }

    void ClearChannel()
    {
        int n32Count = m_pcChannelContent.childCount;
        for (int i = n32Count - 1; i >= 0; i--)
        {
            // Only children carrying a tile component are destroyed, so AddChannelBtn survives the
            // rebuild.
            if (null == m_pcChannelContent.GetChild(i).GetComponent<CUICtrl_ChannelItem>())
            {
                continue;
            }
            Destroy(m_pcChannelContent.GetChild(i).gameObject);
        }
    }

    void UpdatePanel()
    {
        if (null == CGLCtrl_GameLogic.Instance) return;

        // A user ID of 0 requests OnUIAsk_UpdateChannelList; any other ID requests the user
        // channel info list.
        if (CGLCtrl_GameLogic.Instance.CurUser.ID == 0)
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelList();
        }
        else
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateUserChannelInfoList();
        }
    }

    void DelChannelRet(uint id)
    {
        // Decrements the number that InitChannel wrote into the count text, so "3" becomes "2".
        // When it reaches 0 or below, OnClickDelete toggles delete mode, which leaves it off when
        // the deletion was made from delete mode.
        int n32Num = int.Parse(m_pcNumberText.text) - 1;
        m_pcNumberText.text = n32Num.ToString();

        if(n32Num<=0)
        {
            OnClickDelete();
        }
    }

    void ShowTipPanel(CChannelInfo pcChannelInfo)
    {
        // Requests for channels the user does not own are ignored, and the dialog stays hidden.
        if (!CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(pcChannelInfo.Id)) return;

        m_pcCurChannnel = pcChannelInfo;

        m_pcTipPanel.GetChild(0).FindChild("Text").GetComponent<Text>().text = "删除后需要重新下载资源，才能进行3D互动。请问是否删除？" ;

        m_pcTipPanel.gameObject.SetActive(true);
    }

    void OnClickYes()
    {
        // Ownership is checked again at confirmation time. With no pending channel, Yes does
        // nothing and the dialog stays open.
        if (m_pcCurChannnel == null || !CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(m_pcCurChannnel.Id)) return;

        // The tile itself is removed later, when eGameEvent_DelChannelRet for this Id reaches it.
        CGLCtrl_GameLogic.Instance.OnUIAsk_DelChannel(m_pcCurChannnel.Id);
        m_pcCurChannnel = null;

        m_pcTipPanel.gameObject.SetActive(false);
    }

    void OnClickNo()
    {
        m_pcCurChannnel = null;

        m_pcTipPanel.gameObject.SetActive(false);
    }


    void OnClickAddChannelBtn()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowARChannelPanel);
    }

}
