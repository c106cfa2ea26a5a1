/*
 * Empty MonoBehaviour base class that CUICtrl_UIRoot derives from.
 */
using UnityEngine;

public class CUICtrl_UI : MonoBehaviour {
}
