/*
 * Runs a message board screen with three sub-panels (a list, a detail view and a compose form),
 * showing one at a time by toggling their active flags. Start finds the sub-panels, wires the
 * buttons and builds the list from the message dictionary held by the game logic singleton. Game
 * events link it to the rest of the program: a view-detail event carries a CMessage into the
 * detail panel, and a submit-result event rebuilds the list. The instantiated list items are
 * tracked so that each rebuild destroys the previous ones first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_MessagePanel : CUICtrl_UIPanel
{
    public GameObject m_pcMessageItem;
    public Transform m_pcMessageArea;


    public Sprite m_pcLeftSprite;
    public Sprite m_pcRightSprite;

    private Transform m_pcLeaveMessageListPanel;
    private Transform m_pcLeaveMessageInfoPanel;
    private Transform m_pcSendLeaveMessagePanel;


    /// <summary>
    /// Holds every item spawned by the last list build, so the next build can destroy them instead
    /// of stacking duplicates under the message area.
    /// </summary>
    private List<Transform> m_pcMessageItemList;


    void Start()
    {

        m_pcMessageItemList = new List<Transform>();


        m_pcLeaveMessageListPanel = transform.FindChild("LeaveMessageList");
        m_pcLeaveMessageInfoPanel = transform.FindChild("LeaveMessageInfo");
        m_pcSendLeaveMessagePanel = transform.FindChild("SendLeaveMessage");

        // These lookups rely on the child names matching exactly; a renamed child makes FindChild
        // return null and the GetComponent call then fails.
        transform.FindChild("CheckMessageBtn").GetComponent<Button>().onClick.AddListener(OnClick_CheckMessageBtn);
        transform.FindChild("LeaveMessageBtn").GetComponent<Button>().onClick.AddListener(OnClick_LeaveMessageBtn);
        transform.FindChild("ReturnBtn").GetComponent<Button>().onClick.AddListener(OnClick_ReturnBtn);

        m_pcLeaveMessageInfoPanel.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(OnClick_CloseBtn);
        m_pcSendLeaveMessagePanel.FindChild("SubmitBtn").GetComponent<Button>().onClick.AddListener(OnClick_SubmitBtn);

        // Init is empty, so the visible setup is the list build that follows, which needs the
        // sub-panel fields and the item list assigned above.
        Init();
        InitLeaveMessageListPanel();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // Listeners are registered on enable and removed on disable, so a hidden panel does not
        // react to these events.
        CGameEvent.AddListener<CMessage>(EGameEvent.eGameEvent_ViewDetailed, InitLeaveMessageInfoPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_SubmitMessageRet, InitLeaveMessageListPanel);


    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<CMessage>(EGameEvent.eGameEvent_ViewDetailed, InitLeaveMessageInfoPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_SubmitMessageRet, InitLeaveMessageListPanel);
    }

    //功能函数
    void Init()
    {
    }

    void InitLeaveMessageListPanel()
    {
        m_pcLeaveMessageListPanel.gameObject.SetActive(true);
        m_pcLeaveMessageInfoPanel.gameObject.SetActive(false);
        m_pcSendLeaveMessagePanel.gameObject.SetActive(false);


        ClearLeaveMessageListPanel();


        // One item is created per dictionary entry, in the dictionary's enumeration order; an
        // empty dictionary leaves the list blank.
        foreach (KeyValuePair<uint, CMessage> pair in CGLCtrl_GameLogic.Instance.MessageDic)
        {
            GameObject pcItemGO = GameObject.Instantiate(m_pcMessageItem);

            // Each item is 90% of the screen width wide, with a 4.3:1 aspect ratio; for example, a
            // 1080-pixel-wide screen gives 972 by about 226.
            pcItemGO.transform.GetComponent<LayoutElement>().preferredWidth = Screen.width * 0.9f;
            pcItemGO.transform.GetComponent<LayoutElement>().preferredHeight = Screen.width * 0.9f / 4.3f;

            pcItemGO.transform.SetParent(m_pcMessageArea);

            CUICtrl_MessageItem pcItemUICtrl = pcItemGO.transform.GetComponent<CUICtrl_MessageItem>();
            pcItemUICtrl.CurMessage = pair.Value;
            pcItemUICtrl.Init();

            m_pcMessageItemList.Add(pcItemGO.transform);
        }

    }

    /// <summary>
    /// Called through the view-detail event with the chosen message, and fills the detail panel's
    /// text fields from it.
    /// </summary>
    void InitLeaveMessageInfoPanel(CMessage pcMessage)
    {
        m_pcLeaveMessageListPanel.gameObject.SetActive(false);
        m_pcLeaveMessageInfoPanel.gameObject.SetActive(true);
        m_pcSendLeaveMessagePanel.gameObject.SetActive(false);

        m_pcLeaveMessageInfoPanel.FindChild("Date").GetComponent<Text>().text = pcMessage.Time;
        m_pcLeaveMessageInfoPanel.FindChild("Department").GetComponent<Text>().text = pcMessage.Department;
        m_pcLeaveMessageInfoPanel.FindChild("Tital").GetComponent<Text>().text = pcMessage.Tital;
        m_pcLeaveMessageInfoPanel.FindChild("Content").GetComponent<Text>().text = pcMessage.Content;
        m_pcLeaveMessageInfoPanel.FindChild("Reply").GetComponent<Text>().text = pcMessage.Replyt;
    }

    void InitSendLeaveMessagePanel()
    {
        m_pcLeaveMessageListPanel.gameObject.SetActive(false);
        m_pcLeaveMessageInfoPanel.gameObject.SetActive(false);
        m_pcSendLeaveMessagePanel.gameObject.SetActive(true);
    }


    /// <summary>
    /// Shows the list as it was last built, without rebuilding it.
    /// </summary>
    void OnClick_CheckMessageBtn()
    {
        transform.FindChild("BackImage").GetComponent<Image>().sprite = m_pcLeftSprite;    
          m_pcLeaveMessageListPanel.gameObject.SetActive(true); 
          m_pcLeaveMessageInfoPanel.gameObject.SetActive(false);
          m_pcSendLeaveMessagePanel.gameObject.SetActive(false);
    }

    void OnClick_LeaveMessageBtn()
    {
       transform.FindChild("BackImage").GetComponent<Image>().sprite = m_pcRightSprite;
       InitSendLeaveMessagePanel();
    }

    void OnClick_ReturnBtn()
    {
       CGLCtrl_GameLogic.Instance.OnUIAsk_OnClcikMineBtn_MainPane();
    }

    /// <summary>
    /// Returns to the list without rebuilding it; the compose panel is left in whatever state it
    /// had.
    /// </summary>
    void OnClick_CloseBtn()
    {
        m_pcLeaveMessageListPanel.gameObject.SetActive(true);
        m_pcLeaveMessageInfoPanel.gameObject.SetActive(false);      
    }

    /// <summary>
    /// Id, reply and time are left blank here, and the department is read from the dropdown's
    /// caption text rather than its index.
    /// </summary>
    void OnClick_SubmitBtn()
    {
        CMessage message = new CMessage();
        message.Id = 0;
        message.Department = m_pcSendLeaveMessagePanel.FindChild("Dropdown").GetComponent<Dropdown>().captionText.text;
        message.Tital = m_pcSendLeaveMessagePanel.FindChild("InputArea").FindChild("Tital").GetComponent<InputField>().text;
        message.Content = m_pcSendLeaveMessagePanel.FindChild("InputArea").FindChild("Content").GetComponent<InputField>().text;
        message.Replyt = string.Empty;
        message.Time = string.Empty;

        // An empty title or content returns silently, with no message to the user and no
        // submission; the list is rebuilt only once the submit-result event fires.
        if (message.Tital == null || message.Tital.Length <= 0 
            || message.Content == null || message.Content.Length <= 0)
        {
            return;
        }
        CGLCtrl_GameLogic.Instance.OnUIAsk_SubmitMessage(message);
    }

    /// <summary>
    /// Destroys the tracked item objects and then empties the list, so a later clear never touches
    /// objects that were already destroyed.
    /// </summary>
    void ClearLeaveMessageListPanel()
    {
        for (int i = 0; i < m_pcMessageItemList.Count; i++)
        {
            Destroy(m_pcMessageItemList[i].gameObject);
        }
        m_pcMessageItemList.Clear();
    }


}
