/*
 * Adds nothing to CUICtrl_UIPanel, so the panel has only its base class's behavior.
 */
using UnityEngine;

public class CUICtrl_QRScanPanel : CUICtrl_UIPanel
{
}
