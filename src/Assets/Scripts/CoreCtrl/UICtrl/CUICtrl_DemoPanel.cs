/*
 * Forwards a click on the child BeginBtn to the game logic's OnUIAsk_Begin, and does nothing when
 * no game logic instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_DemoPanel : CUICtrl_UIPanel {

    private Button m_pcBeginBtn = null;

    void Awake()
    {
        m_pcBeginBtn = transform.FindChild("BeginBtn").GetComponent<Button>();
    }

    // Use this for initialization
    void Start () {
        // Hooked up in Start, after Awake has found the button.
        m_pcBeginBtn.onClick.AddListener(delegate () { OnClick_BeginBtn(); });
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnClick_BeginBtn()
    {
        if (null == CGLCtrl_GameLogic.Instance) return;

        CGLCtrl_GameLogic.Instance.OnUIAsk_Begin();
    }
}
