// Stand-in of the Unity 5 engine: Transform / RectTransform (the object tree and plain
// local/world transforms) and the member-wise copy that Instantiate uses (Unity's serialization).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity serialization rules use [Serializable]/[NonSerialized]

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero, m_LocalScale = Vector3.one;
        Quaternion m_LocalRotation = Quaternion.identity;

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (Transform c in m_Children.ToArray())
                foreach (GameObject g in c.Subtree()) yield return g;
        }

        internal void CopyLocal(Transform s)
        {
            m_LocalPosition = s.m_LocalPosition; m_LocalRotation = s.m_LocalRotation; m_LocalScale = s.m_LocalScale;
            RectTransform a = this as RectTransform, b = s as RectTransform;
            if (a != null && b != null)
            {
                a.sizeDelta = b.sizeDelta; a.anchoredPosition = b.anchoredPosition; a.anchorMin = b.anchorMin; a.anchorMax = b.anchorMax; a.pivot = b.pivot;
            }
        }

        internal void Attach(Transform parent)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                foreach (GameObject g in Subtree()) g.m_InScene = parent.gameObject.m_InScene;
            }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent != null && (parent == this || parent.IsChildOf(this))) { Debug.LogError("Can't set a transform as a child of itself"); return; }
            Vector3 wp = position, ls = lossyScale;
            Quaternion wr = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
            }
            Engine.Sync(gameObject);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Max(0, Math.Min(i, m_Parent.m_Children.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null); }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// lossyScale here multiplies the parent's and the local scale component by component and
        /// ignores rotation, whereas Unity derives it from the world matrix, so a rotated child
        /// under a non-uniformly scaled parent reports a different value in Unity.
        /// </summary>
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>
        /// A world point here is the world rotation applied to the point scaled by lossyScale, plus
        /// position, so there is never shear; Unity applies the full local-to-world matrix, which
        /// shears a rotated child under non-uniform parent scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(lossyScale, p) + position; }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// rect is built only from pivot and sizeDelta (pivot 0.5,0.5 with sizeDelta 100,100 gives
        /// x -50, y -50, width 100, height 100); Unity also adds the parent rect's size times
        /// anchorMax minus anchorMin, so stretched anchors give a larger rect there.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    // Member-wise copy of components as Unity serializes them: engine components copy all their
    // state, scripts copy public and [SerializeField] fields; references into the copied tree are remapped.
    internal static class Serializer
    {
        static readonly Type[] s_Stop = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };
        static readonly object Skip = new object();

        internal static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngine(src.GetType());
            for (Type t = src.GetType(); t != null && Array.IndexOf(s_Stop, t) < 0; t = t.BaseType)
                CopyDeclared(t, src, dst, map, engine || IsEngine(t), 0);
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static void CopyDeclared(Type t, object src, object dst, Dictionary<Object, Object> map, bool all, int depth)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                object v = Clone(f.GetValue(src), f.FieldType, map, all, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Clone(object v, Type ft, Dictionary<Object, Object> map, bool all, int depth)
        {
            if (v == null) return typeof(Object).IsAssignableFrom(ft) || !ft.IsValueType ? null : Skip;
            if (depth > 7) return Skip;
            Type vt = v.GetType();
            if (v is Object)
            {
                Object o;
                return map.TryGetValue((Object)v, out o) ? o : v;
            }
            if (vt.IsPrimitive || vt.IsEnum || v is string || v is decimal) return v;
            if (vt.IsValueType) return v;
            // A UnityEvent field gets a fresh empty event, so persistent listeners set on the
            // source do not reach the copy, while Unity's Instantiate serializes and copies them.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(vt, true);
            if (v is Delegate) return Skip;
            if (vt.IsArray && vt.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array r = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Clone(a.GetValue(i), vt.GetElementType(), map, all, depth + 1);
                    if (e == Skip) return Skip;
                    r.SetValue(e, i);
                }
                return r;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v, r = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object x in l)
                {
                    object e = Clone(x, et, map, all, depth + 1);
                    if (e == Skip) return Skip;
                    r.Add(e);
                }
                return r;
            }
            if ((vt.Attributes & TypeAttributes.Serializable) != 0 && !typeof(IEnumerable).IsAssignableFrom(vt) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                object r = Activator.CreateInstance(vt);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType) CopyDeclared(t, v, r, map, false, depth + 1);
                return r;
            }
            return all && IsEngine(vt) ? v : Skip;
        }
    }
}
