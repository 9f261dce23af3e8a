// Stand-in for the Unity engine, not Unity: what the game's scripts call, and Engine, the frame loop
// that a host runs in place of the player. Positions are world positions; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool _Destroyed;

        public static implicit operator bool(Object o) => o != null && !o._Destroyed;

        /// <summary>
        /// Copies the original's GameObject with its children and components, pointing at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            var root = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            void Copy(GameObject go) {
                copies[go] = (Object)go.MemberwiseClone();
                go._Components.ForEach(c => copies[c] = (Object)c.MemberwiseClone());
                go.transform._Children.ForEach(child => Copy(child.gameObject));
            }
            Copy(root);
            object Map(object value) => value is Object o && copies.ContainsKey(o) ? copies[o] : value;
            foreach (var copy in copies.Values) {
                for (var type = copy.GetType(); type != typeof(object); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
                            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var value = field.GetValue(copy);
                        if (value is IList list && !(value is Array)) {
                            var listCopy = (IList)Activator.CreateInstance(list.GetType());
                            foreach (var item in list) {
                                listCopy.Add(Map(item));
                            }
                            value = listCopy;
                        }
                        field.SetValue(copy, Map(value));
                    }
                }
            }
            ((GameObject)copies[root]).transform.parent = null;
            Engine.Objects.AddRange(copies.Values.OfType<GameObject>());
            return (T)copies[original];
        }

        /// <summary>
        /// Destroys the object with its children and components at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.Doomed.Add(obj);
    }

    public class GameObject : Object {
        public string name;
        public string tag = "Untagged";
        internal List<Component> _Components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// No Awake or OnEnable runs here, whereas Unity calls Awake on a new component at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            _Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _Components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children too and returns the first match, own components first; Unity
        /// by default skips inactive GameObjects here.
        /// </summary>
        public T GetComponentInChildren<T>() => _Components.OfType<T>()
            .Concat(transform._Children.Select(child => child.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Start, Update, LateUpdate, OnTriggerEnter and OnDestroy are called by name, whatever their access.
    /// </summary>
    public class MonoBehaviour : Component { }

    public class Transform : Component {
        /// <summary>
        /// A plain field: moving a parent does not move its children here, unlike Unity, where a
        /// child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion localRotation = new Quaternion { w = 1 };
        internal List<Transform> _Children = new List<Transform>();

        public Transform parent { get; internal set; }
        public int childCount => _Children.Count;

        public Transform GetChild(int index) => _Children[index];

        public void SetParent(Transform parent) {
            this.parent?._Children.Remove(this);
            this.parent = parent;
            parent?._Children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        public float x, y, z, w;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
    }

    public static class Mathf {
        /// <summary>
        /// Math.Clamp throws when min exceeds max, whereas Unity's Mathf.Clamp returns a value
        /// without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Return, UpArrow, DownArrow }

    public static class Input {
        internal static KeyCode[] _Keys = { };

        public static bool GetKeyDown(KeyCode key) => _Keys.Contains(key);
    }

    /// <summary>
    /// Holds float and bool parameters and the state played last; each state's clip lasts one second.
    /// </summary>
    public class Animator : MonoBehaviour {
        readonly Dictionary<string, object> _Parameters = new Dictionary<string, object>();
        AnimatorStateInfo _State;

        public void SetFloat(string name, float value) => _Parameters[name] = value;
        public float GetFloat(string name) => (float)_Parameters.GetValueOrDefault(name, 0f);
        public void SetBool(string name, bool value) => _Parameters[name] = value;
        public bool GetBool(string name) => (bool)_Parameters.GetValueOrDefault(name, false);
        public void Play(string stateName) => _State = new AnimatorStateInfo { _Name = stateName, length = 1 };
        /// <summary>
        /// The layer index is ignored, so every layer reports the one state played last.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _State;
    }

    public struct AnimatorStateInfo {
        internal string _Name;
        public float length { get; internal set; }

        public bool IsName(string name) => name == _Name;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Contains(Vector3 point) {
            var d = point - transform.position;
            // An axis-aligned test on the centre that ignores rotation and scale, unlike a Unity
            // BoxCollider.
            return Math.Abs(d.x) < size.x / 2 && Math.Abs(d.y) < size.y / 2 && Math.Abs(d.z) < size.z / 2;
        }
    }

    public class CharacterController : Collider {
        /// <summary>
        /// Moves the object and sends OnTriggerEnter to each active trigger volume that it enters.
        /// </summary>
        public void Move(Vector3 motion) {
            // Only adds the motion, with none of the collision, sliding or grounding of Unity's
            // CharacterController. Any active BoxCollider counts as a trigger, whereas Unity needs
            // isTrigger set, and only the object's position is tested, not a capsule.
            var from = transform.position;
            transform.position += motion;
            foreach (var box in Engine.Active<BoxCollider>().Where(box => !box.Contains(from) && box.Contains(transform.position))) {
                Engine.Send(box.gameObject, "OnTriggerEnter", this);
            }
        }
    }

    public class HeaderAttribute(string header) : Attribute { }

    public class RangeAttribute(float min, float max) : Attribute { }

    public static class Engine {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Doomed = new List<GameObject>();
        static readonly HashSet<Component> _Started = new HashSet<Component>();

        /// <summary>
        /// Runs a frame: a scene load asked for takes effect, then Start, Update and LateUpdate run.
        /// </summary>
        public static void Frame(float deltaTime, params KeyCode[] keys) {
            var load = SceneManagement.SceneManager._Pending;
            if (load != null) {
                Clear();
                SceneManagement.SceneManager.LoadedScene = load;
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input._Keys = keys;
            Active<MonoBehaviour>().Where(_Started.Add).ToList().ForEach(behaviour => Call(behaviour, "Start"));
            Active<MonoBehaviour>().ForEach(behaviour => Call(behaviour, "Update"));
            Active<MonoBehaviour>().ForEach(behaviour => Call(behaviour, "LateUpdate"));
            Doomed.ForEach(End);
            Doomed.Clear();
        }

        /// <summary>
        /// Ends the scene: every object is destroyed now, and no scene is loaded or pending.
        /// </summary>
        public static void Clear() {
            Objects.ToList().ForEach(End);
            _Started.Clear();
            SceneManagement.SceneManager._Pending = SceneManagement.SceneManager.LoadedScene = null;
        }

        internal static List<T> Active<T>() => Objects.Where(go => go.activeInHierarchy).SelectMany(go => go._Components).OfType<T>().ToList();

        internal static void Send(GameObject go, string method, params object[] args) =>
            go._Components.ToList().ForEach(component => Call(component, method, args));

        static void Call(Component component, string method, params object[] args) {
            if (component is MonoBehaviour && !component._Destroyed) {
                component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        static void End(GameObject go) {
            if (go._Destroyed) {
                return;
            }
            go.transform._Children.ToList().ForEach(child => End(child.gameObject));
            // Every component gets OnDestroy here, whereas Unity sends it only to objects that
            // have been active.
            Send(go, "OnDestroy");
            go._Components.ForEach(component => component._Destroyed = true);
            go._Destroyed = true;
            Objects.Remove(go);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        internal static string _Pending;

        /// <summary>
        /// The scene loaded last; set when the load takes effect, at the start of the next frame.
        /// </summary>
        public static string LoadedScene { get; internal set; }

        public static void LoadScene(string sceneName) => _Pending = sceneName;
    }
}

namespace UnityEngine.UI {
    public class Slider : MonoBehaviour {
        float _Value;

        public event Action<float> onValueChanged;

        public float value {
            get { return _Value; }
            set {
                // Has no range: Unity's Slider clamps its value to minValue..maxValue, 0 to 1 by
                // default, while this keeps any number, such as the 45 the tests set.
                if (value != _Value) {
                    _Value = value;
                    onValueChanged?.Invoke(value);
                }
            }
        }
    }
}
