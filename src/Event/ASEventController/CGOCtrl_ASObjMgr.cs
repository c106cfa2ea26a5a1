/*
 * Subclass of CGOCtrl_ObjMgr that holds an EasyAR behaviour reference, returns null as its main
 * camera and has empty lifecycle methods.
 */
using UnityEngine;
using OBVOLIX.FenraRa.GameData;
using EasyAR;

public class CGOCtrl_ASObjMgr : CGOCtrl_ObjMgr
{
    public EasyAR.ARIsEasyBehaviour m_pcARIsEasy;
    public override Camera GetMainCamera()
    {
        return null;
    }

    void Awake()
    {
    }
    void Start()
    {
    }

    void OnGameEvent_GameStateChanged(EGameState eNewGameState)
    {
    }
}
