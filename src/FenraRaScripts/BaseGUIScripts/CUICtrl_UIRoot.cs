/*
 * Empty root UI controller that adds nothing to CUICtrl_UI.
 */
using UnityEngine;

public class CUICtrl_UIRoot : CUICtrl_UI
{
}
