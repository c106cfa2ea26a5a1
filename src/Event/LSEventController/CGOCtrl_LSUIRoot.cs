/*
 * Switches the login scene between its login, register and find-password panels in response to
 * global game events. Awake looks up the three child panels by name, OnEnable subscribes one
 * handler per show event, and OnDisable removes the same handlers, so the events are handled only
 * while this object is enabled. Each handler hides the panel recorded in m_pcLastPanel, activates
 * its own panel and records it as the new last panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBVOLIX.FenraRa.GameData;
using LitJson;


public class CGOCtrl_LSUIRoot : CUICtrl_UIRoot
{
    private static Stack<CPanelRoot> s_pcPanelContainer;

    /// <summary>
    /// Panel activated by the latest show handler; it is null until the first one runs, which is
    /// why each handler checks it before hiding.
    /// </summary>
    private GameObject m_pcLastPanel;
    private CUICtrl_LoginPanel m_pcLoginInPanel;
    private CUICtrl_RegisterPanel m_pcRegisterPanel;
    private CUICtrl_FindPWDPanel m_pcFindPWDPanel;
    void Awake()
    {
        // Child names must match the hierarchy exactly; a missing child makes FindChild return
        // null and the GetComponent call then throws.
        m_pcLoginInPanel = transform.FindChild("LoginPanel").GetComponent<CUICtrl_LoginPanel>();
        m_pcRegisterPanel = transform.FindChild("RegisterPanel").GetComponent<CUICtrl_RegisterPanel>();
        m_pcFindPWDPanel = transform.FindChild("FindPWDPanel").GetComponent<CUICtrl_FindPWDPanel>();

        s_pcPanelContainer = new Stack<CPanelRoot>();
    }

    void Start()
    {

    }

    private void OnEnable()
    {
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowLoginPanel, OnShow_LoginPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowRegisterPanel, OnShow_RegisterPanel);
        CGameEvent.AddListener(EGameEvent.eGameEvent_ShowFindPWDPanel, OnShow_FindPWDPanel);
    }
    private void OnDisable()
    {
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowLoginPanel, OnShow_LoginPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowRegisterPanel, OnShow_RegisterPanel);
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShowFindPWDPanel, OnShow_FindPWDPanel);
    }

    void OnGameEvent_GameStateChanged(EGameState eNewGameState)
    {
    }

    void OnShow_LoginPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.SetActive(false);
        }
        m_pcLoginInPanel.gameObject.SetActive(true);
        m_pcLastPanel = m_pcLoginInPanel.gameObject;
    }

    void OnShow_RegisterPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.SetActive(false);
        }
        m_pcRegisterPanel.gameObject.SetActive(true);
        m_pcLastPanel = m_pcRegisterPanel.gameObject;
    }

    void OnShow_FindPWDPanel()
    {
        if (m_pcLastPanel != null)
        {
            m_pcLastPanel.SetActive(false);
        }
        m_pcFindPWDPanel.gameObject.SetActive(true);
        m_pcLastPanel = m_pcFindPWDPanel.gameObject;
    }
    void OnShow_ChannelPanel()
    {

    }

    void OnShow_MessagePanel()
    {

    }

    void OnShow_StudyPanel()
    {
    }

    void OnShow_RelaxPanel()
    {
    }
    void OnShow_CustomPane()
    {
    }
    void OnShow_SettingPanel()
    {
    }
    void Update()
    {
    }
}
