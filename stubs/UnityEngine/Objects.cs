// Stand-in for the Unity engine (not Unity's code): the object model, and the speaker, screen and UI
// parts that print a line instead of playing or drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal GameObject Owner => this as GameObject ?? (this as Component)?.gameObject;
        internal Object Copy() => (Object)this.MemberwiseClone();

        /// <summary>Deferred to the end of the frame, or later by delay seconds.</summary>
        public static void Destroy(Object obj, float delay = 0) => Engine.doomed.Add((obj, Time.time + delay));

        public static void DontDestroyOnLoad(Object target) => target.Owner.kept = true;

        /// <summary>A live copy that awakes at once; a parent keeps the original's local placement.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            Object source = original;
            var copy = source.Owner.Clone(source.Owner.name + "(Clone)", parent);
            foreach (var c in copy.GetComponentsInChildren())
            {
                Engine.Send(c, "Awake");
            }
            return (T)(source is GameObject ? copy : (Object)copy.components[source.Owner.components.IndexOf((Component)source)]);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live = true, kept;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            this.AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)this.components[0];

        /// <summary>Awake runs at once on a live object, after the builder during a scene load.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            this.components.Add(component);
            if (this.live && Engine.building)
            {
                Engine.toAwake.Add(component);
            }
            else if (this.live)
            {
                Engine.Send(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => this.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that no object has gives null in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag);

        internal IEnumerable<Component> GetComponentsInChildren() =>
            this.components.ToList().Concat(this.transform.children.ToList().SelectMany(t => t.gameObject.GetComponentsInChildren()));

        internal GameObject Clone(string name, Transform parent)
        {
            var copy = new GameObject(name) { layer = this.layer, tag = this.tag };
            copy.transform.Attach(parent);
            copy.transform.localPosition = this.transform.localPosition;
            copy.transform.localRotation = this.transform.localRotation;
            copy.transform.localScale = this.transform.localScale;
            foreach (var c in this.components.Skip(1))
            {
                // Fields are copied as they stand, so a field that points at part of the original
                // still points there afterwards; Unity redirects such references to the matching
                // part of the copy.
                var k = (Component)c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            foreach (var child in this.transform.children)
            {
                child.gameObject.Clone(child.name, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;
        public override string name { get => this.gameObject.name; set => this.gameObject.name = value; }

        public T GetComponent<T>() where T : Component => this.gameObject.GetComponent<T>();

        /// <summary>This object first, then its children, depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component =>
            this.gameObject.GetComponentsInChildren().OfType<T>().FirstOrDefault();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>Scale is left out of the placement of children.</summary>
        public Vector3 position
        {
            get => this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.parentTransform.rotation * this.localPosition;
            set => this.localPosition = this.parentTransform == null ? value : this.parentTransform.rotation.Inverse() * (value - this.parentTransform.position);
        }

        public Quaternion rotation
        {
            get => this.parentTransform == null ? this.localRotation : this.parentTransform.rotation * this.localRotation;
            set => this.localRotation = this.parentTransform == null ? value : this.parentTransform.rotation.Inverse() * value;
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => this.parentTransform;
            set
            {
                var (p, r) = (this.position, this.rotation);
                this.Attach(value);
                (this.position, this.rotation) = (p, r);
            }
        }

        internal void Attach(Transform parent)
        {
            this.parentTransform?.children.Remove(this);
            this.parentTransform = parent;
            parent?.children.Add(this);
        }

        /// <summary>Degrees about the local axes.</summary>
        public void Rotate(float x, float y, float z) => this.localRotation = this.localRotation * Quaternion.Euler(x, y, z);

        public IEnumerator GetEnumerator() => this.children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => this.InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { behaviour = this, method = methodName, due = Time.time + time, rate = repeatRate });
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake is sent to the new instance here, while Unity calls Awake on a ScriptableObject
        /// made by CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here, while Unity's attribute keeps them as its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>The screen is 800 x 600 pixels, origin bottom left; the vertical field of view is 60 degrees.</summary>
    public class Camera : Component
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float focal = 300 / MathF.Tan(MathF.PI / 6);
            return new Ray(this.transform.position, this.transform.rotation * new Vector3((pos.x - 400) / focal, (pos.y - 300) / focal, 1));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Keeps nothing in this stub; Unity stores the points for drawing the line.
        /// </summary>
        public void SetPositions(Vector3[] positions)
        {
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        public void Play() => Console.WriteLine("sound: " + this.clip.name);
        /// <summary>
        /// The delay is ignored and the sound plays at once, while Unity waits that many seconds
        /// first.
        /// </summary>
        public void PlayDelayed(float delay) => this.Play();
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("particles: " + this.name);
    }

    public class Animator : Component
    {
        public void Play(string stateName) => Console.WriteLine("animation: " + stateName);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
