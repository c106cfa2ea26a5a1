/*
 * Holds inspector-set sound options: an audio clip, a trigger kind (click or press), a volume from
 * 0 to 1 and a pitch from 0 to 2.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CUICtrl_UIPlaySound : MonoBehaviour
{
    [SerializeField]
    private AudioClip m_pcAudioClip;
    [SerializeField]
    private enum Trigger
    {
        OnClick,
        OnPress,
    }
    private Trigger m_eTrigger;
    [Range(0f, 1f)]
    [SerializeField]
    private float volume = 1f;
    [Range(0f, 2f)]
    [SerializeField]
    private float pitch = 1f;


    void OnPress(bool isPressed)
    {
    }

    void OnClick()
    {
    }
}
