/*
 * Singleton MonoBehaviour that survives scene loads and is the single entry point the UI calls:
 * each OnUIAsk_ method either broadcasts a CGameEvent or starts a coroutine. The coroutines call
 * the HTTP server through WWW, parse replies with LitJson into shared dictionaries, and mirror
 * those to JSON and XML files under persistentDataPath, which are read back when a request fails
 * or there is no network. Each frame Update drains queued network messages and ticks a heartbeat
 * that loads the scene matching the current game state. It also ticks a daily usage limit, a
 * 60-second server ping and a download queue capped at ten running jobs. A successful login keeps
 * a session id from the cookie header, and later request URLs append it.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using LitJson;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;
using OBVOLIX.FenraRa.Tools;

public class CGLCtrl_GameLogic
    : MonoBehaviour
{
    //-----------------------------------------------
    EGameState          m_eCurGameState;
    /// <summary>
    /// Source of the CMsg objects that CheckHandleMsg drains every frame; while it is null
    /// PopMsgFromGS returns null and DisconnectServer returns -1.
    /// </summary>
    CNetConnector       m_pcNetConnector;
    CGOCtrl_ObjMgr      m_pcCurObjMgr = null;
    CUICtrl_UIRoot      m_pcUIRoot = null;
    public GameObject   ImageTargetPrefab;
    Dictionary<uint, CChannelInfo> m_pcChanelDic;
    Dictionary<uint, CChannelType> m_pcChannelTypeDic;
    Dictionary<uint, CUserChannelInfo> m_pcSelfUserChannelInfoDic;
    Dictionary<uint, CLocalChannelVersionInfo> m_pcLocalChannelVersionInfoDic;
    Dictionary<uint, CMessage> m_pcMessageDic;
    Dictionary<uint, List<CTargetInfo>> m_pcNetTargetInfoDic;
    CUser m_pcCurUser;
    CChannelInfo m_pcCurChannelInfo;
    CClientInfo m_pcClientInfo;
    string m_pszSessionId;
    string m_pszPhotoName;
    /// <summary>
    /// Four-character management password: VerifySetPWD stores the first valid entry, and later
    /// entries are compared against it. It is persisted in Conf.xml.
    /// </summary>
    string m_pszHighPWD;
    /// <summary>
    /// Daily usage limit in minutes, compared against m_fLastProtectTimer by CheckProtectTime; a
    /// value of 0 turns the check off entirely.
    /// </summary>
    int m_n32ProtectTime;
    /// <summary>
    /// Seconds accumulated toward the next whole minute of usage; reset to 0 each time a minute is
    /// counted.
    /// </summary>
    float m_fProtectTimer;
    /// <summary>
    /// Whole minutes used on the current day, despite the float type. Saved as ProtectTimer in
    /// Conf.xml and restored only when the saved date key matches today.
    /// </summary>
    float m_fLastProtectTimer;
    bool m_bRememberPWD;
    bool m_bAutoLogin;
    bool m_bOpenChannelPanel;
    GameObject m_pcCurTarget;
    float m_fPingTimer;
    ThirdAccountID m_pcThirdID;
    bool m_bChangeTextSize;
    /// <summary>
    /// Non-generic queue of CDownloadInfo items; CheckDownLoad casts each dequeued object back, so
    /// anything else enqueued would fail at that cast.
    /// </summary>
    Queue m_pcDownloadQueue;
    /// <summary>
    /// Number of DownTarget coroutines currently running. Every exit path of DownTarget decrements
    /// it exactly once, which keeps the cap of ten in CheckDownLoad accurate.
    /// </summary>
    int m_n32CurDownloadingNum;
    /// <summary>
    /// Asset bundles kept loaded per target id; TargetFound trims it back to three entries and
    /// ClearMemory unloads and empties it.
    /// </summary>
    Dictionary<uint, AssetBundle> m_pcTargetIdAssetbundleDic;
    /// <summary>
    /// Per-channel download progress (total files versus completed), created when a channel's
    /// downloads start and removed once all of them have reported.
    /// </summary>
    Dictionary<uint, SDowanloadTargetNumber> m_pcDownladTargetNumberDic;
    int m_n32LastLoginType;
    /// <summary>
    /// Seconds since the last heartbeat; Update resets it after each OnGameHeartBeat call.
    /// </summary>
    float m_fHeartBeatTimer;
    ulong m_un64HeartBeatTimes;
    int m_n32ReconnServerTimes;
    int m_n32ConnFailTimes;
    /// <summary>
    /// Decremented by each heartbeat interval and floored at 0 in OnGameHeartBeat.
    /// </summary>
    float m_fReconnBlockSec;
    /// <summary>
    /// Realtime timestamp of the last logged ping in CheckPingServer, used to space those entries
    /// 60 seconds apart.
    /// </summary>
    float m_fLastPingTime;
    /// <summary>
    /// Scratch rectangle reused by LoadChannelImage; it is resized to each texture's full width and
    /// height before a sprite is created.
    /// </summary>
    Rect sRect;
    EasyAR.ImageTargetBehaviour m_pcImageTargetBehaviour;
    STargetVersionInfo sTarVerInfo;
    CChannelInfo m_pcCurActiveChannelInfo;

    /// <summary>
    /// Set by the first Awake; every other class reaches this object through Instance.
    /// </summary>
    public static CGLCtrl_GameLogic s_pcInstance = null;
    public static CGLCtrl_GameLogic Instance { get { return s_pcInstance; } }
    public bool m_bIsPlaySound = true;
    public bool m_bFirstLogin = true;
    /// <summary>
    /// The three update flags mean "fetch from the server next time". Each is cleared after a
    /// successful download and set back to true by every successful login, so cached lists are
    /// reused within one session.
    /// </summary>
    public bool m_bIsUpdataChannelList = true;
    public bool m_bIsUpdataChannelTypeList = true;
    public bool m_bIsUpdataUserChannelList = true;
    /// <summary>
    /// Starts true and stays true until a login succeeds; set again when a ping reply reports the
    /// session offline. While true, CheckPingTime sends no pings.
    /// </summary>
    bool m_bOutline = true;
    /// <summary>
    /// This and the other collection properties below create their backing field on first read, so
    /// callers never see null.
    /// </summary>
    public Dictionary<uint, SDowanloadTargetNumber> DownladTargetNumberDic
    {
        get
        {
            if(null == m_pcDownladTargetNumberDic)
            {
                m_pcDownladTargetNumberDic = new Dictionary<uint, SDowanloadTargetNumber>();
            }

            return m_pcDownladTargetNumberDic;
        }
    }

    public GameObject CurTarget
    {
        get { return m_pcCurTarget; }
        set { m_pcCurTarget = value; }
    }

    public ThirdAccountID ThirdID
    {
        get
        {
            if (m_pcThirdID == null)
            {
                m_pcThirdID = new ThirdAccountID();
            }
            return m_pcThirdID;
        }
    }

    public Dictionary<uint, List<CTargetInfo>> NetTargetInfoDic
    {
        get
        {
            if (null == m_pcNetTargetInfoDic)
            {
                m_pcNetTargetInfoDic = new Dictionary<uint, List<CTargetInfo>>();
            }

            return m_pcNetTargetInfoDic;
        }
        set { m_pcNetTargetInfoDic = value; }
    }

    public Dictionary<uint, AssetBundle> TargetIdAssetbundleDic
    {
        get
        {
            if (null == m_pcTargetIdAssetbundleDic)
            {
                m_pcTargetIdAssetbundleDic = new Dictionary<uint, AssetBundle>();
            }

            return m_pcTargetIdAssetbundleDic;
        }
        set { m_pcTargetIdAssetbundleDic = value; }
    }

    public Queue DownloadQueue
    {
        get {
            if (null == m_pcDownloadQueue)
            {
                m_pcDownloadQueue = new Queue();
            }

            return m_pcDownloadQueue;
        }
        set { m_pcDownloadQueue = value; }
    }

    public bool OpenChannelPanel
    {
        get { return m_bOpenChannelPanel; }
        set { m_bOpenChannelPanel = value; }
    }

    public bool ChangeTextSize
    {
        get { return m_bChangeTextSize; }
        set { m_bChangeTextSize = value; }
    }

    /// <summary>
    /// Creates a default user when none is set, so the getter itself does not return null; code
    /// checking CurUser.ID == 0 treats that default as a local, not logged-in user.
    /// </summary>
    public CUser CurUser
    {
        get {
            if (m_pcCurUser == null)
            {
                m_pcCurUser = new CUser(0, null, 0);
            }
            return m_pcCurUser; 
        }
        set { m_pcCurUser = value; }
    }

    public string HighPWD
    {
        get { return m_pszHighPWD; }
        set { m_pszHighPWD = value; }
    }

    public bool RememberPWD
    {
        get { return m_bRememberPWD; }
        set { m_bRememberPWD = value; }
    }

    public int LastLoginType
    {
        get { return m_n32LastLoginType; }
        set { m_n32LastLoginType = value; }
    }

    public int ProtectTime
    {
        get { return m_n32ProtectTime; }
        set { m_n32ProtectTime = value; }
    }

    public CChannelInfo CurChannelInfo
    {
        get { return m_pcCurChannelInfo; }
        set { m_pcCurChannelInfo = value; }
    }

    /// <summary>
    /// Like CurUser, lazily creates an empty CClientInfo so DownClientInfo can assign fields before
    /// any client info was loaded.
    /// </summary>
    public CClientInfo CurClientInfo
    {
        get
        {
            if (m_pcClientInfo == null)
            {
                m_pcClientInfo = new CClientInfo();
            }
            return m_pcClientInfo; 
        }
        set { m_pcClientInfo = value; }
    }

    public Dictionary<uint, CMessage> MessageDic
    {
        get
        {
            if (null == m_pcMessageDic)
            {
                m_pcMessageDic = new Dictionary<uint, CMessage>();
            }

            return m_pcMessageDic;
        }
    }

    public Dictionary<uint, CChannelInfo> ChannelDic
    {
        get
        {
            if(null == m_pcChanelDic)
            {
                m_pcChanelDic = new Dictionary<uint, CChannelInfo>();
            }

            return m_pcChanelDic;
        }
    }

    public Dictionary<uint, CChannelType> ChannelTypeDic
    {
        get
        {
            if (null == m_pcChannelTypeDic)
            {
                m_pcChannelTypeDic = new Dictionary<uint, CChannelType>();
            }

            return m_pcChannelTypeDic;
        }
    }

    public Dictionary<uint,CUserChannelInfo> SelfUserChannelInfoDic
    {
        get
        {
            if (null == m_pcSelfUserChannelInfoDic)
            {
                m_pcSelfUserChannelInfoDic = new Dictionary<uint, CUserChannelInfo>();
            }

            return m_pcSelfUserChannelInfoDic;
        }
        set { m_pcSelfUserChannelInfoDic = value; }
    }

    public Dictionary<uint, CLocalChannelVersionInfo> LocalChannelVersionInfoDic
    {
        get
        {
            if (null == m_pcLocalChannelVersionInfoDic)
            {
                m_pcLocalChannelVersionInfoDic = new Dictionary<uint, CLocalChannelVersionInfo>();
            }

            return m_pcLocalChannelVersionInfoDic;
        }
    }

    public string PhotoName
    {
        get { return m_pszPhotoName; }
        set { m_pszPhotoName = value; }
    }

    public CGOCtrl_ObjMgr CurObjMgr
    {
        get { return m_pcCurObjMgr; }
        set { m_pcCurObjMgr = value; }
    }

    public EGameState CurGameState
    {
        get { return m_eCurGameState; }
        set { m_eCurGameState = value; }
    }

    /// <summary>
    /// Keeps exactly one instance: the first becomes the singleton and is marked to survive scene
    /// loads, and any copy created later (for example when its scene loads again) destroys its own
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (null == s_pcInstance)
        {
            m_fHeartBeatTimer = 0;
            m_pszSessionId = null;
            s_pcInstance = this;
            DontDestroyOnLoad(gameObject);
            // Raises the profiler's per-frame sample limit to 8 MiB.
            Profiler.maxNumberOfSamplesPerFrame = 1024 * 1024 * 8;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Config files are read before the state is set to Init, so the first heartbeat already has
    /// the stored usage limit and remembered login; that heartbeat then loads the "Init" scene.
    /// </summary>
    void Start()
    {
        SetTextSize();
        InitGameLogic();
        PareConfFile();
        PareUserConfFile();
        m_eCurGameState = EGameState.eGameState_Init;
    }

    /// <summary>
    /// Screens shorter than 1920 pixels get ChangeTextSize = true, which UI code can read to pick
    /// smaller text; 1920 and taller get false.
    /// </summary>
    void SetTextSize()
    {
        if (Screen.height < 1920)
        {
            ChangeTextSize = true;
        }
        else if (Screen.height >= 1920)
        {
            ChangeTextSize = false;
        }
    }

    /// <summary>
    /// Per-frame loop: Escape quits, pending network messages are handled, then the heartbeat,
    /// usage-limit, ping and download checks run in that order.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        CheckHandleMsg();
        
        m_fHeartBeatTimer += Time.deltaTime;
        // The accumulated time, not the configured interval, is passed on, so a heartbeat reports
        // the real elapsed seconds, which may exceed HeartBeatSecond by up to one frame.
        if (m_fHeartBeatTimer >= CGameConfig.Instance.HeartBeatSecond)
        {
            OnGameHeartBeat(m_fHeartBeatTimer);
            m_fHeartBeatTimer = 0.0f;
        }
        CheckProtectTime();
        CheckPingTime();
        CheckDownLoad();
    }

    void FixedUpdate()
    {
    }

    void OnDestroy()
    {
    }

    void OnExit()
    {
    }

    /// <summary>
    /// Registration is paired with the removal in OnDisable, so a disabled or destroyed instance
    /// stops receiving target and download-progress events.
    /// </summary>
    void OnEnable()
    {
        CGameEvent.AddListener<uint, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetFound);
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_UploadTargetOne, UploadTargetOne);
        CGameEvent.AddListener<uint,int>(EGameEvent.eGameEvent_UploadTargetStart, OnGameEvent_UploadTargetStart);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<uint, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetFound);
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_UploadTargetOne, UploadTargetOne);
        CGameEvent.RemoveListener<uint, int>(EGameEvent.eGameEvent_UploadTargetStart, OnGameEvent_UploadTargetStart);
    }

    //-----------------------------------------------
    int InitGameLogic()
    {
        return 0;
    }

    /// <summary>
    /// Counts usage in whole minutes. Skipped on the login screen or when the limit is 0. Example:
    /// with ProtectTime 30 and 29 minutes stored, after 60 more seconds the count becomes 30,
    /// EnterProtect is broadcast and the count is saved; from then on EnterProtect is broadcast
    /// every frame.
    /// </summary>
    private void CheckProtectTime()
    {
        if (CurGameState == EGameState.eGameState_Login || m_n32ProtectTime == 0)
        {
            return;
        }
        if (m_fLastProtectTimer >= m_n32ProtectTime)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_EnterProtect);
        }
        else
        {
            m_fProtectTimer += Time.deltaTime;
            // Sixty accumulated seconds make one counted minute; the remainder past 60 is dropped
            // when the timer resets.
            if (60 <= m_fProtectTimer)
            {
                m_fLastProtectTimer++;
                if (m_fLastProtectTimer >= m_n32ProtectTime)
                {
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_EnterProtect);
                }
                // Saving every counted minute means a restart on the same day resumes from the
                // stored count instead of zero.
                SaveConf();
                m_fProtectTimer = 0;
            }
        }
    }

    /// <summary>
    /// Sends a ping every 60 seconds, but only after a successful login (m_bOutline false) and with
    /// a real user id; the login screen pauses it.
    /// </summary>
    private void CheckPingTime()
    {
        if (CurGameState == EGameState.eGameState_Login || m_bOutline || CurUser == null || CurUser.ID <= 0)
        {
            return;
        }
        if (m_fPingTimer < 60)
        {
            m_fPingTimer += Time.deltaTime;
        }
        else
        {
            StartCoroutine(ServerPing());
            m_fPingTimer = 0;
        }
    }

    /// <summary>
    /// Starts at most one download per frame and only while fewer than ten are running; with no
    /// network the queue is left untouched and waits.
    /// </summary>
    void CheckDownLoad()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (DownloadQueue.Count>0 && m_n32CurDownloadingNum<10)
        {
            StartCoroutine(DownTarget((CDownloadInfo)DownloadQueue.Dequeue()));
            m_n32CurDownloadingNum++;
        }
    }

    /// <summary>
    /// Records the bundle for the found target and keeps at most three. When a fourth arrives, the
    /// first other entry in enumeration order is announced through ClearMemory and removed; the
    /// loop breaks right after Remove, so the modified dictionary is never enumerated further.
    /// </summary>
    void TargetFound(uint id, AssetBundle assb, Transform tran)
    {
        TargetIdAssetbundleDic[id] = assb;
        if (TargetIdAssetbundleDic.Count>3)
        {
            foreach (KeyValuePair<uint,AssetBundle> pair in TargetIdAssetbundleDic)
            {
                if (pair.Key != id)
                {
                    CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_ClearMemory, pair.Key);
                    TargetIdAssetbundleDic.Remove(pair.Key);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Starts the progress counter for a channel before its downloads are queued. When nothing
    /// needs downloading (num 0), one UploadTargetOne is broadcast at once so the channel's version
    /// file is still written.
    /// </summary>
    void OnGameEvent_UploadTargetStart(uint id, int num)
    {
        SDowanloadTargetNumber pcDownloadTargetNumber = new SDowanloadTargetNumber();
        pcDownloadTargetNumber.ChannelId = id;
        pcDownloadTargetNumber.TotalNumber = num;
        pcDownloadTargetNumber.CurNumber = 0;
        DownladTargetNumberDic[id] = pcDownloadTargetNumber;

        if (num<=0)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_UploadTargetOne, id);
        }
    }

    /// <summary>
    /// Called once per finished or already-present file. When the completed count reaches the
    /// total, it writes ver.json from the channel's server version and the target list fetched by
    /// UpdateChannelTargetInfoData, then drops the counter. ChannelDic and NetTargetInfoDic must
    /// both hold the channel, or the indexers throw.
    /// </summary>
    void UploadTargetOne(uint un32ChannelId)
    {
        if (DownladTargetNumberDic.ContainsKey(un32ChannelId))
        {
            DownladTargetNumberDic[un32ChannelId].LoadOneComplete();
            if (DownladTargetNumberDic[un32ChannelId].CurNumber >= DownladTargetNumberDic[un32ChannelId].TotalNumber)
            {
                CLocalChannelVersionInfo LocalVer = new CLocalChannelVersionInfo();
                LocalVer.ChannelId = un32ChannelId;
                LocalVer.CurVersion = (uint)ChannelDic[un32ChannelId].Version;

                foreach (CTargetInfo targetinfo in NetTargetInfoDic[un32ChannelId])
                {
                    STargetInfo info = new STargetInfo();
                    info.TarId = targetinfo.Id;
                    info.PicName1 = targetinfo.RecognitionPictureName;
                    info.PicName2 = targetinfo.RecognitionPictureName2;
                    info.AssetName = targetinfo.AssetBundleName;
                    LocalVer.TarVerList.Add(info);
                }

                SaveChannelInfo(LocalVer);
                DownladTargetNumberDic.Remove(un32ChannelId);
            }
        }
    }

    /// <summary>
    /// Runs every HeartBeatSecond. It counts the heartbeats, winds down the reconnect block time,
    /// then asks the handler for the current state to make sure the matching scene is loaded.
    /// </summary>
    void OnGameHeartBeat(float fHeartBeatInterval)
    {
        m_un64HeartBeatTimes++;
        
        m_fReconnBlockSec -= fHeartBeatInterval;
        if (0.0f > m_fReconnBlockSec)
        {
            m_fReconnBlockSec = 0.0f;
        }
        
        // A state change only takes effect here, so a new scene loads at the next heartbeat, not
        // when CurGameState is set. States not listed load nothing.
        switch (m_eCurGameState)
        {
            case EGameState.eGameState_Init:
                OnGameHeartBeat_Init(fHeartBeatInterval);
                return;
            case EGameState.eGameState_Login:
                OnGameHeartBeat_Login(fHeartBeatInterval);
                return;
            case EGameState.eGameState_Main:
                OnGameHeartBeat_Main(fHeartBeatInterval);
                return;
            case EGameState.eGameState_AR:
                OnGameHeartBeat_AR(fHeartBeatInterval);
                return;
            case EGameState.eGameState_Coloring3D:
                OnGameHeartBeat_Coloring3D(fHeartBeatInterval);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Loads the scene only when it is not already active, so repeated heartbeats in the same state
    /// do nothing.
    /// </summary>
    private void OnGameHeartBeat_Init(float fTimeSpan)
    {
        if ("Init" != Application.loadedLevelName)
        {
            Application.LoadLevel("Init");
        }
    }

    private void OnGameHeartBeat_Login(float fTimeSpan)
    {
        if ("Login" != Application.loadedLevelName)
        {
            Application.LoadLevel("Login");
        }
    }

    private void OnGameHeartBeat_Main(float fTimeSpan)
    {
        if ("Main" != Application.loadedLevelName)
        {
            Application.LoadLevel("Main");
        }
    }

    /// <summary>
    /// OpenChannelPanel is set before loading, so the AR scene can open its channel panel on
    /// arrival; it is set only when the scene actually changes.
    /// </summary>
    private void OnGameHeartBeat_AR(float fHeartBeatInterval)
    {
        if ("AR" != Application.loadedLevelName)
        {
            OpenChannelPanel = true;
            Application.LoadLevel("AR");
        }
    }

    /// <summary>
    /// The coloring state uses the same AR scene, with the same panel flag.
    /// </summary>
    private void OnGameHeartBeat_Coloring3D(float fHeartBeatInterval)
    {
        if ("AR" != Application.loadedLevelName)
        {
            OpenChannelPanel = true;
            Application.LoadLevel("AR");
        }
    }

    /// <summary>
    /// Unloads every kept bundle including the objects created from it (Unload(true)), logging any
    /// exception per bundle so one failure does not stop the rest, then empties the map.
    /// </summary>
    void ClearMemory()
    {
        foreach (KeyValuePair<uint, AssetBundle> pair in TargetIdAssetbundleDic)
        {
            try
            {
                if (pair.Value != null)
                {
                    pair.Value.Unload(true);
                    Debug.Log("ClearMemory(1),id " + pair.Value);
                }
            }
            catch(System.Exception e)
            {
                Debug.Log(e);
            }
        }
        TargetIdAssetbundleDic.Clear();
    }

    /// <summary>
    /// Logs a warning at most once per 60 seconds of real time, measured from the last logged
    /// entry.
    /// </summary>
    void CheckPingServer()
    {
        float fTimeSpan = Time.realtimeSinceStartup - m_fLastPingTime;
        if (60f <= fTimeSpan)
        {
            m_fLastPingTime = Time.realtimeSinceStartup;
            Debug.LogWarning("PostMsgToServer_Ping");
        }
    }
    
    void OnGHBGS_Init()
    {
    }

    /// <summary>
    /// Accepts recognized text only when it splits into exactly three parts on '_' and the first
    /// part parses as an integer; otherwise the exception is swallowed and nothing happens. The
    /// whole text, not the parts, is sent to ActiveChannel.
    /// </summary>
    public int OnEasyARAsk_GotText(string pszText)
    {
        string[] strArray = pszText.Split('_');
        if (3 == strArray.Length)
        {
            try
            {
                int n32Type = int.Parse(strArray[0]);
                StartCoroutine(ActiveChannel(pszText));
            }
            catch (System.Exception)
            {
            }
        }
        return 0;
    }

    public string Version
    {
        get{ return "beta1.0"; }
    }

    public string LocalPath
    {
        get { return Application.persistentDataPath; }
    }

    public string LocalPersistPath
    {
        get { return "file:///" + Application.persistentDataPath; }
    }

    /// <summary>
    /// Base URL for every server call; the FENRARA_SERVER_URL environment variable overrides the
    /// built-in default. Paths appended to it do not start with a slash, except the one in
    /// EnterChannel.
    /// </summary>
    public string ServerURL
    {
        get { return Environment.GetEnvironmentVariable("FENRARA_SERVER_URL") ?? "https://app.server.example/FenraRa/"; }
    }

    public EasyAR.ImageTargetBehaviour ImageTargetBehaviour
    {
        get { return m_pcImageTargetBehaviour; }
        set { m_pcImageTargetBehaviour = value; }
    }

    /// <summary>
    /// When the list was already fetched this session it just re-announces the cached ChannelDic.
    /// Otherwise it fetches the list; on failure it falls back to ChannelList.json, and on success
    /// it replaces the dictionary, saves the file and clears the flag. ChannelList is broadcast in
    /// every branch except when the request ends neither failed nor done.
    /// </summary>
    IEnumerator DownLoadChannelList()
    {
        if (!m_bIsUpdataChannelList)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelList);
            yield break;
        }
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "channelInfo/selectApi.do";
        // Passing a body makes WWW send a POST; the body content here is a fixed "1".
        WWW www = new WWW(url, Encoding.UTF8.GetBytes("1"), headers);
        yield return www;

        if (www.error != null)
        {
            LoadLocalChannelList();
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelList);
            Debug.Log(www.error);
            SaveErrorInfo("DownLoadChannelList :" + www.error);
        }
        else if (www.isDone)
        {
            // The dictionary is cleared only after parsing succeeds; AddChanelInfo ignores
            // repeated ids, so the first entry for an id wins.
            List<CChannelInfo> ChanelInfoList = JsonMapper.ToObject<List<CChannelInfo>>(www.text);
            ChannelDic.Clear();
            foreach (CChannelInfo channel in ChanelInfoList)
            {
                AddChanelInfo(channel);
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelList);
            SaveChannelList();
            m_bIsUpdataChannelList = false;
        }
    }

    /// <summary>
    /// A missing file is created empty and ChannelDic is left as it was. Unlike the download path,
    /// entries here are set by index, so a repeated id keeps the last one.
    /// </summary>
    void LoadLocalChannelList()
    {
        string filePath = Application.persistentDataPath + "/ChannelList.json";
        if (!File.Exists(filePath))
        {
            File.Create(filePath).Close();
            return;
        }

        string strFile = File.ReadAllText(filePath);
        ChannelDic.Clear();
        List<CChannelInfo> temp = JsonMapper.ToObject<List<CChannelInfo>>(strFile);
        if(null != temp)
        {
            for(int i = 0; i<temp.Count;i++)
            {
                ChannelDic[temp[i].Id] = temp[i];
            }
        }
    }

    /// <summary>
    /// Skips writing when the dictionary is empty, so an empty result never overwrites a previously
    /// cached list.
    /// </summary>
    void SaveChannelList()
    {
        if (ChannelDic.Count <= 0)
        {
            return;
        }
        string filePath = Application.persistentDataPath + "/ChannelList.json";
        List<CChannelInfo> temp = new List<CChannelInfo>();
        foreach (KeyValuePair<uint, CChannelInfo> pair in ChannelDic)
        {
            temp.Add(pair.Value);
        }
        string str = JsonMapper.ToJson(temp);
        File.WriteAllText(filePath, str);
    }

    /// <summary>
    /// Same flow as DownLoadChannelList for channel types, except the request is a GET and each
    /// item is built by hand from its "Id" and "Name" fields.
    /// </summary>
    IEnumerator DownLoadChanneTypelList()
    {
        if (!m_bIsUpdataChannelTypeList)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelTypeList);
            yield break;
        }
        string url = ServerURL + "ctype/selectApi.do";
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            LoadLocalChannelTypeList();
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelTypeList);
            Debug.Log(www.error);
            SaveErrorInfo("DownLoadChanneTypelList :" + www.error);
        }
        else if (www.isDone)
        {
            JsonData JsonData = JsonMapper.ToObject(www.text);
            ChannelTypeDic.Clear();
            for (int i = 0; i < JsonData.Count; ++i)
            {
                CChannelType pcType = new CChannelType();
                pcType.Id = uint.Parse(JsonData[i]["Id"].ToString());
                pcType.Name = JsonData[i]["Name"].ToString();
                AddChannelTypeInfo(pcType);
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ChannelTypeList);
            SaveChannelTypeList();
            m_bIsUpdataChannelTypeList = false;
        }
    }

    /// <summary>
    /// Missing file is created empty and ChannelTypeDic is left unchanged; otherwise the dictionary
    /// is replaced by the file's contents.
    /// </summary>
    void LoadLocalChannelTypeList()
    {
        string filePath = Application.persistentDataPath + "/ChannelTypeList.json";
        if (!File.Exists(filePath))
        {
            File.Create(filePath).Close();
            return;
        }

        string strFile = File.ReadAllText(filePath);
        ChannelTypeDic.Clear();
        List<CChannelType> temp = JsonMapper.ToObject<List<CChannelType>>(strFile);
        if (null != temp)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                ChannelTypeDic[temp[i].Id] = temp[i];
            }
        }
    }

    /// <summary>
    /// Like SaveChannelList, refuses to write an empty dictionary.
    /// </summary>
    void SaveChannelTypeList()
    {
        if (ChannelTypeDic.Count <= 0)
        {
            return;
        }
        string filePath = Application.persistentDataPath + "/ChannelTypeList.json";
        List<CChannelType> temp = new List<CChannelType>();
        foreach (KeyValuePair<uint, CChannelType> pair in ChannelTypeDic)
        {
            temp.Add(pair.Value);
        }
        string str = JsonMapper.ToJson(temp);
        File.WriteAllText(filePath, str);
    }

    /// <summary>
    /// Fetches the current user's messages, with the session id in the URL. The whole MessageDic is
    /// replaced on success, and the leave-message panel event fires only then; a failed request
    /// only logs.
    /// </summary>
    IEnumerator DownloadMessage()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "message/" + CurUser.ID + "/selectApi/Client.do;jsessionid=" + m_pszSessionId ;
        WWW www = new WWW(url, Encoding.UTF8.GetBytes("1"), headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("DownloadMessage :" + www.error);
        }
        else if (www.isDone)
        {
            List<CMessage> messageList = JsonMapper.ToObject<List<CMessage>>(www.text);
            MessageDic.Clear();
            foreach (CMessage message in messageList)
            {
                AddMessage(message);
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowLeaveMessagePanel);
        }
    }

    /// <summary>
    /// Ignores anything that is not exactly four characters. If no valid password is stored yet,
    /// the input becomes the password and is saved without any broadcast; otherwise the result of
    /// comparing it is broadcast as true or false.
    /// </summary>
    void VerifySetPWD(string str)
    {
        if (null == str || str.Length != 4)
        {
            return;
        }

        if (null == HighPWD || HighPWD.Length!=4)
        {
            HighPWD = str;
            SaveConf();
        }
        else if (HighPWD.Equals(str))
        {
            CGameEvent.Broadcast<bool>(EGameEvent.eGameEvent_VerifySetPWD, true);
        }
        else
        {
            CGameEvent.Broadcast<bool>(EGameEvent.eGameEvent_VerifySetPWD, false);
        }
    }

    /// <summary>
    /// The URL can be overridden by FENRARA_ACTIVATION_URL. The reply text must be an integer,
    /// which is broadcast as the result; any other reply is broadcast as -1, and a failed request
    /// broadcasts nothing.
    /// </summary>
    IEnumerator ActiveChannel(string pszText)
    {
        string url = (Environment.GetEnvironmentVariable("FENRARA_ACTIVATION_URL") ?? "http://fw.activation.example/index.php") + "?ac=ajax_checkCode2&xy_bianhao=" + pszText + "&xy_id" + CurUser.ID + "+=1&xy_name=" + CurUser.UserName;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("ActiveChannel :" + www.error);
        }
        else if(www.isDone)
        {
            int n32Ret = 0;
            if (int.TryParse(www.text, out n32Ret))
            {
                CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_ActiveChannelRet, n32Ret);
            }
            else
            {
                CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_ActiveChannelRet, -1);
            }
        }
    }

    /// <summary>
    /// Fetches a channel's target list, keeps it in NetTargetInfoDic, and works out which of each
    /// target's three files are missing from the channel folder. The missing count is announced
    /// first, then one download per missing file is queued. Example: two targets, the first missing
    /// its picture and bundle, the second complete, give num 2, one pending entry and two queued
    /// downloads.
    /// </summary>
    IEnumerator UpdateChannelTargetInfoData(uint un32ChannelId)
    {
        string url = ServerURL + "channelInfo/targetInfoListApi.do;?ChannelId=" + un32ChannelId; 
        string dirPath = Application.persistentDataPath + "/" + un32ChannelId;
        string filePath = null;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            SaveErrorInfo("UpdateChannelTargetInfoData :" + www.error);
        }
        else if (www.isDone)
        {
            List<STempLoadTargetInfo> pcLoadFileList = new List<STempLoadTargetInfo>();
            JsonData JsonData = JsonMapper.ToObject(www.text);
            List<CTargetInfo> pcTargetInfoList = new List<CTargetInfo>();
            for (int i = 0; i < JsonData.Count; ++i)
            {
                CTargetInfo pcTargetInfo = new CTargetInfo();
                pcTargetInfo.JsonToDate(JsonData[i], un32ChannelId);
                pcTargetInfoList.Add(pcTargetInfo);
            }
            NetTargetInfoDic[un32ChannelId] = pcTargetInfoList;

            int num = 0;
            foreach (CTargetInfo targetInfo in pcTargetInfoList)
            {
                bool bNeedUpdate = false;
                STempLoadTargetInfo pcTempLoadTargetInfo = new STempLoadTargetInfo();
                pcTempLoadTargetInfo.m_un32ChannelId = un32ChannelId;
                pcTempLoadTargetInfo.m_un32TargetId = targetInfo.Id;

                // A file is counted only when it is named and not yet on disk, so files kept from
                // an earlier download are not fetched again.
                if (targetInfo.RecognitionPictureName.Length > 0 && !File.Exists(dirPath + "/" + targetInfo.RecognitionPictureName))
                {
                    pcTempLoadTargetInfo.m_pszPicName = targetInfo.RecognitionPictureName;
                    bNeedUpdate = true;
                    num++;
                }

                if (targetInfo.AssetBundleName.Length > 0 && !File.Exists(dirPath + "/" + targetInfo.AssetBundleName))
                {
                    pcTempLoadTargetInfo.m_pszAssetName = targetInfo.AssetBundleName;
                    bNeedUpdate = true;
                    num++;
                }

                if (targetInfo.RecognitionPictureName2.Length > 0 && !File.Exists(dirPath + "/" + targetInfo.RecognitionPictureName2))
                {
                    pcTempLoadTargetInfo.m_pszPicName2 = targetInfo.RecognitionPictureName2;
                    bNeedUpdate = true;
                    num++;
                }

                if (bNeedUpdate)
                {
                    pcLoadFileList.Add(pcTempLoadTargetInfo);
                }
            }
            // Announced before anything is queued, so the progress counter exists before the first
            // DownTarget reports back through UploadTargetOne.
            CGameEvent.Broadcast<uint, int>(EGameEvent.eGameEvent_UploadTargetStart, un32ChannelId, num);

            foreach (STempLoadTargetInfo info in pcLoadFileList)
            {
                if (null != info.m_pszPicName && 0 < info.m_pszPicName.Length)
                {
                    url = ServerURL + "channelInfo/downloadApi.do;jsessionid=" + m_pszSessionId + "?fileName=Channels/" + info.m_pszPicName;
                    filePath = dirPath + "/" + info.m_pszPicName;
                    CDownloadInfo pcDownloadInfo = new CDownloadInfo(dirPath, url, filePath, un32ChannelId);
                    DownloadQueue.Enqueue(pcDownloadInfo);
                }

                if (null != info.m_pszAssetName && 0 < info.m_pszAssetName.Length)
                {
                    url = ServerURL + "channelInfo/downloadApi.do;jsessionid=" + m_pszSessionId + "?fileName=Channels/" + info.m_pszAssetName;
                    filePath = dirPath + "/" + info.m_pszAssetName;
                    CDownloadInfo pcDownloadInfo = new CDownloadInfo(dirPath, url, filePath, un32ChannelId);
                    DownloadQueue.Enqueue(pcDownloadInfo);
                }
                if (null != info.m_pszPicName2 && 0 < info.m_pszPicName2.Length)
                {
                    url = ServerURL + "channelInfo/downloadApi.do;jsessionid=" + m_pszSessionId + "?fileName=Channels/" + info.m_pszPicName2;
                    filePath = dirPath + "/" + info.m_pszPicName2;
                    CDownloadInfo pcDownloadInfo = new CDownloadInfo(dirPath, url, filePath, un32ChannelId);
                    DownloadQueue.Enqueue(pcDownloadInfo);
                }
            }
        }
    }

    /// <summary>
    /// Writes ver.json (creating the channel folder if needed), then, if the target list is known,
    /// removes stray files and writes targetInfo.json through CleanExtraResources.
    /// </summary>
    public void SaveChannelInfo(CLocalChannelVersionInfo pcLocalChannelVerInfo)
    {
        string str = JsonMapper.ToJson(pcLocalChannelVerInfo);
        string dirPath = Application.persistentDataPath + "/" + pcLocalChannelVerInfo.ChannelId;
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        string filePath = dirPath + "/ver.json";
        // FileMode.Create truncates an existing ver.json, so a shorter new version leaves no old
        // text behind.
        FileStream stream = File.Open(filePath, FileMode.Create);
        StreamWriter writer = new StreamWriter(stream);
        writer.WriteLine(str);
        writer.Close();

        stream.Close();

        if (NetTargetInfoDic.ContainsKey(pcLocalChannelVerInfo.ChannelId))
        {
            CleanExtraResources(pcLocalChannelVerInfo.ChannelId, NetTargetInfoDic[pcLocalChannelVerInfo.ChannelId]);
        }
    }

    /// <summary>
    /// Each call ends by reporting once through UploadTargetOne (or re-queueing) and decrementing
    /// the running count. A file that already exists counts as done without a request.
    /// </summary>
    IEnumerator DownTarget(CDownloadInfo pcDownloadInfo)
    {
        if (File.Exists(pcDownloadInfo.m_pszFilePath))
        {
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_UploadTargetOne, pcDownloadInfo.m_uint32ChannelId);
            m_n32CurDownloadingNum--;
            yield break;
        }

        WWW www = new WWW(pcDownloadInfo.m_pszURL);
        yield return www;
        if (www.error != null)
        {
            // A failed download goes back to the end of the queue and is retried later; it does
            // not count toward the channel's progress until it succeeds.
            DownloadQueue.Enqueue(pcDownloadInfo);
            m_n32CurDownloadingNum--;
            Debug.Log(www.error);
            SaveErrorInfo("DownTarget :" + www.error);
        }
        else if (www.isDone)
        {
            // Any existing file is deleted first, and only bytesDownloaded bytes of the response
            // are written.
            if (File.Exists(pcDownloadInfo.m_pszFilePath))
            {
                File.Delete(pcDownloadInfo.m_pszFilePath);
            }

            if (!Directory.Exists(pcDownloadInfo.m_pszDirPath))
            {
                Directory.CreateDirectory(pcDownloadInfo.m_pszDirPath);
            }

            FileStream pcFS = File.Create(pcDownloadInfo.m_pszFilePath);
            pcFS.Write(www.bytes, 0, www.bytesDownloaded);
            pcFS.Close();

            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_UploadTargetOne, pcDownloadInfo.m_uint32ChannelId);
            m_n32CurDownloadingNum--;
        }
    }

    /// <summary>
    /// For a local user (ID 0) the channel's entry count is raised and saved to disk straight away.
    /// Online, a failed request raises and saves it locally too, while a successful one only raises
    /// the in-memory count. The local branch indexes without a key check, so the channel must
    /// already be in SelfUserChannelInfoDic.
    /// </summary>
    IEnumerator EnterChannel(uint id)
    {
        if (CurUser.ID == 0)
        {
            SelfUserChannelInfoDic[id].EnterNum++;
            SaveLocalUserChannelInfo();
            yield break;
        }
        string url = ServerURL + "/userchannelInfo/" + id + "/updateApi.do;jsessionid=" + m_pszSessionId;
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            SelfUserChannelInfoDic[id].EnterNum++;
            SaveLocalUserChannelInfo();
            Debug.LogError(www.error);
            SaveErrorInfo("EnterChannel :" + www.error);
        }
        else if (www.isDone && SelfUserChannelInfoDic.ContainsKey(id))
        {
            SelfUserChannelInfoDic[id].EnterNum++;
        }
        yield break;
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first, giving this transform and every descendant both the
    /// target component and a BoxCollider.
    /// </summary>
    void AddCGOCtrl_GameObject_Target(Transform transforn)
    {
        //添加三维跟踪器
        transforn.gameObject.AddComponent<CGOCtrl_GameObject_Target>();
        transforn.gameObject.AddComponent<BoxCollider>();

        for (int i = 0; i < transforn.childCount; i++)
        {
            AddCGOCtrl_GameObject_Target(transforn.GetChild(i));
        }
    }

    //-----------------------------------------------
    public CChannelInfo GetChanelInfo(uint un32Id)
    {
        // Returns null when the id is unknown rather than throwing.
        return ChannelDic.ContainsKey(un32Id) ? m_pcChanelDic[un32Id] : null;
    }

    /// <summary>
    /// Returns -65508 and leaves the existing entry in place when the id is already present.
    /// </summary>
    int AddChanelInfo(CChannelInfo pcChanelInfo)
    {
        if (ChannelDic.ContainsKey(pcChanelInfo.Id))
        {
            return -65508;
        }

        ChannelDic.Add(pcChanelInfo.Id, pcChanelInfo);
        return 0;
    }

    int AddChannelTypeInfo(CChannelType pcChanelType)
    {
        if (ChannelTypeDic.ContainsKey(pcChanelType.Id))
        {
            return -65508;
        }

        ChannelTypeDic.Add(pcChanelType.Id, pcChanelType);
        return 0;
    }

    /// <summary>
    /// Duplicates are rejected with eEC_TheMessageExist; the first message with an id is kept.
    /// </summary>
    int AddMessage(CMessage pcMessage)
    {
        if (MessageDic.ContainsKey(pcMessage.Id))
        {
            return (int)EErrorCode.eEC_TheMessageExist;
        }

        MessageDic.Add(pcMessage.Id, pcMessage);
        return 0;
    }


    /// <summary>
    /// Returns -65507 when the id is absent and 0 after removing it.
    /// </summary>
    int RemoveChanelInfo(uint un32Id)
    {
        if (!m_pcChanelDic.ContainsKey(un32Id))
        {
            return -65507;
        }

        m_pcChanelDic.Remove(un32Id);
        return 0;
    }

    /// <summary>
    /// Frame 0 is this method, so it is skipped; each remaining frame becomes a "Type:Method" line,
    /// with an empty type part when the method has no reflected type.
    /// </summary>
    public string StackTraceToString()
    {
        StringBuilder pcStringBuilder = new StringBuilder(256);
        System.Diagnostics.StackTrace pcStackTrace = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame[] pcStackFrames = pcStackTrace.GetFrames();
        for (int i = 1; i < pcStackFrames.Length; i++)
        {
            System.Diagnostics.StackFrame pcStackFrame = pcStackFrames[i];
            System.Reflection.MethodBase methodBase = pcStackFrame.GetMethod();
            pcStringBuilder.AppendLine(string.Format("{0}:{1}", methodBase.ReflectedType != null ? methodBase.ReflectedType.Name : string.Empty, methodBase.Name));
        }

        return pcStringBuilder.ToString();
    }

    /// <summary>
    /// Appends one timestamped line to ErrorInfo.txt, creating the file if needed; every failed
    /// request in this class records its error here.
    /// </summary>
    void SaveErrorInfo(string pszError)
    {
        string filePath = Application.persistentDataPath + "/ErrorInfo.txt";
        StreamWriter sw = File.AppendText(filePath);
        sw.WriteLine(DateTime.Now.ToString() + "  " + pszError);
        sw.Close();
    }

    //发送登录请求
    IEnumerator AskLogin(CUser user)
    {
        // The MAC address is filled in before the user is serialised, so it is sent in the request
        // body.
        SetMacAddress(user);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(user.ToJsonData());
        WWW www = new WWW(ServerURL + "tuser/loginApi.do", body, headers);
        yield return www;

        //验证错误
        if (www.error != null)
        {
            CGameEvent.Broadcast<int, int>(EGameEvent.eGameEvent_LoginRet, -3, 0);
            Debug.Log(www.error);
            SaveErrorInfo("AskLogin :" + www.error);
        }
        //验证正确（不能判断密码是否正确）
        else if (www.isDone)
        {
            // The reply's "ID" decides the result: a positive value is the logged-in user's id,
            // anything else is passed to listeners unchanged as a failure code.
            JsonData JsonData = JsonMapper.ToObject(www.text);

            int n32Ret = int.Parse(JsonData["ID"].ToString());
            if(n32Ret > 0)
            {
                // The submitted user object becomes CurUser, marked as account type 0, and its
                // profile fields are overwritten from the reply.
                CurUser = user;
                CurUser.Type = 0;
                CurUser.ID = n32Ret;
                CurUser.Account = JsonData["Account"].ToString();
                CurUser.Area = JsonData["Area"].ToString();
                CurUser.UserName = JsonData["UserName"].ToString();
                CurUser.Birthday = int.Parse(JsonData["Birthday"].ToString());
                CurUser.Sex = bool.Parse(JsonData["Sex"].ToString());
                CurUser.GameDay = int.Parse(JsonData["GameDay"].ToString());
                CurUser.GameNum = int.Parse(JsonData["GameNum"].ToString());

                CurUser.MacAddress = user.MacAddress;

                if (www.responseHeaders.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in www.responseHeaders)
                    {
                        if (entry.Key == "SET-COOKIE")
                        {
                            // Takes the cookie up to its first ';' and keeps what follows the
                            // first '='; for example "SID=abc; Path=/" yields "abc". If the header
                            // has no ';', Substring throws.
                            string s = entry.Value.Substring(0, entry.Value.IndexOf(";"));
                            int x = s.IndexOf("=");
                            m_pszSessionId = s.Substring(x + 1, s.Length - x - 1);
                        }
                    }
                }

                // Marking the session online starts pinging, and resetting the flags forces the
                // channel, type and user-channel lists to be fetched again for this account.
                m_bOutline = false;
                m_bIsUpdataChannelList = true;
                m_bIsUpdataChannelTypeList = true;
                m_bIsUpdataUserChannelList = true;
                SaveUserConf();
            }
            // Listeners receive the server's ID value with login kind 0; network failure sends -3
            // and an unfinished request sends -2.
            CGameEvent.Broadcast<int, int>(EGameEvent.eGameEvent_LoginRet, n32Ret, 0);
        }
        else
        {
            CGameEvent.Broadcast<int, int>(EGameEvent.eGameEvent_LoginRet, -2, 0);
        }
    }

    /// <summary>
    /// Uses the first interface that supports IPv4 and is up, falling back to the last listed
    /// interface. Any exception is swallowed, so user.MacAddress then keeps whatever value it had.
    /// </summary>
    void SetMacAddress(CUser user)
    {
        try
        {
            NetworkInterface[] NetWorkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            NetworkInterface currentNI = null;
            foreach (NetworkInterface adapter in NetWorkInterfaces)
            {
                if ((adapter.Supports(NetworkInterfaceComponent.IPv4)) && (adapter.OperationalStatus == OperationalStatus.Up))
                {
                    currentNI = adapter;
                    break;
                }
            }
            NetWorkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            currentNI = currentNI ?? NetWorkInterfaces[NetWorkInterfaces.Length - 1];
            user.MacAddress = currentNI.GetPhysicalAddress().ToString();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// NotifyVersion is broadcast whether or not the request succeeds; on failure the last saved
    /// ClientInfo.json is loaded instead.
    /// </summary>
    IEnumerator DownClientInfo()
    {
        WWW www = new WWW(ServerURL + "clientInfo/selectApi.do");
        yield return www;

        if (www.error != null)
        {
            LoadLocalClientInfo();
            Debug.Log(www.error);
            SaveErrorInfo("DownClientInfo :" + www.error);
            CGameEvent.Broadcast(EGameEvent.eGameEvent_NotifyVersion);
        }
        else
        {
            JsonData JsonData = JsonMapper.ToObject(www.text);
            CurClientInfo.Id = uint.Parse(JsonData["Id"].ToString());
            CurClientInfo.AboutUs = JsonData["AboutUs"].ToString();
            CurClientInfo.VersionInfo = JsonData["VersionInfo"].ToString();
            SaveClientInfo();
            CGameEvent.Broadcast(EGameEvent.eGameEvent_NotifyVersion);
        }
    }

    /// <summary>
    /// A missing file is created empty and CurClientInfo keeps its current value; otherwise the
    /// whole object is replaced by the file's contents.
    /// </summary>
    void LoadLocalClientInfo()
    {
        string filePath = Application.persistentDataPath + "/ClientInfo.json";
        if (!File.Exists(filePath))
        {
            File.Create(filePath).Close();
            return;
        }

        string strFile = File.ReadAllText(filePath);
        CurClientInfo = JsonMapper.ToObject<CClientInfo>(strFile);
    }

    /// <summary>
    /// The JSON is assembled by hand, with the two strings passed through JsonMapper.ToJson so they
    /// are quoted and escaped.
    /// </summary>
    void SaveClientInfo()
    {
        string filePath = Application.persistentDataPath + "/ClientInfo.json";
        string str = "{\"Id\":" + CurClientInfo.Id + ",\"AboutUs\":" + JsonMapper.ToJson(CurClientInfo.AboutUs) + ",\"VersionInfo\":" + JsonMapper.ToJson(CurClientInfo.VersionInfo) + "}";
        File.WriteAllText(filePath, str);
    }

    /// <summary>
    /// Same flow as AskLogin for third-party accounts, except the user type is kept as sent,
    /// Account is not copied from the reply, RememberPWD is forced on, results carry login kind 1,
    /// and an unfinished request only prints instead of broadcasting.
    /// </summary>
    IEnumerator AskLoginByThird(CUser user)
    {
        SetMacAddress(user);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(user.ToJsonData());
        WWW www = new WWW(ServerURL + "tuser/loginbythirdApi.do", body, headers);
        yield return www;

        //验证错误
        if (www.error != null)
        {
            CGameEvent.Broadcast<int,int>(EGameEvent.eGameEvent_LoginRet, -3, 1);
            print(www.error);
            SaveErrorInfo("AskLoginByThird :" + www.error);
        }
        //验证正确（不能判断密码是否正确）
        else if (www.isDone)
        {
            JsonData JsonData = JsonMapper.ToObject(www.text);

            int n32Ret = int.Parse(JsonData["ID"].ToString());
            if(n32Ret > 0)
            {
                CurUser = user;
                CurUser.ID = n32Ret;
                CurUser.Area = JsonData["Area"].ToString();
                CurUser.UserName = JsonData["UserName"].ToString();
                CurUser.Birthday = int.Parse(JsonData["Birthday"].ToString());
                CurUser.Sex = bool.Parse(JsonData["Sex"].ToString());
                CurUser.GameDay = int.Parse(JsonData["GameDay"].ToString());
                CurUser.GameNum = int.Parse(JsonData["GameNum"].ToString());
                CurUser.MacAddress = user.MacAddress;

                if (www.responseHeaders.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in www.responseHeaders)
                    {
                        if (entry.Key == "SET-COOKIE")
                        {
                            string s = entry.Value.Substring(0, entry.Value.IndexOf(";"));
                            int x = s.IndexOf("=");
                            m_pszSessionId = s.Substring(x + 1, s.Length - x - 1);
                        }
                    }
                }

                m_bOutline = false;
                m_bIsUpdataChannelList = true;
                m_bIsUpdataChannelTypeList = true;
                m_bIsUpdataUserChannelList = true;
                RememberPWD = true;
                SaveUserConf();
            }
            CGameEvent.Broadcast<int, int>(EGameEvent.eGameEvent_LoginRet, n32Ret, 1);
        }
        else
        {
            print("shibai!");
        }
    }

    void PareConfFile()
    {
        //读取本地配置
        string filePath = Application.persistentDataPath + "/Conf.xml";
        // Without a saved file the limit is off (0) and no minutes are counted as used.
        if (!File.Exists(filePath))
        {
            m_n32ProtectTime = 0;
            m_fLastProtectTimer = 0;
        }
        else
        {
            XmlDocument pcConf = new XmlDocument();
            pcConf.Load("file://" + filePath);
            XmlNode pcNode = pcConf.SelectSingleNode("Conf");
            m_n32ProtectTime = CTools.GetInt32FromXMLNode(pcNode, "ProtectTime");
            m_pszHighPWD = CTools.GetStringFromXMLNode(pcNode, "HighPWD");

            int n32LastDate = CTools.GetInt32FromXMLNode(pcNode, "LastData");
            // Builds today's key the same way SaveConf writes LastData, by concatenating year,
            // month and day into one integer; the stored minutes carry over only when the two keys
            // match, so the count starts again each day.
            int n32RealDate = int.Parse(string.Empty + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day);
            if (n32LastDate != n32RealDate)
            {
                m_fLastProtectTimer = 0;
            }
            else
            {
                m_fLastProtectTimer = CTools.GetFloatFromXMLNode(pcNode, "ProtectTimer");
            }
        }
    }

    /// <summary>
    /// Each value is read only when its element exists, so an older or partial file leaves the
    /// defaults alone. A stored phone number replaces CurUser with a new local user (ID 0), and a
    /// stored password is added to it.
    /// </summary>
    void PareUserConfFile()
    {
        //读取本地配置
        string filePath = Application.persistentDataPath + "/UserConf.xml";
        if (File.Exists(filePath))
        {
            XmlDocument pcConf = new XmlDocument();
            pcConf.Load("file://" + filePath);
            XmlNode pcNode = pcConf.SelectSingleNode("Conf");


            if (pcNode.SelectSingleNode("IsPlaySound") != null)
                m_bIsPlaySound = CTools.GetBoolFromXMLNode(pcNode, "IsPlaySound");
            if (pcNode.SelectSingleNode("Phone") != null)
            {
                CurUser = new CUser(0, CTools.GetStringFromXMLNode(pcNode, "Phone"), string.Empty);
                if (pcNode.SelectSingleNode("Password") != null)
                    CurUser.Password = CTools.GetStringFromXMLNode(pcNode, "Password");
            }

            if (pcNode.SelectSingleNode("LastLoginType") != null)
            {
                LastLoginType = CTools.GetInt32FromXMLNode(pcNode, "LastLoginType");
                // A positive LastLoginType means the last login was remembered; SaveUserConf
                // writes 0 whenever it was not, so this restores RememberPWD.
                if (LastLoginType > 0)
                {
                    RememberPWD = true;
                }
                else
                {
                    RememberPWD = false;
                }
            }
            else
            {
                LastLoginType = 0;
                RememberPWD = false;
            }
            // Each third-party account id is restored only when present, and its head image only
            // together with its id.
            if (pcNode.SelectSingleNode("QQ") != null)
            {
                ThirdID.QQ = CTools.GetStringFromXMLNode(pcNode, "QQ");
                if (pcNode.SelectSingleNode("HeadImg_QQ") != null)
                    ThirdID.HeadImg_QQ = CTools.GetStringFromXMLNode(pcNode, "HeadImg_QQ");
            }

            if (pcNode.SelectSingleNode("WeChat") != null)
            {
                ThirdID.WeChat = CTools.GetStringFromXMLNode(pcNode, "WeChat");
                if (pcNode.SelectSingleNode("HeadImg_WeChat") != null)
                    ThirdID.HeadImg_WeChat = CTools.GetStringFromXMLNode(pcNode, "HeadImg_WeChat");
            }

            if (pcNode.SelectSingleNode("Sina") != null)
            {
                ThirdID.Sina = CTools.GetStringFromXMLNode(pcNode, "Sina");
                if (pcNode.SelectSingleNode("HeadImg_Sina") != null)
                    ThirdID.HeadImg_Sina = CTools.GetStringFromXMLNode(pcNode, "HeadImg_Sina");
            }
        }
    }

    /// <summary>
    /// Rewrites UserConf.xml from scratch. LastLoginType is 0 when the login is not remembered,
    /// otherwise the user's type, with type 0 written as "4" so it still reads as positive in
    /// PareUserConfFile. The password is written only when remembered.
    /// </summary>
    public void SaveUserConf()
    {
        XmlTextWriter pcWriter = new XmlTextWriter(Application.persistentDataPath + "/UserConf.xml", null);
        pcWriter.Formatting = Formatting.Indented;

        pcWriter.WriteStartDocument(false);
        pcWriter.WriteStartElement("Conf");

        pcWriter.WriteElementString("IsPlaySound", m_bIsPlaySound.ToString());

        if (RememberPWD)
        {
            if (CurUser.Type == 0)
            {
                pcWriter.WriteElementString("LastLoginType", "4");
            }
            else
            {
                pcWriter.WriteElementString("LastLoginType", CurUser.Type.ToString());
            }
        }
        else
        {
            pcWriter.WriteElementString("LastLoginType", "0");
        }

        if (CurUser != null)
        {
            if (RememberPWD)
            {
                pcWriter.WriteElementString("Phone", CurUser.UserPhone);
                pcWriter.WriteElementString("Password", CurUser.Password);
            }
            else
            {
                pcWriter.WriteElementString("Phone", CurUser.UserPhone);
            }
        }

        // Only non-empty third-party ids are written, each followed by its head image when that is
        // non-empty, matching how PareUserConfFile reads them back.
        if (ThirdID != null)
        {
            if (ThirdID.QQ != null && ThirdID.QQ.Length > 0)
            {
                pcWriter.WriteElementString("QQ", ThirdID.QQ);
                if (ThirdID.HeadImg_QQ != null && ThirdID.HeadImg_QQ.Length > 0)
                {
                    pcWriter.WriteElementString("HeadImg_QQ", ThirdID.HeadImg_QQ);
                }
            }
            if (ThirdID.WeChat != null && ThirdID.WeChat.Length > 0)
            {
                pcWriter.WriteElementString("WeChat", ThirdID.WeChat);
                if (ThirdID.HeadImg_WeChat != null && ThirdID.HeadImg_WeChat.Length > 0)
                {
                    pcWriter.WriteElementString("HeadImg_WeChat", ThirdID.HeadImg_WeChat);
                }
            }
            if (ThirdID.Sina != null && ThirdID.Sina.Length > 0)
            {
                pcWriter.WriteElementString("Sina", ThirdID.Sina);
                if (ThirdID.HeadImg_Sina != null && ThirdID.HeadImg_Sina.Length > 0)
                {
                    pcWriter.WriteElementString("HeadImg_Sina", ThirdID.HeadImg_Sina);
                }
            }
        }

        pcWriter.WriteEndElement();
        pcWriter.Flush();
        pcWriter.Close();
    }

    /// <summary>
    /// Rewrites Conf.xml with the limit, today's date key, the minutes used today and the
    /// management password. The count is written with the invariant culture so the decimal
    /// separator does not depend on the device locale.
    /// </summary>
    public void SaveConf()
    {
        XmlTextWriter pcWriter = new XmlTextWriter(Application.persistentDataPath + "/Conf.xml", null);
        pcWriter.Formatting = Formatting.Indented;

        pcWriter.WriteStartDocument(false);
        pcWriter.WriteStartElement("Conf");

        pcWriter.WriteElementString("ProtectTime", m_n32ProtectTime.ToString());
        pcWriter.WriteElementString("LastData", string.Empty + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day);
        pcWriter.WriteElementString("ProtectTimer", m_fLastProtectTimer.ToString(CultureInfo.InvariantCulture));
        pcWriter.WriteElementString("HighPWD", m_pszHighPWD);

        pcWriter.WriteEndElement();
        pcWriter.Flush();
        pcWriter.Close();
    }

    /// <summary>
    /// Entries from the file are merged by ChannelId over whatever the dictionary already holds; a
    /// missing file is created empty and nothing changes.
    /// </summary>
    void LoadLocalUserChannelInfo()
    {
        string filePath = Application.persistentDataPath + "/UserChannelInfo.json";
        if (!File.Exists(filePath))
        {
            File.Create(filePath).Close();
            return;
        }

        string strFile = File.ReadAllText(filePath);
        List<CUserChannelInfo> temp = JsonMapper.ToObject<List<CUserChannelInfo>>(strFile);
        if (null != temp)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                SelfUserChannelInfoDic[temp[i].ChannelId] = temp[i];
            }
        }
    }

    /// <summary>
    /// Writes the whole dictionary as a JSON list, replacing the file even when the dictionary is
    /// empty.
    /// </summary>
    void SaveLocalUserChannelInfo()
    {
        string filePath = Application.persistentDataPath + "/UserChannelInfo.json";
        List<CUserChannelInfo> temp = new List<CUserChannelInfo>();
        foreach (KeyValuePair<uint, CUserChannelInfo> pair in SelfUserChannelInfoDic)
        {
            temp.Add(pair.Value);
        }
        string str = JsonMapper.ToJson(temp);
        File.WriteAllText(filePath, str);
    }

    /// <summary>
    /// Posts the new user, then on any numeric reply starts a login with the same user object
    /// before broadcasting the reply as the registration result; a non-numeric reply makes
    /// int.Parse throw.
    /// </summary>
    IEnumerator AskRegister(CUser pcRegisterUser)
    {
        string input = pcRegisterUser.ToJsonData();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(input);
        WWW www = new WWW(ServerURL + "tuser/inssertApi.do", body, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("AskRegister :" + www.error);
        }
        else if (www.isDone)
        {
            int n32Ret = int.Parse(www.text);
            OnUIAsk_Login(pcRegisterUser);
            CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_RegisterRet, n32Ret);
        }
    }

    /// <summary>
    /// Only failures are handled; a successful reply is not read.
    /// </summary>
    IEnumerator UpdateUser(CUser pcUser)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(pcUser.ToJsonData());
        WWW www = new WWW(ServerURL + "tuser/editinfo.do", body, headers);
        yield return www;

        //验证错误
        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("UpdateUser :" + www.error);
        }
    }

    /// <summary>
    /// The phone number goes into the URL path; the numeric reply is broadcast as the verification
    /// result.
    /// </summary>
    IEnumerator VerifyPhone(string phone)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        WWW www = new WWW(ServerURL + "tuser/" + phone + "/verifyPhoneApi.do", null, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("VerifyPhone :" + www.error);
        }
        else if (www.isDone)
        {
            int n32Ret = int.Parse(www.text);
            CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_VerifyPhoneRet, n32Ret);
        }
    }

    IEnumerator ResetPWD(string phone, string newPWD, string code)
    {
        CUser user = new CUser(0, phone, newPWD);
        // Adds the code field by removing the trailing braces of the user JSON and appending
        // ,"t_code":<code>}; this relies on ToJsonData ending with '}'.
        string input = user.ToJsonData().TrimEnd('}') + ",\"t_code\":" + JsonMapper.ToJson(code) + "}";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(input);
        WWW www = new WWW(ServerURL + "tuser/resetPWDApi.do", body, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("ResetPWD :" + www.error);
        }
        else if (www.isDone)
        {
            int n32Ret = int.Parse(www.text);
            CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_ResetPWDRet, n32Ret);
        }
    }

    /// <summary>
    /// The reply is the server's message list; MessageDic is replaced with only the messages whose
    /// UserId matches the current user.
    /// </summary>
    IEnumerator SubmitMessage(CMessage pcMessage)
    {
        string input = pcMessage.ToJsonData();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(input);
        WWW www = new WWW(ServerURL + "message/inssertApi.do;jsessionid=" + m_pszSessionId, body, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("SubmitMessage :" + www.error);
        }
        else if (www.isDone)
        {
            List<CMessage> messageList = JsonMapper.ToObject<List<CMessage>>(www.text);
            MessageDic.Clear();
            foreach (CMessage message in messageList)
            {
                if (message.UserId == CurUser.ID)
                {
                    AddMessage(message);
                }
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_SubmitMessageRet);
        }
    }

    /// <summary>
    /// A local user (ID 0) only reads the saved file. When the list was already fetched this
    /// session it goes straight to the channel list. Otherwise, on success, server entries replace
    /// the dictionary, saved local entries are merged over them by ChannelId, the flag is cleared,
    /// and the channel list is fetched next; a failed request only loads the local file.
    /// </summary>
    IEnumerator AskUserChannelInfoList()
    {
        if (CurUser.ID == 0)
        {
            LoadLocalUserChannelInfo();
            yield break;
        }
        if (!m_bIsUpdataUserChannelList)
        {
            StartCoroutine(DownLoadChannelList());
            yield break;
        }
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "userchannelInfo/" + CurUser.ID + "/selectApi.do;jsessionid=" + m_pszSessionId;
        WWW www = new WWW(url, null, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            LoadLocalUserChannelInfo();
            SaveErrorInfo("AskUserChannelInfoList :" + www.error);
        }
        //请求成功
        else if (www.isDone)
        {
            SelfUserChannelInfoDic.Clear();
            JsonData JsonData = JsonMapper.ToObject(www.text);
            for (int i = 0; i < JsonData.Count; ++i)
            {
                CUserChannelInfo pcUserChannelInfo = new CUserChannelInfo();
                pcUserChannelInfo.Id = uint.Parse(JsonData[i]["Id"].ToString());
                pcUserChannelInfo.UserId = uint.Parse(JsonData[i]["UserId"].ToString());
                pcUserChannelInfo.ChannelId = uint.Parse(JsonData[i]["ChannelId"].ToString());
                string strNum = JsonData[i]["EnterNum"].ToString();
                // An empty EnterNum is treated as 0 instead of being parsed.
                if (strNum == null || strNum.Length <= 0)
                {
                    pcUserChannelInfo.EnterNum = 0;
                }
                else
                {
                    pcUserChannelInfo.EnterNum = uint.Parse(strNum);
                }

                SelfUserChannelInfoDic[pcUserChannelInfo.ChannelId] = pcUserChannelInfo;
            }

            LoadLocalUserChannelInfo();
            m_bIsUpdataUserChannelList = false;
            StartCoroutine(DownLoadChannelList());
        }
    }

    //添加频道
    IEnumerator AddChannel(uint id)
    {
        // A local user (ID 0) gets an entry with Id 0 added only if the channel is not already
        // present, then the result is broadcast and saved. Online, the server's reply is parsed as
        // the new entry id; on a failed request nothing is added or broadcast.
        if (CurUser.ID == 0)
        {
            if (!SelfUserChannelInfoDic.ContainsKey(id))
            {
                CUserChannelInfo pcUserChannelInfo = new CUserChannelInfo();
                pcUserChannelInfo.Id = 0;
                pcUserChannelInfo.UserId = (uint)CurUser.ID;
                pcUserChannelInfo.ChannelId = id;
                pcUserChannelInfo.EnterNum = 0;
                SelfUserChannelInfoDic[id] = pcUserChannelInfo;
            }
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_AddChannelRet, id);
            SaveLocalUserChannelInfo();
            yield break;
        }
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "userchannelInfo/" + id + "/addChannelApi.do;jsessionid=" + m_pszSessionId;
        WWW www = new WWW(url, null, headers);
        yield return www;

        if (www.error != null)
        {
            SaveErrorInfo("AddChannel :" + www.error);
        }
        //请求成功
        else
        {
            uint retid = uint.Parse(www.text);
            if(!SelfUserChannelInfoDic.ContainsKey(id))
            {
                CUserChannelInfo pcUserChannelInfo = new CUserChannelInfo();
                pcUserChannelInfo.Id = retid;
                pcUserChannelInfo.UserId = (uint)CurUser.ID;
                pcUserChannelInfo.ChannelId = id;
                pcUserChannelInfo.EnterNum = 0;
                SelfUserChannelInfoDic[id] = pcUserChannelInfo;
            }
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_AddChannelRet, id);
            SaveLocalUserChannelInfo();
        }
    }

    //删除频道
    IEnumerator DelChannel(uint id)
    {
        // Removing a channel the user has also clears its downloaded files through
        // OnUIAsk_CleanChannel. DelChannelRet is broadcast and the list saved even when the
        // channel was not in the dictionary; a failed online request only logs.
        if (CurUser.ID == 0)
        {
            if (SelfUserChannelInfoDic.ContainsKey(id))
            {
                SelfUserChannelInfoDic.Remove(id);
                OnUIAsk_CleanChannel(id);
            }
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_DelChannelRet, id);
            SaveLocalUserChannelInfo();
            yield break;
        }
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "userchannelInfo/" + id + "/delChannelApi.do;jsessionid=" + m_pszSessionId;
        WWW www = new WWW(url, null, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("DelChannel error : " + www.error);
            SaveErrorInfo("DelChannel :" + www.error);
        }
        else
        {
            if (SelfUserChannelInfoDic.ContainsKey(id))
            {
                SelfUserChannelInfoDic.Remove(id);
                OnUIAsk_CleanChannel(id);
            }
            CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_DelChannelRet, id);
            SaveLocalUserChannelInfo();
        }
    }

    /// <summary>
    /// Loads the channel's picture from its folder when cached, otherwise downloads it and saves it
    /// there. Both ways make a full-size sprite and broadcast UploadChannelImageComplete on
    /// success, and LoadOneCompplete is broadcast whenever the load finishes, success or failure.
    /// </summary>
    IEnumerator LoadChannelImage(CChannelInfo pcChannelInfo)
    {
        if (pcChannelInfo.PicName == null || 0 >= pcChannelInfo.PicName.Length)
        {
            yield return false;
        }
        string dirPath = Application.persistentDataPath + "/" + pcChannelInfo.Id;
        string filePath = dirPath + "/" + pcChannelInfo.PicName;
        if (File.Exists(filePath))
        {
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            if (www.error != null)
            {
                SaveErrorInfo("LoadChannelImage :" + www.error);
            }
            else
            {
                sRect.x = 0;
                sRect.y = 0;
                sRect.width = www.texture.width;
                sRect.height = www.texture.height;
                pcChannelInfo.PicSprite = Sprite.Create(www.texture, sRect, Vector2.zero);
                CGameEvent.Broadcast<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, pcChannelInfo);
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
        }
        else
        {
            string url = ServerURL + "channelInfo/downloadApi.do;jsessionid=" + m_pszSessionId + "?fileName=Channels/" + pcChannelInfo.PicName;
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                SaveErrorInfo("LoadChannelImage :" + www.error);
            }
            else if (www.isDone)
            {
                sRect.x = 0;
                sRect.y = 0;
                sRect.width = www.texture.width;
                sRect.height = www.texture.height;
                pcChannelInfo.PicSprite = Sprite.Create(www.texture, sRect, Vector2.zero);
                CGameEvent.Broadcast<CChannelInfo>(EGameEvent.eGameEvent_UploadChannelImageComplete, pcChannelInfo);

                // The folder is created only here, after the sprite was made, so a failed download
                // leaves no file behind.
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                FileStream pcFS = File.Create(filePath);
                pcFS.Write(www.bytes, 0, www.bytesDownloaded);
                pcFS.Close();
            }
            CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
        }
    }

    /// <summary>
    /// Drops the cached version entry and deletes the channel folder with everything in it; a
    /// missing folder is not an error.
    /// </summary>
    void CleanChannel(uint id)
    {
        if (LocalChannelVersionInfoDic.ContainsKey(id))
        {
            LocalChannelVersionInfoDic.Remove(id);
        }

        string dirPath = Application.persistentDataPath + "/" + id;
        if (!Directory.Exists(dirPath))
        {
            return;
        }

        Directory.Delete(dirPath, true);
    }

    /// <summary>
    /// Makes sure the channel folder and ver.json exist. A new file first gets a version-0 record
    /// through UpdateLocalChannelVersion, so the read that follows always has a record to parse.
    /// </summary>
    public CLocalChannelVersionInfo GetLocalChannelVersion(uint un32ChannelId)
    {
        string dirPath = Application.persistentDataPath + "/" + un32ChannelId;
        if (!Directory.Exists(dirPath))
        {
            Debug.Log("GetLocalChannelVersion() path do not exst, so create it");
            Directory.CreateDirectory(dirPath);
        }

        dirPath += "/ver.json";
        if (!File.Exists(dirPath))
        {
            StreamWriter sw = File.CreateText(dirPath);
            sw.Close();

            CLocalChannelVersionInfo pcLocalChannelInfo = new CLocalChannelVersionInfo();
            pcLocalChannelInfo.ChannelId = un32ChannelId;
            pcLocalChannelInfo.CurVersion = 0;

            UpdateLocalChannelVersion(pcLocalChannelInfo);
        }
        string strFile = File.ReadAllText(dirPath);
        return JsonMapper.ToObject<CLocalChannelVersionInfo>(strFile);
    }

    /// <summary>
    /// FileMode.Create truncates ver.json before the JSON line is written.
    /// </summary>
    public void UpdateLocalChannelVersion(CLocalChannelVersionInfo pcInfo)
    {
        string dirPath = Application.persistentDataPath + "/" + pcInfo.ChannelId;
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        dirPath += "/ver.json";
        if (!File.Exists(dirPath))
        {
            File.Create(dirPath).Close();
        }

        FileStream pcFS = File.Open(dirPath, FileMode.Create);
        StreamWriter pcStreamWriter = new StreamWriter(pcFS);
        string json = JsonMapper.ToJson(pcInfo);
        pcStreamWriter.WriteLine(json);
        pcStreamWriter.Close();
    }

    /// <summary>
    /// Downloads the app package to a fixed external-storage file whose name includes
    /// CurClientInfo.VersionInfo, replacing any earlier file of that name, then hands the path to
    /// CFunction.InstallAPK.
    /// </summary>
    public IEnumerator DownNewVersion()
    {
        //下载到手机
        string filePath = "/sdcard/aole" + Instance.CurClientInfo.VersionInfo + ".apk";
        string url = ServerURL + "file/downloadApp.do";

        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            SaveErrorInfo("DownNewVersion :" + www.error);
        }
        else if (www.isDone)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            FileStream pcFS = File.Create(filePath);
            pcFS.Write(www.bytes, 0, www.bytesDownloaded);
            pcFS.Close();

            File.Open(filePath, FileMode.OpenOrCreate).Close();
            www = null;
            CFunction.InstallAPK(filePath, true);
        }
    }

    /// <summary>
    /// Types 1 to 3 are accepted and anything else exits at once. Only type 3 sets a URL (the
    /// user's head image) and stores the resulting texture; the completion event carries the type.
    /// </summary>
    public IEnumerator DownQrCode(int type)
    {
        string url = string.Empty;
        if (type == 1)
        {
        }
        else if (type == 2)
        {
        }
        else if (type == 3)
        {
            url = CurUser.HeadimageUrl;
        }
        else
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            SaveErrorInfo("DownQrCode :" + www.error);
        }
        else
        {
            if (type == 3)
            {
                CurUser.HeadImage = www.texture;
            }

            CGameEvent.Broadcast<int>(EGameEvent.eGameEvent_DownQrCodeComplete, type);
        }
    }

    /// <summary>
    /// A failed ping starts Reconnection. A reply of "10001" marks the session offline and
    /// broadcasts Outline, which also stops further pings; "10000" and other replies change
    /// nothing.
    /// </summary>
    IEnumerator ServerPing()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        string url = ServerURL + "tuser/ping.do;jsessionid=" + m_pszSessionId;
        WWW www = new WWW(url, null, headers);
        yield return www;

        if (www.error != null)
        {
            SaveErrorInfo("ServerPing :" + www.error);
            StartCoroutine(Reconnection());
        }
        else if (www.isDone)
        {
            if (www.text == "10000")
            { 

            }
            else if (www.text == "10001")
            {
                m_bOutline = true;
                CGameEvent.Broadcast(EGameEvent.eGameEvent_Outline);
            }
        }
    }

    /// <summary>
    /// Re-sends the current user and, when the reply's ID is positive, refreshes the profile fields
    /// and the session id in the same way as AskLogin; m_bOutline and the update flags are left as
    /// they are.
    /// </summary>
    IEnumerator Reconnection()
    {
        if(CurUser == null || CurUser.ID <= 0)
        {
            yield break;
        }
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(CurUser.ToJsonData());
        string url = ServerURL + "tuser/reconnection.do";
        WWW www = new WWW(url, body, headers);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("Disconnected with the server!");
            SaveErrorInfo("Reconnection :" + www.error);
        }
        else if (www.isDone)
        {
            JsonData JsonData = JsonMapper.ToObject(www.text);

            int n32Ret = int.Parse(JsonData["ID"].ToString());
            if(n32Ret > 0)
            {
                CurUser.ID = n32Ret;
                CurUser.Account = JsonData["Account"].ToString();
                CurUser.Area = JsonData["Area"].ToString();
                CurUser.UserName = JsonData["UserName"].ToString();
                CurUser.Birthday = int.Parse(JsonData["Birthday"].ToString());
                CurUser.Sex = bool.Parse(JsonData["Sex"].ToString());
                CurUser.GameDay = int.Parse(JsonData["GameDay"].ToString());
                CurUser.GameNum = int.Parse(JsonData["GameNum"].ToString());

                if (www.responseHeaders.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in www.responseHeaders)
                    {
                        if (entry.Key == "SET-COOKIE")
                        {
                            string s = entry.Value.Substring(0, entry.Value.IndexOf(";"));
                            int x = s.IndexOf("=");
                            m_pszSessionId = s.Substring(x + 1, s.Length - x - 1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only files the channel still uses: ver.json, targetInfo.json, the channel picture and
    /// each target's bundle and two pictures; anything else in the folder is deleted. Then
    /// targetInfo.json is rewritten from the given list. ChannelDic must contain the channel. A
    /// missing folder is created and the method returns without writing targetInfo.json.
    /// </summary>
    void CleanExtraResources(uint ChannelId, List<CTargetInfo> pcTargetInfoList)
    {
        if (null == pcTargetInfoList)
        {
            return;
        }
        string dirPath = Application.persistentDataPath + "/" + ChannelId;
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
            return;
        }

        List<string> pcValidNameList = new List<string>();
        pcValidNameList.Add("ver.json");
        pcValidNameList.Add("targetInfo.json");
        pcValidNameList.Add(ChannelDic[ChannelId].PicName);
        foreach (CTargetInfo targetinfo in pcTargetInfoList)
        {
            pcValidNameList.Add(targetinfo.AssetBundleName);
            pcValidNameList.Add(targetinfo.RecognitionPictureName);
            pcValidNameList.Add(targetinfo.RecognitionPictureName2);
        }

        string[] pszFilePaths = Directory.GetFiles(dirPath);
        foreach (string path in pszFilePaths)
        {
            // The file name is taken after the last slash or backslash so the check works with
            // either separator.
            char[] ch = { '\\', '/' };
            if (!pcValidNameList.Contains(path.Substring(path.LastIndexOfAny(ch) + 1)))
            {
                File.Delete(path);
            }
        }

        string targetInfoPath = Application.persistentDataPath + "/" + ChannelId;
        if (!Directory.Exists(targetInfoPath))
        {
            Directory.CreateDirectory(targetInfoPath);
        }
        targetInfoPath += "/targetInfo.json";
        if (File.Exists(targetInfoPath))
        {
            File.Delete(targetInfoPath);
        }
        FileStream targetInfoStream = new FileStream(targetInfoPath, FileMode.Create);
        StreamWriter writer = new StreamWriter(targetInfoStream);
        string json = JsonMapper.ToJson(pcTargetInfoList);
        writer.WriteLine(json);
        writer.Close();
    }

    /// <summary>
    /// Builds the current channel from the targetInfo.json saved by CleanExtraResources and
    /// switches to the AR state, which the next heartbeat turns into the AR scene. Nothing happens
    /// when the folder or file is missing or the channel is not in ChannelDic.
    /// </summary>
    public void EnterByLocalTargetInfo(uint un32ChannelId)
    {
        string dirPath = Application.persistentDataPath + "/" + un32ChannelId;
        if (!Directory.Exists(dirPath))
        {
            return;
        }

        dirPath += "/targetInfo.json";
        if (!File.Exists(dirPath))
        {
            return;
        }

        string strFile = File.ReadAllText(dirPath);
        CChannelInfo info = new CChannelInfo();
        info.Id = un32ChannelId;

        List<CTargetInfo> targetList = JsonMapper.ToObject<List<CTargetInfo>>(strFile);
        if (ChannelDic.ContainsKey(un32ChannelId))
        {
            foreach (CTargetInfo target in targetList)
            {
                // Dictionary.Add throws if the saved list contains the same target id twice.
                info.TargetDic.Add(target.Id, target);
            }
            CurChannelInfo = info;
            CurGameState = EGameState.eGameState_AR;
        }
        
    }

    //-----------------------------------------------
    public int DisconnectServer()
    {
        if (null != m_pcNetConnector)
        {
            return m_pcNetConnector.Close();
        }

        return -1;
    }

    /// <summary>
    /// Returns the next queued message, or null when there is no connector or its queue is empty.
    /// </summary>
    public CMsg PopMsgFromGS()
    {
        CMsg pcMsg = null;
        if (null != m_pcNetConnector && 0 < m_pcNetConnector.MsgQueue.Count)
        {
            pcMsg = (CMsg)m_pcNetConnector.MsgQueue.Dequeue();
        }

        return pcMsg;
    }

    /// <summary>
    /// Drains every message that is waiting, so a burst is handled within one frame.
    /// </summary>
    int CheckHandleMsg()
    {
        CMsg pcMsg = PopMsgFromGS();
        while (null != pcMsg)
        {
            HandleMsgFromGS(pcMsg);
            pcMsg = PopMsgFromGS();
        }

        return 0;
    }
    
    int HandleMsgFromGS(CMsg pcMsg)
    {
        return 0;
    }

    /// <summary>
    /// The reads must follow the sender's layout: type, id and file size first; for type 0 every
    /// remaining byte of the message is the file content broadcast with LoadingFileSuccess. Other
    /// types are read and dropped.
    /// </summary>
    int OnMsgFromLoadingThread(CMsg pcMsg)
    {
        int n32LoadingMsgType = pcMsg.GetInt32();
        uint un32Id = pcMsg.GetUInt32();
        int n32FileSize = pcMsg.GetInt32();
        if (0 == n32LoadingMsgType)
        {
            int n32Length = pcMsg.GetMsgSize() - pcMsg.GetReadPos();
            byte[] pbyFileContent = new byte[n32Length];
            pcMsg.GetByteArray(pbyFileContent, n32Length);
            CGameEvent.Broadcast<uint, int, byte[]>(EGameEvent.eGameEvent_LoadingFileSuccess, un32Id, n32FileSize, pbyFileContent);
        }

        return 0;
    }

    //-----------------------------------------------
    //以下函数为UI的请求接口
    //-----------------------------------------------

    //主UI//
    //启动游戏
    public void OnUIAsk_Begin()
    {
    }

    //下载客户端信息
    public void OnUIAsk_DownClientInfo()
    {
        StartCoroutine(DownClientInfo());
    }

    public void OnUIAsk_InitSpriteComplete()
    {
    }

    //按下MainPanel的开启AR按钮
    public void OnUIAsk_OnClickOpenARBtn_MainPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowChannelPanel);
    }

    public void OnUIAsk_OnClickNewVersionBtn()
    {
        StartCoroutine(DownNewVersion());
    }

    //按下MainPane的我的按钮
    public void OnUIAsk_OnClcikMineBtn_MainPane()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowMinePanel);
    }

    //按下MainPanel的学习按钮
    public void OnUIAsk_OnClcikStudyBtn_MainPane()
    {
        // Switches to AR only from the main state; the scene itself loads at the next heartbeat.
        if (CurGameState == EGameState.eGameState_Main)
        {
            CurGameState = EGameState.eGameState_AR;
        }
    }

    public void OnUIAsk_ShowMainPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowMainPanel);
    }

    public void OnUIAsk_DownQrCodeComp(int type)
    {
        StartCoroutine(DownQrCode(type));
    }

    public void OnUIAsk_ShowLeaveMessagePanel()
    {
        StartCoroutine(DownloadMessage());
    }

    public void OnUIAsk_OnClcikOpenARBtn_MainPane()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowChannelPanel);
    }

    public void OnUIAsk_OnClickOptionBtn_MainPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowOptionPanel);
    }

    //请求发送提交留言
    public void OnUIAsk_SubmitMessage(CMessage pcMessage)
    {
        StartCoroutine(SubmitMessage(pcMessage));
    }

    public void OnUIAsk_OnAskTurnBack()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowMainPanel);
    }

    //登入成功
    public void OnUIAsk_LoginIn(bool bIsRememberPW)
    {
        // The remember flag passed in is not used here; only the state changes, and the main scene
        // loads at the next heartbeat.
        CurGameState = EGameState.eGameState_Main;
    }

    //频道管理
    public void OnUIAsk_ChannelManager_ChannelPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowManagerPanel);
    }

    //请求发送验证码
    public void OnUIAsk_SendVerification_RegisterPanel()
    {
    }

    //注册账号
    public void OnUIAsk_RegisterAccount_RegisterPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowLoginPanel);
    }

    public void OnUIAsk_RegisterAccount_LoginPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowRegisterPanel);
    }

    //忘记密码
    public void OnUIAsk_FindPWDPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowFindPWDPanel);
    }

    public void OnUIAsk_Login(CUser user)
    {
        StartCoroutine(AskLogin(user));
    }

    public void OnUIAsk_LoginByThird(CUser user)
    {
        StartCoroutine(AskLoginByThird(user));
    }

    /// <summary>
    /// Enters the main state without a server login. Saved user channels are always loaded, and the
    /// cached channel and type lists only when there is no network.
    /// </summary>
    public void OnUIAsk_LoginByVector()
    {
        LoadLocalUserChannelInfo();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoadLocalChannelList();
            LoadLocalChannelTypeList();
        }
        CurGameState = EGameState.eGameState_Main;
    }

    //更新用户（更新免密码方式）
    public void OnUIAsk_UpdateUser(CUser user)
    {
        StartCoroutine(UpdateUser(user));
    }

    public void OnUIAsk_Register(CUser user)
    {
        StartCoroutine(AskRegister(user));
    }

    public void OnUIAsk_ResetPWD(string phone,string newPWD,string code)
    {
        StartCoroutine(ResetPWD(phone,newPWD,code));
    }

    public void OnUIAsk_VerifyPhone(string phone)
    {
        StartCoroutine(VerifyPhone(phone));
    }

    public void OnUIAsk_ForgetPassword()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowFindPWDPanel);
    }

    //页面返回//基类无
    public void OnUIAsk_BackToLastPanel()
    {
    }

    //设置字体
    public void OnUIAsk_SetTextSize(Transform tran)
    {
    }

    //放大目标
    public void OnUIAsk_ZoomTarget()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ZoomTarget);
    }

    //缩小目标
    public void OnUIAsk_ShrinkTarget()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShrinkTarget);
    }

    //加载原本尺寸的目标
    public void OnUIAsk_ResetTarget()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ResetTarget);
    }

    //点击 “返回“ 按钮回到主界面
    public void OnUIAsk_BackToMainScene()
    {
        // Unloads all kept asset bundles before leaving, then returns to the main state only from
        // the AR or coloring state.
        ClearMemory();
        if (CurGameState == EGameState.eGameState_AR || CurGameState == EGameState.eGameState_Coloring3D)
            CurGameState = EGameState.eGameState_Main;
    }

    //旋转模型
    public void OnUIAsk_RotateModel(float offset)
    {
        CGameEvent.Broadcast<float>(EGameEvent.eGameEvent_RatateModel, offset);
    }

    //设置模型大小
    public void OnUIAsk_SetModelSize(float offset)
    {
        CGameEvent.Broadcast<float>(EGameEvent.eGameEvent_SetModelSize, offset);
    }

    //调整动画播放速度
    public void OnUIAsk_OnSliderValueChanged()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_OnSliderValueChanged);
    }

    //旋转视点 （控制摄像机）
    public void OnUIAsk_ChangeView(bool change)
    {
        CGameEvent.Broadcast<bool>(EGameEvent.eGameEvent_ChangeView, change);
    }

    //播放语音
    public void OnUIAsk_PlayVoice()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_PlayVoice);
    }

    //复位按钮 
    public void OnUIAsk_ResetBtn()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_Reset);
    }

    public void OnUIAsk_ChangeCamera()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ChangeCamera);
    }

    public void OnUIAsk_UpdateUserChannelInfoList()
    {
        StartCoroutine(AskUserChannelInfoList());
    }

    public void OnUIAsk_UpdateChannelList()
    {
        StartCoroutine(DownLoadChannelList());
    }

    public void OnUIAsk_UpdateChannelTypeList()
    {
        StartCoroutine(DownLoadChanneTypelList());
    }

    //验证管理密码
    public void OnUIAsk_VerifySetPWD(string str)
    {
        VerifySetPWD(str);
    }

    public void OnUIAsk_ViewDetailed(CMessage pcMessage)
    {
        CGameEvent.Broadcast<CMessage>(EGameEvent.eGameEvent_ViewDetailed, pcMessage);
    }

    //请求开启AR区页面
    public void OnUIAsk_ActiveChannel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ShowActiveChannelInfoPanel);
    }

    public void OnUIAsk_UpdateChannelTargetInfoData(uint un32ChannelId)
    {
        StartCoroutine(UpdateChannelTargetInfoData(un32ChannelId));
    }

    /// <summary>
    /// The coroutine runs up to its first yield immediately, so a local user's entry count is
    /// already saved when EnterByLocalTargetInfo switches to AR; online, the request finishes
    /// later.
    /// </summary>
    public void OnUIAsk_EnterChannel(CChannelInfo pcChannelInfo)
    {
        StartCoroutine(EnterChannel(pcChannelInfo.Id));
        EnterByLocalTargetInfo(pcChannelInfo.Id);
    }

    //频道清空请求
    public void OnUIAsk_CleanChannel(uint id)
    {
        // CleanChannelRet is broadcast even when the channel had no folder or version entry.
        CleanChannel(id);
        CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_CleanChannelRet, id);
    }

    //加载图片
    public void OnUIAsk_LoadChannelinfoSprite(CChannelInfo pcChannelInfo)
    {
        // A channel without a picture name is reported as finished at once, so listeners counting
        // LoadOneCompplete still receive one event per channel.
        if (pcChannelInfo.PicName == null || 0 >= pcChannelInfo.PicName.Length)
        {
            CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
            return;
        }
        StartCoroutine(LoadChannelImage(pcChannelInfo));
    }

    //添加频道请求
    public void OnUIAsk_AddChannel(uint id)
    {
        StartCoroutine(AddChannel(id));
    }

    //删除频道请求
    public void OnUIAsk_DelChannel(uint id)
    {
        StartCoroutine(DelChannel(id));
    }

    //点击频道类型
    public void OnUIAsk_OnClickChannelTypeBtn(uint id)
    {
        CGameEvent.Broadcast<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, id);
    }

    /// <summary>
    /// Unlike OnEasyARAsk_GotText, the code is sent as given, without checking its format.
    /// </summary>
    public int OnUIAsk_ActiveBarCode(string pszText)
    {
        StartCoroutine(ActiveChannel(pszText));
        return 0;
    }

    public void OnUIAsk_ExitActiveChannelPanel()
    {
        CGameEvent.Broadcast(EGameEvent.eGameEvent_ExitActiveChannelPanel);
    }
}
