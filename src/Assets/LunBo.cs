/*
 * Rotates a RawImage through TextureList as a carousel. Update moves to the next texture after
 * ShowTime seconds. OnGUI lets a horizontal mouse or single-touch drag that starts on this element
 * flip one page per press. Both paths go through NextPage and PreviousPage, which wrap around the
 * list and reset the display timer. Nothing happens while the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LunBo : MonoBehaviour {


    public float ShowTime = 4f; //图片展示时间
    public List<Texture> TextureList;

    private RawImage m_pcRawImage;

    Vector2 touchfirst;
    Vector2 touchsecond;

    /// <summary>
    /// When true, drags are ignored. It is cleared by a press inside this element and set again by
    /// a page flip or a release.
    /// </summary>
    bool b_IsNewPage;

    private int m_n32CurIndex;

    private float m_fTimer;

    // Use this for initialization
    void Start () {

    }

    void Update() {

        if (null == TextureList || TextureList.Count < 1)
            return;

        m_fTimer += Time.deltaTime;

        // For example, with ShowTime 4 the page advances once the timer reaches 4 seconds, and
        // NextPage resets it to 0.
        if (m_fTimer >= ShowTime)
        {
            NextPage();
        }


    }

    void OnEnable()
    {
        if(null == m_pcRawImage)
        {
            m_pcRawImage = transform.GetComponent<RawImage>();
        }

        // Re-enabling restarts the display timer, but the current page index is kept.
        m_fTimer = 0;
    }

    void OnGUI()
    {

        if (null == TextureList || TextureList.Count < 1)
            return;

        // Multi-touch input is ignored, so only single-finger or mouse drags flip pages.
        if (Input.touchCount <= 1)
        {
            if (Event.current.type == EventType.mouseDown)
            {
                touchfirst = Event.current.mousePosition;

                if(CheckClickSelf())
                {
                    b_IsNewPage = false;
                }
            }

            if (Event.current.type == EventType.mouseDrag && !b_IsNewPage)
            {
                touchsecond = Event.current.mousePosition;

                // touchfirst moves to the latest position after each drag event, so x is the
                // movement since the previous drag event rather than since the press. A flip needs
                // more than 100 pixels in one step: leftward goes to the next page and rightward
                // to the previous one.
                float x = touchsecond.x - touchfirst.x;


                if (x < -100)
                {
                    NextPage();
                    b_IsNewPage = true;
                }
                else if (x > 100)
                {
                    PreviousPage();
                    b_IsNewPage = true;
                }

                touchfirst = touchsecond;
            }

            if (Event.current.type == EventType.mouseUp)
            {
                b_IsNewPage = true;
            }
        }
    }

    private bool CheckClickSelf()
    {
        Vector3 pos = Input.mousePosition;

        // Treats transform.position as the centre of the rect and sizeDelta as its full size, in
        // the same units as Input.mousePosition.
        Vector2 size = transform.GetComponent<RectTransform>().sizeDelta;
        Vector3 selfPos = transform.position;


        if(pos.x < selfPos.x + size.x / 2 && pos.x > selfPos.x - size.x / 2 && pos.y < selfPos.y + size.y / 2 && pos.y > selfPos.y - size.y / 2)
        {
            return true;
        }
        return false;
    }

    private void NextPage()
    {
        m_n32CurIndex++;
        // Wraps forward: with 3 textures, index 2 goes to 0.
        if (m_n32CurIndex >= TextureList.Count)
        {
            m_n32CurIndex = 0;
        }

        m_pcRawImage.texture = TextureList[m_n32CurIndex];

        m_fTimer = 0;
    }

    private void PreviousPage()
    {
        m_n32CurIndex--;
        // Wraps backward: with 3 textures, index 0 goes to 2.
        if (m_n32CurIndex < 0)
        {
            m_n32CurIndex = TextureList.Count - 1;
        }

        m_pcRawImage.texture = TextureList[m_n32CurIndex];

        m_fTimer = 0;
    }
}
