/*
 * Plays an entry animation each time the panel is enabled. Once Update has added up more than 1.7
 * seconds of frame time, it hides the entry animation and shows the looping one. The
 * m_bIsJustEnable flag makes this swap happen only once per enable.
 */
using UnityEngine;

public class CUICtrl_AntiPanel : CUICtrl_UIPanel
{
    private bool    m_bIsJustEnable;
    private float   m_fTimer;

    private GameObject m_pcEnterAnimation;
    private GameObject m_pcLopAnimation;

    void Awake()
    {
        m_pcEnterAnimation  = transform.FindChild("EnterAnimation").gameObject;
        m_pcLopAnimation    = transform.FindChild("LopAnimation").gameObject;
    }
	void Start ()
    {
        m_fTimer = 0;
	}

    void OnEnable()
    {
        // Re-enabling the panel resets the flag and the timer, so the entry animation plays again
        // from the start.
        m_bIsJustEnable = true;
        m_fTimer = 0;
        m_pcEnterAnimation.SetActive(true);
        m_pcLopAnimation.SetActive(false);
    }
	
	void Update ()
    {
        if (m_bIsJustEnable)
        {
            m_fTimer += Time.deltaTime;

            if(m_fTimer > 1.7f)
            {
                m_pcEnterAnimation.SetActive(false);
                m_pcLopAnimation.SetActive(true);

                m_bIsJustEnable = false;
            }
        }
	}
}
