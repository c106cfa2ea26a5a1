/*
 * Empty MonoBehaviour with no-op Start and Update; CGOCtrl_LSUIRoot keeps a stack typed to it.
 */
using UnityEngine;

public class CPanelRoot : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
