// A plain stand-in of the Unity engine, not Unity: objects, components and values, with only the
// members that the game's scripts, the example and the tests call. Positions have no rotation or
// scale, every collider is a box of size 1, and sounds are lines in the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Gone(Object o) => o is null || o.destroyed;

        /// <summary>A destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>A copy of original and its children, with every component and its fields, put into the running scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Copy(original.name + "(Clone)");
            copy.transform.position = position;
            Engine.Wake();
            return copy;
        }

        /// <summary>The object and its children go at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject o)
            {
                o.dying = true;
                Engine.dying.Add(o);
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool dying;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (Engine.loading) Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Engine.loading) Engine.Wake();
        }

        public T GetComponent<T>()
        {
            if (destroyed) throw new MissingReferenceException(name + " has been destroyed");
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        internal GameObject Copy(string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
            if (!Engine.loading) Engine.objects.Add(copy);
            copy.components.AddRange(components.Select(c => c.CopyTo(copy)));
            foreach (var child in transform.children)
            {
                var c = child.gameObject.Copy(child.gameObject.name);
                c.transform.parent = copy.transform;
                c.transform.localPosition = child.localPosition;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public int childCount => children.Count;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Awake, Start, Update, FixedUpdate and OnTriggerEnter are found by name, whatever their access.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            if (r.Next()) Engine.routines.Add(r);
        }

        /// <summary>An exception from the script is written to the log and the frame goes on.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + key.Item1.Name + "." + message);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        /// <summary>The placeholder art: one character on the host's view.</summary>
        public char sprite = '?';
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>No sound device: each sound and each change of state is a line in the log.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        bool playing, paused;

        public bool isPlaying => playing && !paused;

        public void Play()
        {
            playing = true;
            paused = false;
            Sound("play", clip);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            Sound("pause", clip);
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            Sound("resume", clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale) => Sound("play", clip);

        /// <summary>A sound of its own at a place, which no object's end cuts off.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Sound("play", clip);

        static void Sound(string what, AudioClip clip) => Debug.Log("sound: " + what + " " + clip?.name);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 down => new Vector3(0, -1, 0);

        /// <summary>Length 1, or zero when it is (nearly) zero.</summary>
        public void Normalize()
        {
            float m = MathF.Sqrt(x * x + y * y + z * z);
            this = m > 1E-05f ? new Vector3(x / m, y / m, z / m) : zero;
        }

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
