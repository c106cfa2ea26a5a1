/*
 * Shows a looping sprite animation and counts loading steps. StartLoad sets the total, and each
 * LoadOneCompplete event adds one. When the count reaches the total, LoadAllCompplete is
 * broadcast, the counters and animation are reset, and the panel hides itself after half a second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Security.Cryptography;

public class CUICtrl_LoadingPanel : MonoBehaviour
{
    public List<Sprite> m_pcSpriteList;

	private Image m_pcImage;
	private Text m_pcText;

    private int m_n32CurFrameIdx = 0;
    public float m_fPlayTime = 1.0f;
    private float m_fTimer = 0.0f;

	private int m_n32CurNum = 0; 
	private int m_n32TotalNum = 0;

	void Start () {
		m_pcImage = transform.FindChild ("Image").GetComponent<Image>();
		m_pcText = GetComponentInChildren<Text> ();
    }

    /// <summary>
    /// Each frame lasts m_fPlayTime divided by the sprite count, and playback wraps to index 0
    /// after the last sprite. Example: 1.0 s with 4 sprites advances every 0.25 s. A list with zero
    /// or one sprite is not animated.
    /// </summary>
    void Update()
    {
        if (null == m_pcSpriteList || m_pcSpriteList.Count <= 1)
        {
            return;
        }

        m_fTimer += Time.deltaTime;
        if (m_fTimer < m_fPlayTime/m_pcSpriteList.Count)
        {
                return;
        }

        m_fTimer = 0;
        if (m_n32CurFrameIdx + 1 >= m_pcSpriteList.Count)
        {
            m_n32CurFrameIdx = 0;
        } 
        else
        {
            m_n32CurFrameIdx++;
        }
        
        m_pcImage.sprite = m_pcSpriteList[m_n32CurFrameIdx];
    }

	void OnEnable ()
	{
        CGameEvent.AddListener(EGameEvent.eGameEvent_LoadOneCompplete, LoadOneCompplete);
		CGameEvent.AddListener<int> (EGameEvent.eGameEvent_StartLoad, StartLoad);
	}

	void OnDisable ()
	{
        CGameEvent.RemoveListener(EGameEvent.eGameEvent_LoadOneCompplete, LoadOneCompplete);
		CGameEvent.RemoveListener<int> (EGameEvent.eGameEvent_StartLoad, StartLoad);
	}

	IEnumerator CloseLoadingPanel ()
	{
		yield return new WaitForSeconds (0.5f);
		transform.gameObject.SetActive (false);
	}

	/// <summary>
	/// A total of zero or less ends loading at once through StopLoad.
	/// </summary>
	void StartLoad (int totalNum)
    {
		if (totalNum <= 0) {
			StopLoad ();
		}
			m_n32TotalNum = totalNum;
		}

	void StopLoad ()
	{
		CGameEvent.Broadcast (EGameEvent.eGameEvent_LoadAllCompplete);
		StartCoroutine (CloseLoadingPanel ());
	}

	/// <summary>
	/// The check uses &lt;=, so a count that passes the total still finishes. The counters are
	/// reset before the panel closes, so the next StartLoad starts from zero.
	/// </summary>
	void LoadOneCompplete ()
	{
		m_n32CurNum ++;
		if (m_n32TotalNum <= m_n32CurNum) {
			CGameEvent.Broadcast (EGameEvent.eGameEvent_LoadAllCompplete);
            m_fTimer = 0;
            m_n32CurFrameIdx = 0;
			m_n32CurNum = 0;
			m_n32TotalNum = 0;
			StartCoroutine (CloseLoadingPanel ());
		}
    }
		
}
