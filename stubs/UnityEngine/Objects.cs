// Stand-in for the Unity engine (not the engine itself): objects, components, the transform
// hierarchy, Instantiate and Destroy, as the scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool deadA = Dead(a), deadB = Dead(b);
            return deadA || deadB ? deadA && deadB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        internal static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject go = original as GameObject ?? ((Component)(Object)original).gameObject;
            // The copy keeps the source's name in this stub, while Unity names an instantiated
            // object after the original with "(Clone)" appended.
            GameObject copy = Copies.Copy(go);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>Takes effect at the end of the frame, or after the delay.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Dead(obj)) return;
            if (obj is GameObject go) Engine.Destroy(go, t);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled) Engine.Disable(b);
                // Here a component is destroyed at once and the delay t is ignored, while Unity
                // removes a component only at the end of the frame, or after the delay.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        /// <summary>The components of that type on active objects of the scene and kept objects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal bool keep;
        internal bool dying;
        internal int index;
        Transform own;

        public string tag = "Untagged";

        /// <summary>A RectTransform among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            own = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            own.gameObject = this;
            components.Add(own);
            Engine.Register(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform
        {
            get { return own; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (own.parent == null || own.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Copies.Activation(this, was);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.own.children.ToList()) Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) Engine.Enable(b);
            return c;
        }

        internal IEnumerable<Behaviour> Behaviours()
        {
            return components.OfType<Behaviour>();
        }

        /// <summary>The first active object of that name in the scene or among kept objects.</summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.destroyed);
        }

        /// <summary>Calls the method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool any = false;
            foreach (Behaviour b in Behaviours().ToList()) any |= Engine.Call(b, methodName, value);
            // A missing receiver is only logged here, while Unity's default RequireReceiver option
            // reports it as an error.
            if (!any) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>A copy for Instantiate that shares no mutable state with this one.</summary>
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        internal bool started;
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return on && !destroyed && gameObject.activeInHierarchy; }
        }

        internal override Component Copy()
        {
            Behaviour b = (Behaviour)base.Copy();
            b.awoken = b.started = false;
            return b;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the method by name after the delay, unless this script is destroyed first.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.AddTimer(this, time, () => Engine.Call(this, methodName));
        }

        /// <summary>Runs to the first yield at once, then resumes on later frames.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            Engine.AddCoroutine(this, (System.Collections.IEnumerator)m.Invoke(this, null));
            return new Coroutine();
        }

        /// <summary>A new instance with the field initializers, then the inspector's fields copied.</summary>
        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)Activator.CreateInstance(GetType());
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        object v = f.GetValue(this);
                        if (v is System.Collections.IList list && f.FieldType.IsGenericType)
                            v = Activator.CreateInstance(f.FieldType, list);
                        f.SetValue(copy, v);
                    }
            return copy;
        }
    }

    public class Coroutine
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return up; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal Transform root
        {
            get { return up == null ? this : up.root; }
        }

        internal Vector3 lossyScale
        {
            get { return up == null ? localScale : Vector3.Scale(up.lossyScale, localScale); }
        }

        /// <summary>World position; parents place, and scale, their children (rotation is kept apart).</summary>
        public Vector3 position
        {
            // Unity's world position also rotates the local offset by the parent's rotation. This
            // stub only scales the offset by the parent's lossy scale, and the setter below
            // inverts that same rule.
            get { return up == null ? localPosition : up.position + Vector3.Scale(up.lossyScale, localPosition); }
            set
            {
                if (up == null) localPosition = value;
                else
                {
                    Vector3 s = up.lossyScale, d = value - up.position;
                    localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
                }
            }
        }

        public Quaternion rotation
        {
            get { return up == null ? localRotation : up.rotation * localRotation; }
            set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>With worldPositionStays the world position and scale are kept, else the local values.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Vector3 scale = lossyScale;
            Quaternion turn = rotation;
            if (up != null) up.children.Remove(this);
            up = newParent;
            if (up != null) up.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = turn;
                Vector3 s = up == null ? Vector3.one : up.lossyScale;
                localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
            }
            Copies.Activation(gameObject, was);
        }

        internal override Component Copy()
        {
            throw new InvalidOperationException("transforms are copied with their object");
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // Here anchoredPosition is just the local position, while Unity measures it from the
            // anchor reference point instead of the parent's origin.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The rect is always centred on the object's origin, as with Unity's default pivot of
            // (0.5, 0.5). This stub has no pivot, while Unity's rect moves with the pivot.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }

    /// <summary>Instantiate's copies and the activation messages of a changed hierarchy.</summary>
    static class Copies
    {
        internal static GameObject Copy(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            foreach (MonoBehaviour mb in map.Values.OfType<MonoBehaviour>())
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(mb) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(mb, mapped);
            if (root.activeInHierarchy)
                foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>()) Engine.Enable(b);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)t).sizeDelta = rect.sizeDelta;
            if (parent != null) t.SetParent(parent, false);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, t, map);
            return copy;
        }

        /// <summary>OnEnable or OnDisable for every script whose active state in the hierarchy changed.</summary>
        internal static void Activation(GameObject go, bool was)
        {
            if (was != go.activeInHierarchy && !go.isAsset) Walk(go, go, was);
        }

        static void Walk(GameObject go, GameObject changed, bool was)
        {
            if (go != changed && !go.active) return;
            foreach (Behaviour b in go.Behaviours().ToList())
            {
                if (!b.enabled) continue;
                if (was) Engine.Disable(b);
                else Engine.Enable(b);
            }
            foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject, changed, was);
        }
    }
}
