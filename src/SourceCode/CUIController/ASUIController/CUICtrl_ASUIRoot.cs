/*
 * Controls the AR scene's UI root. It locates the study panel and the offline prompt, and it shows
 * the protect panel or the offline prompt when the matching global events fire. Listeners are
 * added in OnEnable and removed in OnDisable, so these events are handled only while the object is
 * enabled. The offline prompt's No button quits the application and its Yes button sets the game
 * state to login.
 */
using UnityEngine;
using OBVOLIX.FenraRa.GameData;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class CUICtrl_ASUIRoot : CUICtrl_UIRoot
{
    
    private CUICtrl_StudyPanel m_pcStudyPanel;
    private Transform m_pcOutlinePanel;
    void Awake()
    {
        m_pcStudyPanel = transform.FindChild("StudyPanel").GetComponent<CUICtrl_StudyPanel>();
        m_pcOutlinePanel = transform.FindChild("OutlinePanel");
    }
    void Start()
    {
        m_pcOutlinePanel.FindChild("Image").FindChild("No").GetComponent<Button>().onClick.AddListener(ExitGame);
        m_pcOutlinePanel.FindChild("Image").FindChild("Yes").GetComponent<Button>().onClick.AddListener(ReLogin);
    }

    void ShowOutlinePanel()
    {
        m_pcOutlinePanel.gameObject.SetActive(true);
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
        CGameEvent.AddListener(EGameEvent.eGameEvent_EnterProtect, EnterProtect);
        CGameEvent.AddListener(EGameEvent.eGameEvent_Outline, ShowOutlinePanel);
    }
    private void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_EnterProtect, EnterProtect);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_Outline, ShowOutlinePanel);
    }

    void OnShow_StudyPanel()
    {
    }
    void OnGameEvent_GameStateChanged(EGameState eNewGameState)
    {
        
    }

    private void EnterProtect()
    {
        // The protect panel is looked up on each call rather than cached, and a missing child
        // makes this line throw.
        transform.FindChild("ProtectPanel").gameObject.SetActive(true);
    }
}
