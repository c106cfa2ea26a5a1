// Stand-in of the Unity 5 engine: UnityEngine.Events (UnityAction/UnityEvent), UnityEngine.EventSystems
// (EventSystem, pointer data, raycasts that find nothing) and the UnityEngine.UI components (data, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only listeners added at run time are called in this stub. Unity's UnityEvent also calls the
    /// persistent listeners set in the Inspector.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() { m_Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void Invoke() { foreach (Delegate d in m_Calls.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in m_Calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        internal static EventSystem s_Current;
        static EventSystem s_Fallback;
        public static EventSystem current
        {
            // With no EventSystem enabled, this stub hands out one fallback instance that it makes
            // on first use. Unity's EventSystem.current gives null in that case.
            get { return s_Current != null ? s_Current : (s_Fallback ?? (s_Fallback = new EventSystem())); }
            set { s_Current = value; }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>
        /// This stub always answers false. Unity raycasts the pointer against the UI in the scene.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
        internal override void EngineOnEnable() { s_Current = this; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public Vector2 screenPosition;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// This stub adds nothing, so no graphic is ever hit. Unity's GraphicRaycaster appends the
        /// graphics under the pointer to the list.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool supportRichText = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string m_Text = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value, m_Min, m_Max = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value, false); } }
        public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value, false); } }
        public float value { get { return m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return m_Max == m_Min ? 0 : (m_Value - m_Min) / (m_Max - m_Min); }
            set { this.value = m_Min + (m_Max - m_Min) * value; }
        }
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        Text m_CaptionText;
        int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText
        {
            // When no caption is assigned, this stub falls back to the first child Text. Unity's
            // Dropdown returns only the assigned caption.
            get { return m_CaptionText != null ? m_CaptionText : GetComponentInChildren<Text>(true); }
            set { m_CaptionText = value; }
        }
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                // This stub stores the value without clamping it. Unity clamps it to the range of
                // option indices.
                m_Value = value;
                if (captionText != null && value >= 0 && value < options.Count) captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;
        public int constraintCount = 2;
    }
}
