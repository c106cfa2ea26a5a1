/*
 * Whoever creates an entry sets CurMessage and then calls Init, which fills the title and time
 * labels and hooks the click that opens that message's detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

public class CUICtrl_MessageItem : MonoBehaviour
{
    public CMessage CurMessage;

    public void Init()
    {
        transform.FindChild("Tital").GetComponent<Text>().text = CurMessage.Tital;
        transform.FindChild("Time").GetComponent<Text>().text = CurMessage.Time;
        GetComponent<Button>().onClick.AddListener(OnClickItem);
    }

    void OnClickItem()
    {
        CGLCtrl_GameLogic.Instance.OnUIAsk_ViewDetailed(CurMessage);
    }
}
