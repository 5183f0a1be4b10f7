// Plain stand-in of the Unity engine for running these scripts without Unity: objects, frame loop, coroutines,
// input, resources, scenes and player prefs behave as the scripts expect; it renders and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Not Unity API: the hooks the example host and the tests drive the engine with.</summary>
    public static class Host
    {
        public static List<Exception> listError = new List<Exception>();
        public static event Action<string> sceneLoaded;
        public static string strScene;
        internal static List<GameObject> listObj = new List<GameObject>();
        internal static List<Coroutine> listRoutine = new List<Coroutine>();
        internal static int nFrame;
        internal static bool bTap, bTapNext;
        internal static HashSet<KeyCode> setKey = new HashSet<KeyCode>(), setKeyNext = new HashSet<KeyCode>();
        static Dictionary<(Type, string), MethodInfo> dictMethod = new Dictionary<(Type, string), MethodInfo>();

        public static void Tap() => bTapNext = true;

        public static void Key(KeyCode eKey) => setKeyNext.Add(eKey);

        public static void Frame(float fDelta)
        {
            nFrame++;
            Time.deltaTime = fDelta;
            Time.time += Time.deltaTime;
            bTap = bTapNext;
            bTapNext = false;
            (setKey, setKeyNext) = (setKeyNext, setKey);
            var listMb = listObj.ToArray().SelectMany(go => go.listComp.ToArray()).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in listMb)
            {
                if (Live(mb) && !mb.bStarted)
                {
                    mb.bStarted = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in listMb)
            {
                if (Live(mb) && mb.bStarted) Call(mb, "Update");
            }
            foreach (Coroutine cr in listRoutine.ToArray())
            {
                if (!cr.mb || !cr.mb.gameObject.activeInHierarchy) cr.bDone = true;
                if (cr.bDone || cr.nFrame == nFrame || Time.time + 1e-4f < cr.fResume || (cr.e.Current is Coroutine crWait && !crWait.bDone)) continue;
                cr.Step();
            }
            listRoutine.RemoveAll(cr => cr.bDone);
            bTap = false;
            setKey.Clear();
        }

        public static void Reset()
        {
            foreach (GameObject go in listObj.ToArray()) Object.Destroy(go);
            listObj.Clear();
            listRoutine.Clear();
            bTap = bTapNext = false;
            setKey.Clear();
            setKeyNext.Clear();
            Time.time = Time.deltaTime = 0;
            listError.Clear();
            sceneLoaded = null;
            strScene = null;
        }

        internal static void LoadScene(string strName)
        {
            foreach (GameObject go in listObj.ToArray())
            {
                if ((object)go.transform.parent == null && !go.bKeep) Object.Destroy(go);
            }
            strScene = strName;
            sceneLoaded?.Invoke(strName);
        }

        static bool Live(MonoBehaviour mb) => mb && mb.enabled && mb.bAwake && mb.gameObject.activeInHierarchy;

        internal static void Fail(Exception e)
        {
            Debug.Log("Exception: " + e);
            listError.Add(e);
        }

        /// <summary>Calls a parameterless method by name (any access, most derived declaration), logging what it throws.</summary>
        internal static void Call(MonoBehaviour mb, string strName)
        {
            Type type = mb.GetType();
            if (!dictMethod.TryGetValue((type, strName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                dictMethod[(type, strName)] = method;
            }
            try
            {
                method?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        /// <summary>Runs the pending Awake of every component in an active subtree, children first.</summary>
        internal static void Wake(GameObject go)
        {
            foreach (Transform t in go.transform.listChild.ToArray())
            {
                if (t.gameObject.activeSelf) Wake(t.gameObject);
            }
            foreach (Component c in go.listComp.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.bAwake && mb && go.activeInHierarchy)
                {
                    mb.bAwake = true;
                    Call(mb, "Awake");
                }
            }
        }
    }

    public class Object
    {
        internal bool bDestroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.bDestroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            // Destruction takes effect at once here, even for code later in the same frame, while
            // Unity's Destroy waits until the current frame's updates end. A Transform is silently
            // left alone, while Unity logs an error for it.
            if (!o) return;
            if (o is GameObject go) go.Kill();
            else if (o is Component c && !(c is Transform))
            {
                c.bDestroyed = true;
                c.gameObject.listComp.Remove(c);
            }
            else if (!(o is Component)) o.bDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            while (t && t.parent) t = t.parent;
            if (t) t.gameObject.bKeep = true;
        }

        public static Object[] FindObjectsOfType(Type type) => Host.listObj.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.listComp).Where(type.IsInstanceOfType).ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Builds a view prefab (from Resources.Load) afresh, as described in the spec.</summary>
        public static GameObject Instantiate(GameObject goPrefab, Transform parent = null)
        {
            // Unity's Instantiate clones any object along with its field values. This stub only
            // builds a fresh object from a view prefab's text. Values set on the prefab are never
            // copied, and any other object throws NotSupportedException.
            if (goPrefab.arrView == null) throw new NotSupportedException("only view prefabs can be instantiated: " + goPrefab.name);
            string[] arrLine = goPrefab.arrView.Select(s => s.Trim()).Where(s => s.Length > 0 && !s.StartsWith("#")).ToArray();
            string strType = arrLine[0].Split(' ', '\t')[0];
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(strType)).FirstOrDefault(t => t != null)
                ?? throw new Exception("view " + goPrefab.name + ": no type " + strType);
            var dictLen = new Dictionary<string, int>();
            var dictIn = new Dictionary<string, string>();
            foreach (string s in arrLine.Skip(1))
            {
                // "field N" gives an array's length; "field [N] in other" puts the field's holder (each
                // element's, by index) inside the object of another field of the root.
                string[] arrPart = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (arrPart[1] != "in") dictLen[arrPart[0]] = int.Parse(arrPart[1], CultureInfo.InvariantCulture);
                if (arrPart[^2] == "in") dictIn[arrPart[0]] = arrPart[^1];
            }
            var go = new GameObject(goPrefab.name);
            go.bActive = false;
            go.transform.SetParent(parent);
            Component root = go.AddComponent(type);
            Fill(root, "", 0, dictLen);
            foreach (var pair in dictIn)
            {
                object child = type.GetField(pair.Key).GetValue(root), into = type.GetField(pair.Value).GetValue(root);
                Array arrChild = child as Array ?? new[] { child }, arrInto = into as Array ?? new[] { into };
                for (int i = 0; i < arrChild.Length; i++)
                {
                    object o = arrInto.GetValue(Math.Min(i, arrInto.Length - 1));
                    Transform t = (o as GameObject)?.transform ?? ((Component)o).transform;
                    (arrChild.GetValue(i) as GameObject ?? ((Component)arrChild.GetValue(i)).gameObject).transform.parent.SetParent(t);
                }
            }
            go.SetActive(true);
            return go;
        }

        static void Fill(Component owner, string strPath, int nDepth, Dictionary<string, int> dictLen)
        {
            foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (type.IsArray && Makeable(type.GetElementType()))
                {
                    Array arr = Array.CreateInstance(type.GetElementType(), dictLen.TryGetValue(strPath + field.Name, out int n) ? n : 0);
                    for (int i = 0; i < n; i++) arr.SetValue(Make(type.GetElementType(), owner, field.Name, strPath, nDepth, dictLen), i);
                    field.SetValue(owner, arr);
                }
                else if (Makeable(type) && field.GetValue(owner) == null)
                {
                    field.SetValue(owner, Make(type, owner, field.Name, strPath, nDepth, dictLen));
                }
            }
        }

        static bool Makeable(Type type) => !type.IsAbstract && (type == typeof(GameObject) || type == typeof(Sprite)
            || type == typeof(AudioClip) || typeof(Component).IsAssignableFrom(type));

        static object Make(Type type, Component owner, string strName, string strPath, int nDepth, Dictionary<string, int> dictLen)
        {
            if (type == typeof(Sprite) || type == typeof(AudioClip)) return Asset(type, strName);
            var goHolder = new GameObject(strName);
            goHolder.transform.SetParent(owner.transform);
            var go = new GameObject(strName);
            go.transform.SetParent(goHolder.transform);
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            Component c = go.AddComponent(type);
            if (c is MonoBehaviour && type.Assembly != typeof(Object).Assembly && nDepth < 4) Fill(c, strPath + strName + ".", nDepth + 1, dictLen);
            return c;
        }

        internal static Object Asset(Type type, string strName)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = strName;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> listComp = new List<Component>();
        internal bool bActive = true, bKeep;
        internal string[] arrView;
        readonly RectTransform rt;


        public GameObject(string strName = "New Game Object") : this(strName, true)
        {
        }

        GameObject(string strName, bool bLive)
        {
            name = strName;
            rt = new RectTransform { go = this };
            listComp.Add(rt);
            if (bLive) Host.listObj.Add(this);
        }

        internal static GameObject Prefab(string strName, string[] arrView) => new GameObject(strName, false) { arrView = arrView };

        public Transform transform => rt;
        public bool activeSelf => bActive;
        public bool activeInHierarchy => bActive && !bDestroyed && ((object)rt.parent == null || rt.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the pending Awake is run when an object becomes active. Unity also calls OnEnable
        /// and OnDisable when activation changes, and this stub never calls either.
        /// </summary>
        public void SetActive(bool bValue)
        {
            if (bValue == bActive || bDestroyed) return;
            bActive = bValue;
            if (bValue && activeInHierarchy) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            listComp.Add(c);
            if (activeInHierarchy) Host.Wake(this);
            return c;
        }

        public T GetComponent<T>() => listComp.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool bInactive, List<T> list)
        {
            if (!bInactive && !go.activeInHierarchy) return;
            list.AddRange(go.listComp.OfType<T>());
            foreach (Transform t in go.rt.listChild) Collect(t.gameObject, bInactive, list);
        }

        /// <summary>
        /// Unity's default RequireReceiver option logs an error when no object up the chain has the
        /// method. Here a missing method does nothing.
        /// </summary>
        public void SendMessageUpwards(string strMethod)
        {
            for (Transform t = rt; t; t = t.parent)
            {
                foreach (MonoBehaviour mb in t.gameObject.listComp.OfType<MonoBehaviour>().ToArray()) Host.Call(mb, strMethod);
            }
        }

        internal void Kill()
        {
            rt.parent?.listChild.Remove(rt);
            KillTree();
        }

        void KillTree()
        {
            bDestroyed = true;
            bActive = false;
            Host.listObj.Remove(this);
            foreach (Component c in listComp) c.bDestroyed = true;
            foreach (Transform t in rt.listChild.ToArray()) t.gameObject.KillTree();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessageUpwards(string strMethod) => go.SendMessageUpwards(strMethod);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bAwake, bStarted;

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject. Here the first step runs
        /// anyway, and the next Host.Frame marks it done.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator e)
        {
            var cr = new Coroutine { mb = this, e = e };
            Host.listRoutine.Add(cr);
            cr.Step();
            return cr;
        }

        public void StopCoroutine(Coroutine cr)
        {
            if (cr != null) cr.bDone = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour mb;
        internal IEnumerator e;
        internal float fResume;
        internal int nFrame;
        internal bool bDone;

        internal Coroutine()
        {
        }

        internal void Step()
        {
            nFrame = Host.nFrame;
            try
            {
                bDone = !e.MoveNext();
            }
            catch (Exception ex)
            {
                bDone = true;
                Host.Fail(ex);
            }
            fResume = !bDone && e.Current is WaitForSeconds w ? Time.time + w.fSeconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float fSeconds;

        public WaitForSeconds(float fSeconds) => this.fSeconds = fSeconds;
    }

    public class Transform : Component
    {
        internal List<Transform> listChild = new List<Transform>();
        Transform tParent;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => tParent; set => SetParent(value); }

        /// <summary>
        /// worldPositionStays is ignored. Unity would change localScale and localRotation to keep
        /// the world ones, while here they stay as they were.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            tParent?.listChild.Remove(this);
            tParent = parent;
            parent?.listChild.Add(this);
            if (gameObject.activeInHierarchy) Host.Wake(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis eAxis, float fSize)
        {
            if (eAxis == Axis.Horizontal) sizeDelta.x = fSize;
            else sizeDelta.y = fSize;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }

    public class ParticleSystemRenderer : Component
    {
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The body is empty. Unity creates a temporary object with an AudioSource that plays the
        /// clip; here nothing is created or played.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 v3Pos) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text = "") => this.text = text;
    }

    public static class Resources
    {
        /// <summary>TextAsset: Resources/path.txt; GameObject: a prefab of Resources/path.view; other assets: a blank placeholder.</summary>
        public static T Load<T>(string strPath) where T : Object
        {
            string strFile = Path.Combine(AppContext.BaseDirectory, "Resources", strPath), strName = Path.GetFileName(strPath);
            if (typeof(T) == typeof(TextAsset)) return File.Exists(strFile + ".txt") ? new TextAsset(File.ReadAllText(strFile + ".txt")) { name = strName } as T : null;
            if (typeof(T) == typeof(GameObject)) return File.Exists(strFile + ".view") ? GameObject.Prefab(strName, File.ReadAllLines(strFile + ".view")) as T : null;
            // Every other type gives a fresh named placeholder, even for a path with no asset.
            // Unity returns null for a missing path.
            return (T)Object.Asset(typeof(T), strName);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int nButton) => nButton == 0 && Host.bTap;
        public static bool GetKeyDown(KeyCode eKey) => Host.setKey.Contains(eKey);
    }

    public static class Debug
    {
        public static void Log(object o) => Console.Out.WriteLine(o ?? "Null");
    }

    public static class Application
    {
        /// <summary>
        /// This path can be set here, while Unity's is read-only, and it points into the system
        /// temp folder.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
    }

    /// <summary>Prefs in persistentDataPath/prefs.txt, a line "key\tI|S\tvalue" each (\\, \t, \n, \r escaped); memory only without a path.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> dictPref;
        static string strLoaded;

        static string strFile => string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Prefs()
        {
            if (dictPref == null || strLoaded != Application.persistentDataPath)
            {
                strLoaded = Application.persistentDataPath;
                dictPref = new Dictionary<string, string>();
                if (strFile != null && File.Exists(strFile))
                {
                    foreach (string[] arr in File.ReadAllLines(strFile).Select(s => s.Split('\t')).Where(arr => arr.Length == 3 && arr[1].Length == 1))
                    {
                        dictPref[Unescape(arr[0])] = arr[1] + Unescape(arr[2]);
                    }
                }
            }
            return dictPref;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s) => System.Text.RegularExpressions.Regex.Unescape(s);

        static string Get(string strKey, char cType) => Prefs().TryGetValue(strKey, out string s) && s[0] == cType ? s.Substring(1) : null;

        static void Set(string strKey, string strValue)
        {
            Prefs()[strKey] = strValue;
            if (strFile == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each Set rewrites the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit, and this stub has no Save.
            File.WriteAllLines(strFile, dictPref.Select(p => Escape(p.Key) + "\t" + p.Value[0] + "\t" + Escape(p.Value.Substring(1))));
        }

        public static int GetInt(string strKey, int nDefault = 0) => int.TryParse(Get(strKey, 'I'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : nDefault;
        public static string GetString(string strKey, string strDefault = "") => Get(strKey, 'S') ?? strDefault;
        public static void SetInt(string strKey, int nValue) => Set(strKey, "I" + nValue.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string strKey, string strValue) => Set(strKey, "S" + strValue);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator *(float f, Vector2 a) => a * f;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    /// <summary>Kept as Euler angles in degrees (composing adds them: exact about one axis); nothing here rotates anything.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 v3) => new Quaternion { eulerAngles = v3 };
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(a.eulerAngles + b.eulerAngles);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color magenta => new Color(1, 0, 1);
        public static Color cyan => new Color(0, 1, 1);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float f, float fMin, float fMax) => f < fMin ? fMin : f > fMax ? fMax : f;
        public static int Clamp(int n, int nMin, int nMax) => n < nMin ? nMin : n > nMax ? nMax : n;
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static System.Random rnd = new System.Random();
        public static void InitState(int nSeed) => rnd = new System.Random(nSeed);
        public static int Range(int nMin, int nMax) => nMax <= nMin ? nMin : rnd.Next(nMin, nMax);
        /// <summary>
        /// NextDouble never returns 1, so fMax itself is never drawn, while Unity's float Range can
        /// return its maximum.
        /// </summary>
        public static float Range(float fMin, float fMax) => fMin + (float)rnd.NextDouble() * (fMax - fMin);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity finishes LoadScene in the next frame. Here the old objects are destroyed and
    /// sceneLoaded is raised before the call returns.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then lets the host build the scene (Host.sceneLoaded).</summary>
        public static void LoadScene(string strName) => Host.LoadScene(strName);
    }
}
