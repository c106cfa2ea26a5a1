/*
 * Plays a looping frame animation on this object's Image, showing each TextureList sprite for
 * ShowTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class xuliezhen : MonoBehaviour
{
    public List<Sprite> TextureList;
    public float ShowTime = 1.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        if (m_pcImage == null)
        {
            m_pcImage = transform.GetComponent<Image>();
        }
        StartCoroutine(WaitPlayNext());
    }

    /// <summary>
    /// Each pass shows one sprite, waits, and advances the index, wrapping to 0 after the last. It
    /// then starts a new coroutine. OnEnable does not reset the index.
    /// </summary>
    IEnumerator WaitPlayNext()
    {
        m_pcImage.sprite = TextureList[m_n32CurIndex];
        yield return new WaitForSeconds(ShowTime);
        m_n32CurIndex++;
        if (m_n32CurIndex >= TextureList.Count)
        {
            m_n32CurIndex = 0;
        }
        StartCoroutine(WaitPlayNext());
    }

    private Image m_pcImage;
    private int m_n32CurIndex = 0;
}
