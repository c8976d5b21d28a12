// Stand-in for the Unity engine (not the engine itself): the built-in components the scripts
// use. They keep their state; physics contacts and animation events come from the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>
    /// Keeps its parameters. The clips are missing art, so the events they would call are set per
    /// object by the host: when a bool parameter turns to a value (or, with no parameter, when the
    /// animator starts) the named method is sent to the receiver after the delay.
    /// </summary>
    public class Animator : Behaviour
    {
        class AnimationEvent { public string Parameter; public bool Value; public string Method; public float Delay; public GameObject Receiver; }

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<AnimationEvent> events = new List<AnimationEvent>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void AddEvent(string parameter, bool value, string method, float delay, GameObject receiver = null)
        {
            events.Add(new AnimationEvent { Parameter = parameter, Value = value, Method = method, Delay = delay, Receiver = receiver });
        }

        bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool v) && v;
        }

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            bools[name] = value;
            if (changed) Fire(name, value);
        }

        /// <summary>Triggers and states only choose clips, which are missing art.</summary>
        public void SetTrigger(string name)
        {
        }

        /// <summary>
        /// Empty: no state is entered, and no event added with AddEvent fires from it.
        /// </summary>
        public void Play(string stateName)
        {
        }

        void Start()
        {
            Fire(null, false);
        }

        void Fire(string parameter, bool value)
        {
            foreach (AnimationEvent e in events.Where(e => e.Parameter == parameter && (parameter == null || e.Value == value)))
            {
                GameObject receiver = e.Receiver ?? gameObject;
                Engine.AddTimer(this, e.Delay, () =>
                {
                    if (receiver && receiver.activeInHierarchy) receiver.SendMessage(e.Method);
                });
            }
        }

        internal override Component Copy()
        {
            Animator a = (Animator)base.Copy();
            a.bools = new Dictionary<string, bool>(bools);
            a.events = new List<AnimationEvent>(events);
            return a;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        bool paused;

        /// <summary>
        /// No clip is needed, and isPlaying stays true until Stop or Pause; the real source turns
        /// false when its clip ends.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
    }

    /// <summary>No physics engine: it keeps velocity, mass and isKinematic; AddForce changes the velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        /// <summary>A force over one physics step: the velocity grows by force / mass * step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Component Copy()
        {
            PolygonCollider2D c = (PolygonCollider2D)base.Copy();
            c.points = (Vector2[])points.Clone();
            return c;
        }
    }

    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? null : texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Immediate-mode labels: the labels drawn in the last frame are kept for the host to show.</summary>
    public static class GUI
    {
        public static List<string> Labels = new List<string>();
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
            // Position and GUI.color are ignored; only the text is kept.
            Labels.Add(text);
        }
    }

    public class WWW
    {
        /// <summary>Reads a local file; the stand-in has no network.</summary>
        public WWW(string url)
        {
            bytes = System.IO.File.Exists(url) ? System.IO.File.ReadAllBytes(url) : new byte[0];
        }

        /// <summary>
        /// Always true, because the file is read in the constructor; the real WWW downloads over
        /// several frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public byte[] bytes { get; private set; }

        /// <summary>Form encoding: a space becomes '+'.</summary>
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList()) call();
        }

        internal UnityEvent CopyEvent()
        {
            UnityEvent e = (UnityEvent)MemberwiseClone();
            e.calls = new List<UnityAction>(calls);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;

        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        internal override Component Copy()
        {
            Button b = (Button)base.Copy();
            b.onClick = (ButtonClickedEvent)onClick.CopyEvent();
            return b;
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; } = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
    }
}
