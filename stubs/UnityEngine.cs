// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that the game's
// scripts and the console host call, with a plain frame loop in Engine. Nothing is rendered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public virtual string name { get; set; }
        internal virtual bool Gone => false;

        static bool Dead (Object o) => ReferenceEquals(o, null) || o.Gone;
        public static bool operator == (Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator != (Object a, Object b) => !(a == b);
        public override bool Equals (object o) => this == o as Object;
        public override int GetHashCode () => base.GetHashCode();

        public static T FindObjectOfType<T> () {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();
        }

        // Copies a prefab's hierarchy into the scene; references inside it point at the copies.
        public static Object Instantiate (Object original) {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy((GameObject)original, map);
            copy.name = original.name + "(Clone)";
            foreach (object o in map.Values) {
                for (System.Type t = o.GetType(); t != null; t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object v = f.GetValue(o);
                        if (v is IList l) {
                            l = v is System.Array a ? (IList)a.Clone() : (IList)System.Activator.CreateInstance(v.GetType(), v);
                            for (int i = 0; i < l.Count; i++) {
                                if (l[i] != null && map.TryGetValue(l[i], out object n)) l[i] = n;
                            }
                            f.SetValue(o, l);
                        }
                        else if (v != null && map.TryGetValue(v, out object n)) {
                            f.SetValue(o, n);
                        }
                    }
                }
            }
            foreach (MonoBehaviour mb in map.Values.OfType<MonoBehaviour>().ToArray()) {
                // Awake goes to every copied behaviour, active or not, whereas Unity sends it only
                // to behaviours on active objects.
                Engine.Send(mb, "Awake");
            }
            return copy;
        }

        static GameObject Copy (GameObject src, Dictionary<object, object> map) {
            var go = (GameObject)src.MemberwiseClone();
            map[src] = go;
            go.comps = src.comps.Select(c => { var n = (Component)c.MemberwiseClone(); map[c] = n; return n; }).ToList();
            Engine.Objects.Add(go);
            foreach (Transform child in src.transform.children) {
                Copy(child.gameObject, map);
            }
            return go;
        }

        // Destroys a GameObject with its children at once.
        public static void Destroy (Object obj) {
            // Unity delays destruction to the end of the frame and also accepts components. This
            // stub removes the object and its children at once and takes only GameObjects.
            var go = (GameObject)obj;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
                t.gameObject.destroyed = true;
                Engine.Objects.Remove(t.gameObject);
            }
            go.transform.parent = null;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> comps = new List<Component>();
        internal bool destroyed;
        bool active = true;
        internal override bool Gone => destroyed;

        public GameObject (string name = "New Game Object", params System.Type[] components) {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            comps.Add(transform);
            foreach (System.Type t in components.Where(t => t != typeof(RectTransform))) {
                AddComponent(t);
            }
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here, whereas Unity would also call OnEnable or OnDisable.
        /// </summary>
        public void SetActive (bool value) { active = value; }

        public Component AddComponent (System.Type t) {
            var c = (Component)System.Activator.CreateInstance(t);
            c.gameObject = this;
            comps.Add(c);
            return c;
        }
        public T GetComponent<T> () => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T> () => comps.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
            if (!includeInactive && !active) {
                return new T[0];
            }
            return comps.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public static GameObject Find (string name) {
            // Unlike in Unity, a name containing slashes is not read as a hierarchy path.
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        internal override bool Gone => gameObject.Gone;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T> () => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T> (bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag (string tag) => gameObject.tag == tag;
    }

    public class Transform : Component {
        public Vector3 position;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform {
        public Vector3 anchoredPosition;
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        // Runs the routine to its first yield now, then a step a frame.
        public void StartCoroutine (IEnumerator routine) {
            // Every yield waits exactly one frame here, whatever value is yielded, unlike Unity,
            // where yielded instructions such as WaitForSeconds set the wait. This method also
            // returns nothing instead of a Coroutine.
            if (routine.MoveNext()) {
                Engine.Routines.Add((this, routine));
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public void PlayOneShot (AudioClip clip) {
            Debug.Log("Sound: " + clip.name);
        }
    }

    public class Material : Object {
        public Color color;
        public Material (Color color) { this.color = color; }
        public Material (Material source) : this(source.color) { name = source.name; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance (Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return System.MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
        public override string ToString () => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Color {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static implicit operator Color32 (Color c) {
            return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
        }
        static byte Byte (float f) => (byte)System.MathF.Round(System.Math.Clamp(f, 0, 1) * 255);
        public override string ToString () => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color (Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values live only in memory, and Engine.Clear empties them, whereas Unity keeps them
        /// across runs.
        /// </summary>
        public static readonly SortedDictionary<string, object> All = new SortedDictionary<string, object>();
        public static int GetInt (string key, int defaultValue = 0) => All.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static string GetString (string key, string defaultValue = "") => All.TryGetValue(key, out object v) ? (string)v : defaultValue;
        public static void SetInt (string key, int value) { All[key] = value; }
        public static void SetString (string key, string value) { All[key] = value; }
    }

    public static class Random {
        static System.Random rng = new System.Random();
        public static int Range (int min, int max) => rng.Next(min, max);
        public static float Range (float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Screen {
        public static int width = 1280, height = 720;
    }

    public static class Time {
        /// <summary>
        /// This is a fixed step, whereas Unity measures the last frame.
        /// </summary>
        public static float deltaTime = 1 / 60f;
    }

    public static class Input {
        public static Vector3 mousePosition;
        static bool down, up, nextDown, nextUp;
        /// <summary>
        /// The button number is ignored, so every button reads the same state.
        /// </summary>
        public static bool GetMouseButtonDown (int button) => down;
        public static bool GetMouseButtonUp (int button) => up;

        // The host's mouse: the button goes down (or up) at that point next frame.
        public static void Mouse (float x, float y, bool press) {
            mousePosition = new Vector3(x, y, 0);
            nextDown |= press;
            nextUp |= !press;
        }
        internal static void NextFrame () {
            down = nextDown;
            up = nextUp;
            nextDown = nextUp = false;
        }
    }

    public static class Resources {
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// The type is ignored, and a missing path throws, whereas Unity returns null.
        /// </summary>
        public static Object Load (string path, System.Type type) => Prefabs[path];

        // Takes a built hierarchy out of the scene and keeps it as a prefab.
        public static void Add (GameObject prefab) {
            Prefabs[prefab.name] = prefab;
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) {
                Engine.Objects.Remove(t.gameObject);
            }
        }
    }

    public static class Debug {
        public static void Log (object message) { System.Console.WriteLine(message); }
    }

    public class HideInInspector : System.Attribute { }

    public class TooltipAttribute : System.Attribute {
        public TooltipAttribute (string tooltip) { }
    }

    // The frame loop: Awake at load, Start before a behaviour's first Update, then coroutines.
    public static class Engine {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> Routines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Clear () {
            Objects.Clear();
            Routines.Clear();
            Resources.Prefabs.Clear();
            PlayerPrefs.All.Clear();
        }

        public static void Load () {
            foreach (MonoBehaviour mb in Objects.ToArray().SelectMany(g => g.comps.OfType<MonoBehaviour>())) {
                Send(mb, "Awake");
            }
        }

        public static void Frames (int count) {
            for (int i = 0; i < count; i++) {
                Input.NextFrame();
                MonoBehaviour[] live = Live();
                foreach (MonoBehaviour mb in live.Where(m => !m.started)) {
                    mb.started = true;
                    Send(mb, "Start");
                }
                foreach (MonoBehaviour mb in Live()) {
                    Send(mb, "Update");
                }
                foreach (var r in Routines.ToArray()) {
                    if (r.owner == null || !r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext()) {
                        Routines.Remove(r);
                    }
                }
            }
        }

        static MonoBehaviour[] Live () {
            return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(m => m.enabled).ToArray();
        }

        // The physics: other's collider enters the trigger of an active object.
        public static void TriggerEnter (GameObject trigger, GameObject other) {
            if (trigger.activeInHierarchy) {
                foreach (MonoBehaviour mb in trigger.comps.OfType<MonoBehaviour>().ToArray()) {
                    // Only the trigger's behaviours are told, and other may pass a null Collider.
                    // Unity also notifies the other object and needs colliders on both.
                    Send(mb, "OnTriggerEnter", other.GetComponent<Collider>());
                }
            }
        }

        internal static void Send (MonoBehaviour mb, string message, params object[] args) {
            if (mb != null) {
                mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, args);
            }
        }
    }
}

namespace UnityEngine.UI {

    public class Image : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour {
        public string text;
    }
}
