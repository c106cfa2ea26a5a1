/*
 * Button item in a channel-type list. A click sends its type id to the game logic. Every enabled
 * item listens for eGameEvent_OnClickChannelTypeBtn and shows its first child only when the
 * event's id matches its own type. Items without a type ignore the event.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_TypeBtnItem : CUICtrl_UIPanel
{
    CChannelType m_pcChannelType;
    public CChannelType ChannelType
    {
        set { m_pcChannelType = value; }
        get { return m_pcChannelType; }
    }

    // Use this for initialization
    void Start()
    {
        // An item placed directly under TypeList gets the all-types entry with id 0 here,
        // replacing any type given earlier through Init.
        if (transform.parent.name == "TypeList")
        {
            m_pcChannelType=new CChannelType();
            m_pcChannelType.Id = 0;
            m_pcChannelType.Name = "全部";
        }
        // Init may already have added this handler, so Start removes one copy before adding it,
        // which leaves a single listener.
        transform.GetComponent<Button>().onClick.RemoveListener(OnClickBtn);
        transform.GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClickBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_OnClickChannelTypeBtn(m_pcChannelType.Id);
    }

    /// <summary>
    /// 当点击一下按钮时,判断是否是当前数据,如果是,那么显示阴影,否者隐藏阴影
    /// </summary>
    /// <param name="id"></param>
    void OnClickChannelTypeBtn(uint id)
    {
        if (m_pcChannelType == null)
        {
            return;
        }
        if ( m_pcChannelType.Id!=id)
        { 
            transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        CGameEvent.AddListener<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, OnClickChannelTypeBtn);
    }

    void OnDisable()
    {
        CGameEvent.RemoveListener<uint>(EGameEvent.eGameEvent_OnClickChannelTypeBtn, OnClickChannelTypeBtn);
    }

    public void Init(CChannelType pcChannelType)
    {
        m_pcChannelType = pcChannelType;
        transform.GetComponent<Button>().onClick.AddListener(OnClickBtn);
        transform.GetComponent<Text>().text = m_pcChannelType.Name;
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
