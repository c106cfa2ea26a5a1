/*
 * Drives one channel tile in the channel list: it shows the channel's name and picture, and picks
 * a click action from whether the channel's data must be downloaded, updated, or is ready to
 * enter. The panel assigns ChannelInfo and then calls InitItem. InitItem and CheckDownload both
 * end in ResetBtn, which sets m_n32State, and OnClickButton branches on that state. While the game
 * logic tracks a download in DownladTargetNumberDic, progress events repaint a cur/total counter
 * instead. Panel-wide delete-mode events toggle the tile's delete button, and delete or clean
 * results destroy the tile or re-evaluate it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_ChannelItem : MonoBehaviour
{
    /// <summary>
    /// Assigned by the panel before InitItem. Event handlers compare against it, or against its Id,
    /// to ignore events meant for other channels.
    /// </summary>
    private CChannelInfo m_pcChannelInfo = null;
    //ReSharper disable once InconsistentNaming
    public CChannelInfo ChannelInfo
    {
        get { return m_pcChannelInfo; }
        set { m_pcChannelInfo = value; }
    }
    Text m_pcChannelName = null;
    Image m_pcChannelImage = null;

    Transform m_pcStatePanel = null;
    Transform m_pcDeleteBtn = null;
    Text m_pcTipText = null;

    /// <summary>
    /// Click mode set by ResetBtn: 2 means the data must be downloaded, 3 means it is outdated, and
    /// 4 means it is ready to enter. The initial -1 matches no case in OnClickButton, so clicks
    /// before ResetBtn does nothing.
    /// </summary>
    private int m_n32State = -1;

    /// <summary>
    /// Assigned in the inspector. ResetBtn puts one of these on the state panel's first child to
    /// mark the tile as needing an update or a download.
    /// </summary>
    public Sprite m_pcNeedUpdataSprite;
    public Sprite m_pcDownloadSprite;

    /// <summary>
    /// Copied from DownladTargetNumberDic by CheckDownload to build the progress text; both stay -1
    /// until this channel's download has been seen.
    /// </summary>
    int m_n32TotalUpdateNum = -1;
    int m_n32AlreadyUpdateNum = -1;

    /// <summary>
    /// Start does the first CheckDownload and clears this flag, so later activations redo the check
    /// in OnEnable. OnEnable runs before Start on the first activation, which is why OnEnable skips
    /// the check then.
    /// </summary>
    bool m_bIsFistLoad = true;

    private void Awake()
    {
        // Child names are fixed by the prefab; if a child is missing, GetComponent is called on
        // null and throws.
        m_pcChannelName = transform.FindChild("Name").GetComponent<Text>();
        m_pcChannelImage = transform.FindChild("Image").GetComponent<Image>();

        m_pcStatePanel = transform.FindChild("StatePanel");
        m_pcDeleteBtn = transform.FindChild("Delete");
        m_pcDeleteBtn.GetComponent<Button>().onClick.AddListener(OnClickDeleteBtn);
        m_pcTipText = transform.FindChild("Text").GetComponent<Text>();

        transform.GetComponent<Button>().onClick.AddListener(OnClickButton);
    }

    void Start () {
        CGLCtrl_GameLogic.Instance.OnUIAsk_SetTextSize(transform);

        if (m_bIsFistLoad)
        {
            CheckDownload();
            m_bIsFistLoad = false;
        }
        if (Screen.height < 1920)
        {
            transform.localScale = Vector3.one;
        }
    }

    void Update () {

    }

    void OnClickDeleteBtn()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowTipPanel, m_pcChannelInfo);
    }

    void OnClickButton()
    {
        // Cases 2 and 3 share their guards. Nothing happens while this channel's download is
        // already tracked, and on a mobile data connection a confirmation event is broadcast
        // instead of starting the transfer, carrying 1 from the download case and 2 from the
        // update case. Offline they differ: a missing download is ignored, while an outdated
        // channel is entered with its current local data.
        switch (m_n32State)
        {
            case 0:
                return;
            case 1:
                CGLCtrl_GameLogic.Instance.OnUIAsk_ActiveChannel();
                break;
            case 2:
                if (CGLCtrl_GameLogic.Instance.DownladTargetNumberDic.ContainsKey(m_pcChannelInfo.Id)) return;

                if (Application.internetReachability == NetworkReachability.NotReachable) return;

                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowUpdataTip, m_pcChannelInfo, 1);
                    return;
                }

                // Only reached over a local area network, the one remaining reachability value.
                CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelTargetInfoData(m_pcChannelInfo.Id);
                break;
            case 3:
                if (CGLCtrl_GameLogic.Instance.DownladTargetNumberDic.ContainsKey(m_pcChannelInfo.Id)) return;

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    CGLCtrl_GameLogic.Instance.OnUIAsk_EnterChannel(m_pcChannelInfo);
                    return;
                }
                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowUpdataTip, m_pcChannelInfo, 2);
                    return;
                }

                CGLCtrl_GameLogic.Instance.OnUIAsk_UpdateChannelTargetInfoData(m_pcChannelInfo.Id);
                break;
            case 4:
                CGLCtrl_GameLogic.Instance.OnUIAsk_EnterChannel(m_pcChannelInfo);
                break;
        }
    }

    void OnEnable()
    {
        // Skipped on the first activation, where Start runs the check instead. On later
        // activations the tile also hides its delete button.
        if(!m_bIsFistLoad)
        {
            CheckDownload();
            m_pcDeleteBtn.gameObject.SetActive(false);
        }

        // Paired with the removals in OnDisable, so a hidden tile receives none of these events.
        CGameEvent.AddListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, OnGameEvent_UploadChannelImageComplete);
        CGameEvent.AddListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelComplet, OnGameEvent_UploadChannelComplet);
		CGameEvent.AddListener<uint, int>(EGameEvent.eGameEvent_UploadTargetStart, OnGameEvent_UploadTargetStart);
		CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_UploadTargetOne, OnGameEvent_UploadTargetOne);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannelRet);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_CleanChannelRet, CleanChannelRet);

        CGameEvent.AddListener(EGameEvent.eGameEvent_OnClickChannnel, OnClickChannnel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_OnClickChannnelCancel, OnClickChannnelCancel);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, OnGameEvent_UploadChannelImageComplete);
        CGameEvent.RemoveListener<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelComplet, OnGameEvent_UploadChannelComplet);
        CGameEvent.RemoveListener<uint, int>(EGameEvent.eGameEvent_UploadTargetStart, OnGameEvent_UploadTargetStart);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_UploadTargetOne, OnGameEvent_UploadTargetOne);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_DelChannelRet, DelChannelRet);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_CleanChannelRet, CleanChannelRet);

        CGameEvent.RemoveListener(EGameEvent.eGameEvent_OnClickChannnel, OnClickChannnel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_OnClickChannnelCancel, OnClickChannnelCancel);
    }

    public void InitItem()
    {
        // Without channel info there is nothing to show, and ResetBtn could not run.
        if (m_pcChannelInfo == null) return;

        if (null != m_pcChannelName)
        {
            m_pcChannelName.text = m_pcChannelInfo.Name;
        }

        if(null != m_pcChannelImage)
        {
            // When the sprite is not loaded yet, the game logic is asked to load it.
            // OnGameEvent_UploadChannelImageComplete applies it once that event arrives for this
            // info.
            if(null != m_pcChannelInfo.PicSprite)
            {
                m_pcChannelImage.sprite = m_pcChannelInfo.PicSprite;
            }
            else if(null != CGLCtrl_GameLogic.Instance)
            {
                CGLCtrl_GameLogic.Instance.OnUIAsk_LoadChannelinfoSprite(m_pcChannelInfo);
            }
        }
        ResetBtn();
    }

	void OnClickChannnel()
	{
        // In delete mode the tile's own button is disabled, so a tap cannot download or enter the
        // channel while the delete button is shown.
        gameObject.GetComponent<Button>().interactable = false;

        m_pcDeleteBtn.gameObject.SetActive(true);
	}

	void OnClickChannnelCancel()
	{
        gameObject.GetComponent<Button>().interactable = true;

        m_pcDeleteBtn.gameObject.SetActive(false);
	}

	void OnGameEvent_UploadChannelImageComplete(CChannelInfo pcChannelInfo)
	{
		// Only the tile whose info matches the event reacts.
		if (pcChannelInfo != m_pcChannelInfo) 
		{
			return;
		}

		m_pcChannelImage.sprite = m_pcChannelInfo.PicSprite;
	}

	void OnGameEvent_UploadChannelComplet(CChannelInfo pcChannelInfo)
	{
		if (pcChannelInfo != m_pcChannelInfo) 
		{
			return;
		}

        ResetBtn();
	}

	void OnGameEvent_UploadTargetStart(uint id, int num)
	{
        // Both download progress events only re-read this channel's counters through
        // CheckDownload.
        if (m_pcChannelInfo.Id != id) return;

        CheckDownload();
	}

	void OnGameEvent_UploadTargetOne(uint id)
	{
        if (m_pcChannelInfo.Id != id) return;

        CheckDownload();
	}

	private void ResetBtn()
	{
        // A channel that is no longer in the user's own list removes its tile entirely, and
        // nothing after this runs.
        if (!CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(m_pcChannelInfo.Id))
        {
            Destroy(gameObject);
            return;
        }

        // Download is checked before update, so a channel with no local target file shows the
        // download sprite even if its version is also stale.
        if (IfNeedDownLoad())
        {
            m_pcStatePanel.GetChild(0).GetComponent<Image>().sprite = m_pcDownloadSprite;
            m_pcStatePanel.gameObject.SetActive(true);
            m_n32State = 2;
        }
        else if (IfNeedUpdate())
        {
            m_pcStatePanel.GetChild(0).GetComponent<Image>().sprite = m_pcNeedUpdataSprite;
            m_pcStatePanel.gameObject.SetActive(true);
            m_n32State = 3;
        }
        else
        {
            m_pcStatePanel.gameObject.SetActive(false);
            m_n32State = 4;
        }

        // In states 2 and 3 the progress text is left as it was; only the ready state hides it.
        if (m_n32State == 4)
        {
            m_pcTipText.gameObject.SetActive(false);
        }
	}

	private void CheckDownload()
	{
		// A null dictionary leaves the tile unchanged, without calling ResetBtn.
		if (null == CGLCtrl_GameLogic.Instance.DownladTargetNumberDic) return;

        // While the channel is tracked, progress is shown with the state panel hidden; for
        // example, CurNumber 3 and TotalNumber 10 give "3/10". Once it is no longer tracked, the
        // text is hidden and ResetBtn picks the state again.
        if (CGLCtrl_GameLogic.Instance.DownladTargetNumberDic.ContainsKey(m_pcChannelInfo.Id))
        {
            m_pcTipText.gameObject.SetActive(true);

            m_n32TotalUpdateNum = CGLCtrl_GameLogic.Instance.DownladTargetNumberDic[m_pcChannelInfo.Id].TotalNumber;
            m_n32AlreadyUpdateNum = CGLCtrl_GameLogic.Instance.DownladTargetNumberDic[m_pcChannelInfo.Id].CurNumber;
            m_pcTipText.text = m_n32AlreadyUpdateNum + "/" + m_n32TotalUpdateNum;
            m_pcStatePanel.gameObject.SetActive(false);
        }else
        {
            m_pcTipText.gameObject.SetActive(false);
            ResetBtn();
        }
	}

	private bool IfNeedUpdate()
	{
         if (m_pcChannelInfo == null)
            return false;
        CLocalChannelVersionInfo pcLocalChannelVersionInfo = CGLCtrl_GameLogic.Instance.GetLocalChannelVersion(m_pcChannelInfo.Id);
        // The channel counts as up to date only when the local version equals the channel's
        // version and is not zero. Local 5 against channel 5 returns false; local 0 against
        // channel 0, or local 4 against 5, returns true.
        if (pcLocalChannelVersionInfo.CurVersion == m_pcChannelInfo.Version && pcLocalChannelVersionInfo.CurVersion != 0)
        {
            return false;
        }
        return true;
	}

    private bool IfNeedDownLoad()
    {
        // Local data counts as present when the channel's targetInfo.json exists; for Id 12 the
        // path is persistentDataPath + "/12/targetInfo.json". Only the file's existence is
        // checked, not its contents.
        string itemPath = Application.persistentDataPath + "/" + m_pcChannelInfo.Id + "/targetInfo.json";

        if (!File.Exists(itemPath))
        {
            return true;
        }
        return false;
    }

    void DelChannelRet(uint id)
    {
        if (id == m_pcChannelInfo.Id)
        {
            Destroy(gameObject);
        }
    }

    void CleanChannelRet(uint id)
    {
        // After the channel's data is cleaned, the tile hides its delete button and ResetBtn picks
        // its state again, which becomes download if the target file is gone.
        if (id == m_pcChannelInfo.Id)
        {
            m_pcDeleteBtn.gameObject.SetActive(false);
            ResetBtn();
        }
    }
}
