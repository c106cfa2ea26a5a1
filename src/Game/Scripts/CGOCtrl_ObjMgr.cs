/*
 * Abstract MonoBehaviour base; each subclass must supply the main Camera.
 */
using UnityEngine;
//for c#
public abstract class CGOCtrl_ObjMgr : MonoBehaviour 
{

    public abstract Camera GetMainCamera();

}
