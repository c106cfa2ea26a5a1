using UnityEngine;
using UnityEngine.UI;
using OBVOLIX.FenraRa.GameData;

/// <summary>
/// No behaviour beyond CUICtrl_UIPanel is defined here.
/// </summary>
public class CUICtrl_ExitTipPanel : CUICtrl_UIPanel {

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	}
}
