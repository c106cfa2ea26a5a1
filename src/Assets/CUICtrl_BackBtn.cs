/*
 * Makes the Button on the same object return to the previous panel through the game logic when it
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_BackBtn : CUICtrl_UIPanel
{
    private Button m_pcBackBtn;

    void Awake()
    {
        m_pcBackBtn = transform.GetComponent<Button>();
    }
	void Start ()
    {
        // The listener is added in Start, after Awake has fetched the Button.
        m_pcBackBtn.onClick.AddListener(OnClick_BackBtn);
	}

    private void OnClick_BackBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_BackToLastPanel();
    }
}
