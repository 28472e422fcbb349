// Stand-in for Unity's object model (UnityEngine): Object with Unity's null for destroyed objects,
// GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform (every transform is
// one), and the attributes the scripts use. The scene and its player loop are in Scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class HideInInspector : Attribute { }

    /// <summary>Thrown when a destroyed object's member is read.</summary>
    public sealed class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        internal bool destroyed;
        /// <summary>
        /// The name stays readable after Destroy here, unlike Unity, where reading a destroyed
        /// object's name throws MissingReferenceException.
        /// </summary>
        public string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Deep copy of a GameObject's tree and components, placed in the scene as a root.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied: passing a component fails the cast and throws,
            // unlike Unity, which copies the component's whole object and returns the copied
            // component.
            GameObject copy = Scene.Clone((GameObject)(Object)original, null);
            copy.name = original.name + "(Clone)";
            Scene.AddToScene(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destruction takes effect at once, so the object compares equal to null straight after
        /// the call, unlike Unity, which defers it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Scene.Destroy(obj);

        /// <summary>There is one scene and it is never unloaded, so everything already survives.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (!asset) Scene.roots.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Scene.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Only Awake is sent here, unlike Unity, which also sends OnEnable to a new enabled
            // behaviour on an active object; this stub never sends OnEnable.
            if (activeInHierarchy) Scene.Awake(component);
            return component;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>() =>
            Scene.Tree(this).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Any string is compared as it is, unlike Unity, which reports an error for a tag not
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>An active object by name anywhere, or by a path such as "A/B" from the roots.</summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Scene.All().FirstOrDefault(g => g.name == name);
            string[] parts = name.Split('/', 2);
            return Scene.roots.Where(r => r.gameObject.name == parts[0]).Select(r => r.Find(parts[1]))
                .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        }

        /// <summary>Calls the method on every behaviour of this object; text is converted to the parameter's type.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                var method = Scene.Method(b.GetType(), methodName);
                if (method == null) continue;
                received = true;
                var parameters = method.GetParameters();
                object arg = parameters.Length == 0 || value == null || parameters[0].ParameterType.IsInstanceOfType(value) ? value
                    : Convert.ChangeType(value, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                Scene.Call(b, methodName, parameters.Length == 0 ? new object[0] : new[] { arg });
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        internal virtual Component CloneTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends neither OnEnable nor OnDisable, unlike Unity; it only decides whether
        /// Update, LateUpdate and Start are called.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Scene.StartRoutine(this, (IEnumerator)Scene.Call(this, methodName), methodName);
        public void StopCoroutine(string methodName) => Scene.StopRoutines(r => r.owner == this && r.methodName == methodName);
        public void Invoke(string methodName, float time) => Scene.Invoke(this, methodName, time);

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        const float Deg = MathF.PI / 180f;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        N.Quaternion localRot = N.Quaternion.Identity;
        Vector3 scale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A child by name or path ("a/b"), active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        List<Transform> siblings => parentTransform != null ? parentTransform.children : Scene.roots;
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetSiblingIndex(int index)
        {
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            N.Matrix4x4 world = localToWorld;
            bool was = gameObject.activeInHierarchy;
            siblings.Remove(this);
            parentTransform = parent;
            if (parent != null || !gameObject.asset) siblings.Add(this);
            if (worldPositionStays)
            {
                N.Matrix4x4.Invert(parent != null ? parent.localToWorld : N.Matrix4x4.Identity, out N.Matrix4x4 toParent);
                N.Matrix4x4.Decompose(world * toParent, out N.Vector3 s, out localRot, out N.Vector3 p);
                scale = s;
                localPos = p;
            }
            Scene.ActivationChanged(gameObject, was);
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => Euler(localRot); set => localRot = Rotation(value); }
        public Vector3 eulerAngles => Euler(rotation);

        internal N.Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : N.Quaternion.Inverse(parentTransform.rotation) * value;
        }

        internal N.Matrix4x4 localToWorld =>
            N.Matrix4x4.CreateScale(scale) * N.Matrix4x4.CreateFromQuaternion(localRot) * N.Matrix4x4.CreateTranslation(localPos)
            * (parentTransform != null ? parentTransform.localToWorld : N.Matrix4x4.Identity);

        public Vector3 position
        {
            get => localToWorld.Translation;
            set
            {
                N.Matrix4x4.Invert(parentTransform != null ? parentTransform.localToWorld : N.Matrix4x4.Identity, out N.Matrix4x4 toParent);
                localPos = N.Vector3.Transform(value, toParent);
            }
        }

        public void LookAt(Vector3 worldPosition) => rotation = LookRotation(worldPosition - position);
        public void Rotate(Vector3 eulers) => localRot = localRot * Rotation(eulers);

        /// <summary>Unity's order: z, then x, then y.</summary>
        internal static N.Quaternion Rotation(Vector3 e) => N.Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg);

        internal static N.Quaternion LookRotation(Vector3 direction)
        {
            Vector3 d = direction.normalized;
            return Rotation(new Vector3(-MathF.Asin(d.y) / Deg, MathF.Atan2(d.x, d.z) / Deg, 0));
        }

        internal static Vector3 Euler(N.Quaternion q)
        {
            N.Vector3 forward = N.Vector3.Transform(N.Vector3.UnitZ, q);
            N.Vector3 right = N.Vector3.Transform(N.Vector3.UnitX, q);
            N.Vector3 up = N.Vector3.Transform(N.Vector3.UnitY, q);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-forward.Y, -1f, 1f))), Degrees(MathF.Atan2(forward.X, forward.Z)), Degrees(MathF.Atan2(right.Y, up.Y)));
        }

        static float Degrees(float radians)
        {
            float d = MathF.Round(radians / Deg, 4) % 360f;
            return (d < 0 ? d + 360f : d) + 0f;
        }

        internal virtual void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            scale = source.scale;
        }
    }

    /// <summary>anchoredPosition is the local x and y; the anchors and offsets are kept as set.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            var s = (RectTransform)source;
            sizeDelta = s.sizeDelta;
            anchorMin = s.anchorMin;
            anchorMax = s.anchorMax;
            offsetMin = s.offsetMin;
            offsetMax = s.offsetMax;
        }
    }
}
