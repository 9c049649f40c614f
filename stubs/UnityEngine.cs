// Stand-in for the Unity engine, its UI and TextMeshPro: only what the game and its example call, in plain .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        internal Object Clone () => (Object) MemberwiseClone ();

        static GameObject Source (Object original) => original as GameObject ?? ((Component) original).gameObject;

        /// <summary>
        /// Uses the original's position but identity rotation, where Unity's one-argument
        /// Instantiate also copies the original's rotation.
        /// </summary>
        public static T Instantiate<T> (T original) where T : Object => Instantiate (original, Source (original).transform.position, Quaternion.identity);

        public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
            var copies = new Dictionary<Object, Object> ();
            GameObject clone = Source (original).Copy (copies);
            foreach (Component component in copies.Values.OfType<Component> ())
                for (Type type = component.GetType (); type != typeof (Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue (component) is Object value && copies.TryGetValue (value, out Object copy)) field.SetValue (component, copy);
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            // Always activates the clone, unlike Unity, where a clone keeps the original's active
            // state.
            clone.SetActive (true);
            return (T) copies[original];
        }

        /// <summary>
        /// With a zero delay the object goes at once, while Unity defers destruction until after
        /// the current Update loop; OnDestroy is never sent here.
        /// </summary>
        public static void Destroy (Object obj, float t = 0) {
            if (t > 0) PlayerLoop.later.Add ((Time.time + t, obj));
            else if (obj is GameObject gameObject) gameObject.Remove ();
            else if (obj is Component component) {
                component.gameObject.components.Remove (component);
                component.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad (Object target) => Source (target).kept = true;

        public static T FindObjectOfType<T> () where T : Object => GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().FirstOrDefault ();
    }

    public class GameObject : Object {
        internal static List<GameObject> all = new List<GameObject> ();
        internal List<Component> components = new List<Component> ();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject (string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add (transform);
            all.Add (this);
        }

        /// <summary>
        /// Matches the whole name only; Unity also accepts a slash-separated hierarchy path.
        /// </summary>
        public static GameObject Find (string name) => all.FirstOrDefault (g => g.name == name && g.activeInHierarchy);

        public void SetActive (bool value) {
            activeSelf = value;
            Wake ();
        }

        void Wake () {
            if (!activeInHierarchy) return;
            // Only Awake is sent on activation; Unity also sends OnEnable, and OnDisable on
            // deactivation, which this stub never calls.
            foreach (Component component in components.ToList ())
                if (!component.awoken) {
                    component.awoken = true;
                    PlayerLoop.Send (component, "Awake");
                }
            foreach (Transform child in transform) child.gameObject.Wake ();
        }

        public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));

        public Component AddComponent (Type type) {
            var component = (Component) Activator.CreateInstance (type);
            component.gameObject = this;
            components.Add (component);
            Wake ();
            return component;
        }

        public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

        public T[] GetComponentsInChildren<T> () => components.OfType<T> ().Concat (transform.children.Where (c => c.gameObject.activeSelf).SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();

        internal GameObject Copy (Dictionary<Object, Object> copies) {
            var clone = new GameObject (name);
            copies[this] = clone;
            copies[transform] = clone.transform;
            foreach (Component component in components.Skip (1)) {
                var copy = (Component) component.Clone ();
                copy.awoken = copy.started = false;
                clone.components.Add (copy);
                copies[component] = copy;
            }
            foreach (Transform child in transform) {
                Transform copy = child.gameObject.Copy (copies).transform;
                copy.SetParent (clone.transform);
                copy.localPosition = child.localPosition;
                copy.localRotation = child.localRotation;
            }
            clone.activeSelf = activeSelf;
            return clone;
        }

        internal void Remove () {
            foreach (Transform child in transform) child.gameObject.Remove ();
            transform.parent?.children.Remove (transform);
            destroyed = true;
            components.ForEach (c => c.destroyed = true);
            all.Remove (this);
        }
    }

    public class Component : Object {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T> () => gameObject.GetComponent<T> ();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine (IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step ()) PlayerLoop.coroutines.Add (coroutine);
            return coroutine;
        }

        public void StopCoroutine (Coroutine routine) => PlayerLoop.coroutines.Remove (routine);

        public void StopAllCoroutines () => PlayerLoop.coroutines.RemoveAll (c => c.owner == this);
    }

    public class Transform : Component, IEnumerable {
        internal List<Transform> children = new List<Transform> ();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation;

        public Vector3 position {
            // World position is the sum of local offsets; parent rotation and scale are ignored,
            // unlike Unity's Transform.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent (Transform parent) {
            Vector3 world = position;
            this.parent?.children.Remove (this);
            this.parent = parent;
            parent?.children.Add (this);
            position = world;
        }

        public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool realtime;

        internal bool Step () {
            if (!routine.MoveNext ()) return false;
            var instruction = routine.Current as WaitForSeconds;
            // Anything other than WaitForSeconds, including a nested Coroutine, waits just one
            // frame; Unity waits for a yielded Coroutine to finish.
            wait = instruction == null ? 0 : instruction.seconds;
            realtime = instruction is WaitForSecondsRealtime;
            return true;
        }
    }

    public class WaitForSeconds { internal float seconds; public WaitForSeconds (float seconds) => this.seconds = seconds; }

    public class WaitForSecondsRealtime : WaitForSeconds {
        public WaitForSecondsRealtime (float time) : base (time) { }
    }

    public static class PlayerLoop {
        internal static List<Coroutine> coroutines = new List<Coroutine> ();
        internal static List<(float time, Object target)> later = new List<(float, Object)> ();

        public static void Frame () {
            // Each frame is a fixed 0.02 seconds with one FixedUpdate while time runs, whereas
            // Unity uses real frame time and may run FixedUpdate zero or several times.
            Time.unscaledDeltaTime = 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var item in later.Where (item => item.time <= Time.time).ToList ()) {
                later.Remove (item);
                Object.Destroy (item.target);
            }
            foreach (Component component in Live ())
                if (!component.started && !component.destroyed) {
                    component.started = true;
                    Send (component, "Start");
                }
            if (Time.timeScale > 0) Each ("FixedUpdate");
            Each ("Update");
            Each ("LateUpdate");
            // Coroutines resume after LateUpdate here; in Unity they resume after Update, before
            // LateUpdate.
            foreach (Coroutine coroutine in coroutines.ToList ()) {
                if (!coroutines.Contains (coroutine)) continue;
                coroutine.wait -= coroutine.realtime ? Time.unscaledDeltaTime : Time.deltaTime;
                if (coroutine.owner.destroyed || coroutine.wait <= 0 && !coroutine.Step ()) coroutines.Remove (coroutine);
            }
        }

        static List<Component> Live () => GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).ToList ();

        static void Each (string message) {
            foreach (Component component in Live ())
                if (!component.destroyed && component.gameObject.activeInHierarchy) Send (component, message);
        }

        internal static void Send (Component component, string message) {
            // Exceptions from a message propagate and end the frame, whereas Unity logs them and
            // goes on with other components.
            component.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke (component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time { public static float deltaTime, unscaledDeltaTime, time, timeScale = 1, fixedDeltaTime = 0.02f; }

    public static class Debug {
        public static void Log (object message) => System.Console.WriteLine (message);
        public static void LogError (object message) => Log (message);
    }

    public static class Mathf {
        public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
        public static int Clamp (int value, int min, int max) => Math.Clamp (value, min, max);
        public static float Pow (float f, float p) => (float) Math.Pow (f, p);
    }

    public static class Random {
        static System.Random random = new System.Random ();
        public static int Range (int min, int max) => random.Next (min, max);
        public static float Range (float min, float max) => min + (float) random.NextDouble () * (max - min);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3 ();
        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion ();
        public static Quaternion Euler (Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color (0, 0, 0);
        public static Color white => new Color (1, 1, 1);
        public static Color red => new Color (1, 0, 0);
        public static Color blue => new Color (0, 0, 1);
        public static Color clear => new Color (0, 0, 0, 0);
    }

    public static class ColorUtility {
        public static bool TryParseHtmlString (string html, out Color color) {
            color = default;
            // Accepts only seven-character #RRGGBB strings without checking the first character;
            // Unity also takes #RGB, alpha forms and color names.
            if (html.Length != 7 || !uint.TryParse (html.Substring (1), NumberStyles.HexNumber, null, out uint v)) return false;
            color = new Color ((v >> 16) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public class Light : Behaviour { public float intensity; public Color color; }

    public class Camera : Behaviour { public float orthographicSize; }

    public class Animator : Behaviour {
        /// <summary>
        /// Does nothing here, unlike Unity, which sets the named trigger parameter.
        /// </summary>
        public void SetTrigger (string name) { }
    }

    public class ParticleSystem : Component {
        public MainModule main;
        public struct MainModule { public float duration; }
    }

    public class SphereCollider : Component { public float radius; }

    public class Renderer : Component { }

    public class Sprite : Object { }

    public class TextAsset : Object { public string text; }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute (string header) { }
    }

    public class HideInInspector : Attribute { }

    public static class Resources {
        /// <summary>
        /// Reads a JSON file beside the executable for any path and gives null unless T is
        /// TextAsset; a missing file throws, where Unity returns null.
        /// </summary>
        public static T Load<T> (string path) where T : Object => new TextAsset { text = File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".json")) } as T;

        public static Object[] FindObjectsOfTypeAll (Type type) {
            Component[] found = GameObject.all.SelectMany (g => g.components).Where (type.IsInstanceOfType).ToArray ();
            var array = Array.CreateInstance (type, found.Length);
            Array.Copy (found, array, found.Length);
            return (Object[]) array;
        }
    }

    public enum SystemLanguage { English, Korean, Unknown }

    public static class Application {
        public static string version => typeof (Application).Assembly.GetName ().Version.ToString (3);
        public static SystemLanguage systemLanguage => Enum.TryParse (CultureInfo.CurrentUICulture.EnglishName.Split (' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
        public static string persistentDataPath => Directory.CreateDirectory (Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Game", AppDomain.CurrentDomain.FriendlyName)).FullName;
    }

    public static class PlayerPrefs {
        static Dictionary<string, string> prefs;
        static string PrefsFile => Path.Combine (Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Prefs => prefs ??= File.Exists (PrefsFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (PrefsFile)) : new Dictionary<string, string> ();

        public static int GetInt (string key, int defaultValue = 0) => Prefs.TryGetValue (key, out string value) ? int.Parse (value) : defaultValue;
        public static string GetString (string key, string defaultValue = "") => Prefs.TryGetValue (key, out string value) ? value : defaultValue;
        public static void SetInt (string key, int value) => SetString (key, value.ToString ());

        public static void SetString (string key, string value) {
            Prefs[key] = value;
            File.WriteAllText (PrefsFile, JsonConvert.SerializeObject (prefs));
        }

        public static void DeleteAll () {
            Prefs.Clear ();
            File.WriteAllText (PrefsFile, "{}");
        }
    }

    public static class Social { public static LocalUser localUser = new LocalUser (); }

    public class LocalUser {
        public string id;

        public void Authenticate (Action<bool> callback) {
            // Always succeeds, taking the operating system user name as the id.
            id = Environment.UserName;
            callback (true);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static Action<string> sceneBuilder;

        public static void LoadScene (string sceneName) {
            // Tears down and rebuilds the scene at once, while Unity finishes loading in the next
            // frame.
            foreach (GameObject root in GameObject.all.Where (g => g.transform.parent == null && !g.kept).ToList ()) root.Remove ();
            sceneBuilder (sceneName);
        }
    }
}

namespace UnityEngine.Events {
    public class UnityEvent {
        List<Action> calls = new List<Action> ();
        public void AddListener (Action call) => calls.Add (call);
        public void Invoke () => calls.ForEach (call => call ());
    }

    public class UnityEvent<T0> {
        List<Action<T0>> calls = new List<Action<T0>> ();
        public void AddListener (Action<T0> call) => calls.Add (call);
        public void Invoke (T0 arg) => calls.ForEach (call => call (arg));
    }
}

namespace UnityEngine.UI {
    public class Button : Behaviour { public UnityEvent onClick = new UnityEvent (); public bool interactable = true; }

    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Behaviour { public string text; }

    public class InputField : Behaviour {
        string value = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string> ();

        public string text {
            get => value;
            set {
                this.value = value;
                onValueChanged.Invoke (value);
            }
        }
    }
}

namespace TMPro {
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : UnityEngine.Behaviour {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
        public TMP_FontAsset font;
        public float fontSize;
    }
}
