/*
 * Controls one list entry for an AR channel: it shows the channel's name, description, popularity
 * and picture, and an add button. The owning panel sets ChannelInfo and then calls Init, which
 * fills the texts and either shows the picture or asks the game logic to load it. While the entry
 * is enabled it listens on the shared CGameEvent bus for two events. One sets the picture once the
 * upload for this exact channel object completes. The other disables the button once adding this
 * channel's id succeeds. Clicking the button asks the game logic to add the channel by its id.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_ARChannelItem : CUICtrl_UIPanel
{
    private CChannelInfo		m_pcChannelInfo;
    private Button				m_pcButton;

    public CChannelInfo ChannelInfo
    {
        get { return m_pcChannelInfo; }
        set { m_pcChannelInfo = value; }
    }

    void Awake()
    {
        m_pcButton = transform.FindChild("Button").GetComponent<Button>();

        m_pcButton.onClick.AddListener(OnClickBtn);

        // Text sizing is requested in Awake, so it runs once when the entry is created, before
        // Init fills the texts.
        CGLCtrl_GameLogic.Instance.OnUIAsk_SetTextSize(transform);
    }

	void Start ()
    {
        //临时修改
        float scale = transform.localScale.x;
        transform.localScale = Vector3.one;
        transform.GetComponent<LayoutElement>().preferredWidth *= scale;
        transform.GetComponent<LayoutElement>().preferredHeight *= scale;
        //临时修改
    }
	
	void Update ()
    {
	
	}

    private void OnClickBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_AddChannel(m_pcChannelInfo.Id);
    }

    void OnEnable()
    {
        CGameEvent.AddListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, UploadChannelImageComplete);

        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannel);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, UploadChannelImageComplete);

        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_AddChannelRet, AddChannel);
    }

    public void Init()
    {
        // With no channel assigned, Init leaves every text, the sprite and the button unchanged.
        if (null == m_pcChannelInfo)
        {
            return;
        }

        transform.FindChild("MingZi").GetComponent<Text>().text = m_pcChannelInfo.Name;

        transform.FindChild("BeiZhu").GetComponent<Text>().text = m_pcChannelInfo.Description;

        transform.FindChild("RenQi").GetComponent<Text>().text = "人气：" + m_pcChannelInfo.Popularity;

        if (null != m_pcChannelInfo.PicSprite)
        {
            transform.FindChild("Image").GetComponent<Image>().sprite = m_pcChannelInfo.PicSprite;
        }
        else if (null != CGLCtrl_GameLogic.Instance)
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_LoadChannelinfoSprite(m_pcChannelInfo);
        }

        // Channels the user already has show the "added" label and a disabled button. All others
        // show "add" and can be clicked.
        if (CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(m_pcChannelInfo.Id))
        {
            m_pcButton.transform.GetComponentInChildren<Text>().text = "已添加";
            m_pcButton.interactable = false;
        }
        else
        {
            m_pcButton.GetComponentInChildren<Text>().text = "添加";
            m_pcButton.interactable = true;
        }

        // These sizes replace any preferred size set before Init. Screen.width is an int, so the
        // height uses integer division: a width of 720 gives 720 * 300 / 1080 = 200.
        transform.GetComponent<LayoutElement>().preferredWidth = Screen.width;
        transform.GetComponent<LayoutElement>().preferredHeight = Screen.width * 300 / 1080;
    }

    private void UploadChannelImageComplete(CChannelInfo pcChannelInfo)
    {
        // The check compares references, so only the same CChannelInfo object this entry holds
        // updates its image.
        if (pcChannelInfo != m_pcChannelInfo)
        {
            return;
        }

        transform.FindChild("Image").GetComponent<Image>().sprite = m_pcChannelInfo.PicSprite;
    }

    private void AddChannel(uint id)
    {
        if (id != m_pcChannelInfo.Id)
        {
            return;
        }

        m_pcButton.GetComponentInChildren<Text>().text = "已添加";
        m_pcButton.interactable = false;
    }
}
