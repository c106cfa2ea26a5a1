/*
 * Runs the start-up version check before login. Start wires the tip panel's Yes and No buttons.
 * With no network it goes straight to the login state; otherwise it asks the game logic for client
 * info. The NotifyVersion event then calls CheckNeedUpdate, which either shows the tip panel or
 * moves on to login. Every path ends in the login state.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_InitPanel : MonoBehaviour
{
	private Transform m_pcTipPanel;

	/// <summary>
	/// Unity runs OnEnable before Start on the first enable, so the NotifyVersion listener is
	/// already in place when the client-info request is made here.
	/// </summary>
	void Start ()
	{
		m_pcTipPanel = transform.FindChild ("TipPanel");
		m_pcTipPanel.FindChild ("Image/No").GetComponent<Button> ().onClick.AddListener (OnClick_No);
		m_pcTipPanel.FindChild ("Image/Yes").GetComponent<Button> ().onClick.AddListener (OnClick_Yes);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
        }
        else
        {
            CGLCtrl_GameLogic.Instance.OnUIAsk_DownClientInfo();
        }
	}

	void Update ()
	{

	}

	void OnEnable ()
	{
        CGameEvent.AddListener(EGameEvent.eGameEvent_NotifyVersion, OnGameEvent_NotifyVersion);
	}

	void OnDisable ()
	{
		CGameEvent.RemoveListener (EGameEvent.eGameEvent_NotifyVersion, OnGameEvent_NotifyVersion);
	}

	void OnGameEvent_NotifyVersion ()
	{
		CheckNeedUpdate ();
	}

	/// <summary>
	/// If an APK for the server's version is already stored at the fixed sdcard path, it is
	/// installed. Otherwise the game logic handles the new-version request. Login follows either
	/// way.
	/// </summary>
	void OnClick_Yes ()
	{
		if (File.Exists ("/sdcard/aole" + CGLCtrl_GameLogic.Instance.CurClientInfo.VersionInfo + ".apk")) {
            CFunction.InstallAPK ("/sdcard/aole" + CGLCtrl_GameLogic.Instance.CurClientInfo.VersionInfo + ".apk", true);
		} else {
			CGLCtrl_GameLogic.Instance.OnUIAsk_OnClickNewVersionBtn ();
		}
		CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
	}

	void OnClick_No ()
	{
		CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
	}

	/// <summary>
	/// A null server version counts as nothing to compare, so the game goes on to login. Any
	/// difference from the local Version shows the tip panel: for example, local "1.0.2" against
	/// server "1.0.3".
	/// </summary>
	void CheckNeedUpdate ()
	{
		if (CGLCtrl_GameLogic.Instance.CurClientInfo.VersionInfo != null && CGLCtrl_GameLogic.Instance.Version != CGLCtrl_GameLogic.Instance.CurClientInfo.VersionInfo) {
			m_pcTipPanel.gameObject.SetActive (true);
		} else {
			CGLCtrl_GameLogic.Instance.CurGameState = EGameState.eGameState_Login;
		}
	}
}
