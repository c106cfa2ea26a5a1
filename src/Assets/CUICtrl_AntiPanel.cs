using UnityEngine;

public class CUICtrl_AntiPanel : CUICtrl_UIPanel
{
    private bool    m_bo_IsJustEnable;
    private float   m_lo_Timer;

    private GameObject m_pcEnterAnimation;
    private GameObject m_pcLopAnimation;

    void Awake()
    {
        m_pcEnterAnimation  = transform.FindChild("EnterAnimation").gameObject;
        m_pcLopAnimation    = transform.FindChild("LopAnimation").gameObject;
    }
	void Start ()
    {
        m_lo_Timer = 0;
	}

    void OnEnable()
    {
        m_bo_IsJustEnable = true;
        m_lo_Timer = 0;
        m_pcEnterAnimation.SetActive(true);
        m_pcLopAnimation.SetActive(false);
    }
	
	void Update ()
    {
        if (m_bo_IsJustEnable == true)
        {
            m_lo_Timer += Time.deltaTime;

            if(m_lo_Timer > 1.7f)
            {
                m_pcEnterAnimation.SetActive(false);
                m_pcLopAnimation.SetActive(true);

                m_bo_IsJustEnable = false;
            }
        }
	}
}
