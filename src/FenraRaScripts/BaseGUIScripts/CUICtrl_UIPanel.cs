/*
 * Empty MonoBehaviour base class shared by the UI panel controllers.
 */
using UnityEngine;

public class CUICtrl_UIPanel : MonoBehaviour 
{
}
