/*
 * Runs the AR channel panel. It builds a scrollable list of channel entries and a row of type
 * filter buttons from the game logic's channel and channel-type dictionaries, and has sound, help
 * and download-prompt controls. When the panel is enabled and the parent root's refresh flag is
 * set, it rebuilds from cached data when offline, or asks the game logic for fresh lists when
 * online. InitChannel and InitType also run whenever the list events fire. The dictionary
 * m_pcARChannelItemDic links each entry object to its channel type, and type-button events use it
 * to show or hide entries. When adding a channel succeeds, the panel asks whether to download
 * resources now.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_ARPanel : CUICtrl_UIPanel
{
    public GameObject m_pcARChannelItemPrefab;

    public GameObject m_pcChannelTypeBtnPrefab;

    private Transform m_pcChannelTypeBtnContent;

    private Transform m_pcChannelContent;

    /// <summary>
    /// Maps each instantiated entry object to its channel type as a uint, which the type filter
    /// compares against. It is emptied on every rebuild.
    /// </summary>
    private Dictionary<GameObject, uint> m_pcARChannelItemDic;

    private Button m_pcSoundBtn;

    private Button m_pcHelpBtn;

    public Sprite m_pcPlaySprite;

    public Sprite m_pcNoPlaySprite;

    private Transform m_pcTipPanel;

    /// <summary>
    /// Holds the id from the latest add-channel result, so the Yes button knows which channel's
    /// target data to request.
    /// </summary>
    private uint m_un32CurChannelId;
    
    private bool m_bIsFirstLoad = true;

    private CUICtrl_MSUIRoot m_pcUICtrl_MSUIRoot;

    void Awake()
    {
        // These fixed child-index paths depend on the prefab's hierarchy. Reordering the children
        // under TypeList or ChannelList changes which transform is used.
        m_pcChannelTypeBtnContent = transform.FindChild("TypeList").GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        m_pcChannelContent = transform.FindChild("ChannelList").GetChild(0).GetChild(0).GetChild(0);

        m_pcSoundBtn = transform.FindChild("Sound").GetComponent<Button>();

        m_pcSoundBtn.onClick.AddListener(OnClickSoundBtn);

        m_pcHelpBtn = transform.FindChild("Help").GetComponent<Button>();

        m_pcUICtrl_MSUIRoot = transform.parent.GetComponent<CUICtrl_MSUIRoot>();

        m_pcHelpBtn.onClick.AddListener(OnClick_Help);

        // The sound icon starts from the saved global sound flag, and OnClickSoundBtn keeps it in
        // step later.
        if (CGLCtrl_GameLogic.Instance.m_bIsPlaySound)
        {
            m_pcSoundBtn.transform.GetComponent<Image>().sprite = m_pcPlaySprite;
        }
        else
        {
            m_pcSoundBtn.transform.GetComponent<Image>().sprite = m_pcNoPlaySprite;
        }

        m_pcARChannelItemDic = new Dictionary<GameObject, uint>();

        m_pcTipPanel = transform.FindChild("TipPanel");

        m_pcTipPanel.GetChild(0).FindChild("No").GetComponent<Button>().onClick.AddListener(OnClick_No);
        m_pcTipPanel.GetChild(0).FindChild("Yes").GetComponent<Button>().onClick.AddListener(OnClick_Yes);

        SetCellSize();
    }

    void Update()
    {

    }

    private void SetCellSize()
    {
        
    }

    void OnEnable()
    {
        // Listeners are registered before the refresh below, so InitChannel, InitType and the type
        // filter can respond to events raised during it.
        CGameEvent.AddListener(EGameEvent.eGameEvent_ChannelList, InitChannel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ChannelTypeList, InitType);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, OnClickChannelTypeBtn);

        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannelRet);

        if (m_pcUICtrl_MSUIRoot.m_bRefreshARPanel)
        {
            // Offline, the lists are built straight from the cached dictionaries. InitChannel runs
            // first because its ClearChannel also removes the type buttons, while InitType only
            // appends new ones.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                InitChannel();
                InitType();
            }
            else
            {
                UpdatePanel();
            }

            // Clearing the root's flag limits the rebuild to once, until the root sets the flag
            // again.
            m_pcUICtrl_MSUIRoot.m_bRefreshARPanel = false;

            // Broadcasting type 0 reaches this panel's own OnClickChannelTypeBtn, which treats 0
            // as "show all", so every entry starts visible.
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, 0);
        }
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ChannelList, InitChannel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ChannelTypeList, InitType);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, OnClickChannelTypeBtn);

        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannelRet);
    }

    private void OnClickSoundBtn()
    {
        CGLCtrl_GameLogic.Instance.m_bIsPlaySound = !CGLCtrl_GameLogic.Instance.m_bIsPlaySound;

        if (CGLCtrl_GameLogic.Instance.m_bIsPlaySound)
        {
            m_pcSoundBtn.transform.GetComponent<Image>().sprite = m_pcPlaySprite;
        }
        else 
        {
            m_pcSoundBtn.transform.GetComponent<Image>().sprite = m_pcNoPlaySprite;
        }

        // The AudioSource on the parent is enabled or disabled to match the flag, and the choice
        // is saved to the user config.
        transform.parent.GetComponent<AudioSource>().enabled = CGLCtrl_GameLogic.Instance.m_bIsPlaySound;

        CGLCtrl_GameLogic.Instance.SaveUserConf();
    }

    private void OnClickChannelTypeBtn(uint type)
    {
        foreach (KeyValuePair<GameObject, uint> pcChannelItemPair in m_pcARChannelItemDic)
        {
            // Type 0 shows every entry. Any other value shows only the entries stored with that
            // type: for type 2, entries of type 2 stay active and all others are hidden.
            if(type == 0 || type == pcChannelItemPair.Value)
            {
                pcChannelItemPair.Key.SetActive(true);
            }
            else
            {
                
                pcChannelItemPair.Key.SetActive(false);
            }
        }
    }

    private void OnClickErWeiMaBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_ActiveChannel();
    }

    private void UpdatePanel()
    {
        if (null == CGLCtrl_GameLogic.Instance)
        {
            return;
        }

        CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelList();

        CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelTypeList();  
    }

    private void ClearChannel()
    {
        int n32Count = m_pcChannelContent.childCount;
        // Children are removed from the last index down. This clears both the channel entries and
        // the type buttons.
        for (int i = n32Count - 1; i >= 0; --i)
        {
            Destroy(m_pcChannelContent.GetChild(i).gameObject);
        }

        int n32TypeBtnCount = m_pcChannelTypeBtnContent.childCount;
        for (int i = n32TypeBtnCount - 1; i >= 0; --i)
        {
            Destroy(m_pcChannelTypeBtnContent.GetChild(i).gameObject);
        }
    }

    private void InitType()
    {
        if (null == m_pcChannelTypeBtnPrefab)
        {
            return;
        }

        // One button is appended per channel type. Nothing is removed here, so calling this
        // without InitChannel's clear first leaves the old buttons in place.
        foreach (KeyValuePair<uint, CChannelType> pcChannelTypePair in CGLCtrl_GameLogic.Instance.ChannelTypeDic)
        {
            GameObject pcChannelTypeBtnItemObj = GameObject.Instantiate(m_pcChannelTypeBtnPrefab);
            pcChannelTypeBtnItemObj.transform.SetParent(m_pcChannelTypeBtnContent);
            pcChannelTypeBtnItemObj.GetComponent<CUICtrl_TypeBtnItem>().Init(pcChannelTypePair.Value);
        }
    }

    private void InitChannel()
    {
        if (null == m_pcARChannelItemPrefab)
        {
            return;
        }

        // Old objects and their dictionary entries are dropped before rebuilding, so the filter
        // never refers to destroyed entries.
        ClearChannel();
        m_pcARChannelItemDic.Clear();

        // The load count announced is the full size of ChannelDic. Each entry that gets created
        // afterwards broadcasts one LoadOneCompplete.
        CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_StartLoad, CGLCtrl_GameLogic.Instance.ChannelDic.Count);

        List<uint> pcAddedChannelInfo = new List<uint>();
        // The first pass creates entries only for channels the user has not added, so those come
        // first in the list.
        foreach (KeyValuePair<uint, CChannelInfo> pcChannelItemPair in CGLCtrl_GameLogic.Instance.ChannelDic)
        {
            if (CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(pcChannelItemPair.Value.Id))
            {
                continue;
            }

            GameObject pcItem = GameObject.Instantiate(m_pcARChannelItemPrefab);
            // Width is 90% of the screen and height is that width divided by 3.6. At a width of
            // 1080 this gives 972 by 270, though Init then overwrites both.
            pcItem.transform.GetComponent<LayoutElement>().preferredWidth = Screen.width * 0.9f;
            pcItem.transform.GetComponent<LayoutElement>().preferredHeight = Screen.width * 0.9f / 3.6f;
            CUICtrl_ARChannelItem pcItemUICtrl = pcItem.GetComponent<CUICtrl_ARChannelItem>();
            if (null == pcItemUICtrl)
            {
                Debug.LogWarning("CUICtrl_ChannelPanel.OnChannelList() if (null == pcItemUICtrl)");
                continue;
            }
            pcItemUICtrl.ChannelInfo = pcChannelItemPair.Value;
            pcItemUICtrl.Init();

            pcItem.transform.SetParent(m_pcChannelContent);
            m_pcARChannelItemDic.Add(pcItem, (uint)pcChannelItemPair.Value.Type);

            pcAddedChannelInfo.Add(pcChannelItemPair.Key);
            CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
        }

        // The second pass creates entries for every channel not recorded in the first pass. That
        // means already-added channels, plus any skipped for lacking the entry component. For
        // example, with channels 1, 2 and 3 where the user has 2, the order is 1, 3, then 2.
        foreach (KeyValuePair<uint, CChannelInfo> pcChannelItemPair in CGLCtrl_GameLogic.Instance.ChannelDic)
        {
            if (pcAddedChannelInfo.Contains(pcChannelItemPair.Key))
            {
                continue;
            }

            GameObject pcItem = GameObject.Instantiate(m_pcARChannelItemPrefab);
            CUICtrl_ARChannelItem pcItemUICtrl = pcItem.GetComponent<CUICtrl_ARChannelItem>();
            if (null == pcItemUICtrl)
            {
                Debug.LogWarning("CUICtrl_ChannelPanel.OnChannelList() if (null == pcItemUICtrl)");
                continue;
            }
            pcItemUICtrl.ChannelInfo = pcChannelItemPair.Value;
            pcItemUICtrl.Init();

            pcItem.transform.SetParent(m_pcChannelContent);
            m_pcARChannelItemDic.Add(pcItem, (uint)pcChannelItemPair.Value.Type);
            CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
        }

        // Moves the list content back to its origin after the rebuild.
        m_pcChannelContent.localPosition = Vector3.zero;
    }

    private void OnClick_Help()
    {
        transform.parent.FindChild("OperationPanel").gameObject.SetActive(true);
    }

    private void AddChannelRet(uint id)
    {
        m_un32CurChannelId = id;

        // On a mobile data connection the prompt adds a suggestion to switch to Wi-Fi before
        // downloading.
        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            m_pcTipPanel.FindChild("Image/Text").GetComponent<Text>().text = "是否立即下载资源\n(当前为移动网络,建议切换到wifi状态再下载。)";
        }
        else
        {
            m_pcTipPanel.FindChild("Image/Text").GetComponent<Text>().text = "是否立即下载资源";
        }

        m_pcTipPanel.gameObject.SetActive(true);
    }

    private void OnClick_Yes()
    {
        // Requests target data for the channel stored by the last AddChannelRet, then hides the
        // prompt.
        CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelTargetInfoData(m_un32CurChannelId);

        m_pcTipPanel.gameObject.SetActive(false);
    }

    private void OnClick_No()
    {
        m_pcTipPanel.gameObject.SetActive(false);
    }
}
