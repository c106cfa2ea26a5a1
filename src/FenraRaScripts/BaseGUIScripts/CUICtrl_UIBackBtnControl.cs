using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs a Button on the same object; clicking it sends the game logic's turn-back request.
/// </summary>
public class CUICtrl_UIBackBtnControl : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        m_pcBackBtn = transform.GetComponent<Button>();
    }

    void Start()
    {
        m_pcBackBtn.onClick.AddListener(OnClick_BackBtn);
    }

    void OnClick_BackBtn()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_OnAskTurnBack();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private Button m_pcBackBtn;

}
