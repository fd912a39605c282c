// Stand-in for the Unity engine (UnityEngine): not Unity, only the members the mod's scripts call, with Unity's
// names and meaning, so that the scripts run here as they would in the game. Beyond Unity's members, the host
// (the example) uses Engine (run one frame, clear the scene, keep a prefab out of it, list its objects),
// Input.SetFrame (the input of one frame) and GameObject.GetComponents.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<GameObject> ToDestroy = new List<GameObject>();
        static HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();
        // Work handed over from other threads (network messages), done at the start of the next frame.
        internal static readonly ConcurrentQueue<Action> MainThread = new ConcurrentQueue<Action>();

        public static IEnumerable<GameObject> SceneObjects => Scene.ToList();

        public static void Clear()
        {
            Scene.Clear();
            ToDestroy.Clear();
            Touching.Clear();
            MainThread.Clear();
            Input.SetFrame(new string[0], 0);
        }

        public static void KeepOutOfScene(GameObject prefab)
        {
            Scene.Remove(prefab);
            foreach (Transform child in prefab.transform)
            {
                KeepOutOfScene(child.gameObject);
            }
        }

        /// <summary>
        /// Unity calls Awake and OnEnable when a component is added and may run FixedUpdate several
        /// times or not at all in a frame. This stub never calls Awake, OnEnable, OnDisable or
        /// OnDestroy, and runs FixedUpdate once per frame.
        /// </summary>
        public static void RunFrame()
        {
            while (MainThread.TryDequeue(out Action work))
            {
                Try(work);
            }
            List<MonoBehaviour> scripts = Scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(Live))
            {
                if (!script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            Call(scripts, "FixedUpdate");
            Triggers();
            Call(scripts, "Update");
            Call(scripts, "LateUpdate");
            foreach (GameObject go in ToDestroy)
            {
                Remove(go);
            }
            ToDestroy.Clear();
            Input.SetFrame(new string[0], 0);
        }

        static bool Live(Component c)
        {
            return c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void Call(List<MonoBehaviour> scripts, string method)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (script.started && Live(script))
                {
                    Call(script, method);
                }
            }
        }

        static void Call(MonoBehaviour script, string method, params object[] args)
        {
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                Try(() => info.Invoke(script, args));
            }
        }

        static void Try(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Debug.Log(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in go.transform)
            {
                Remove(child.gameObject);
            }
            go.transform.parent?.kids.Remove(go.transform);
            Scene.Remove(go);
        }

        // A trigger box that starts or stops overlapping another box calls OnTriggerEnter or OnTriggerExit on both objects' scripts.
        static void Triggers()
        {
            List<Collider> boxes = Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].gameObject != boxes[j].gameObject && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Except(Touching))
            {
                Tell(a, b, "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in Touching.Except(now))
            {
                Tell(a, b, "OnTriggerExit");
            }
            Touching = now;
        }

        static void Tell(Collider a, Collider b, string method)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Call(script, method, other);
                }
            }
        }

        // Instantiate: copies of the objects and components; public fields copied, references inside the copy pointed at the copy.
        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.go = copy;
                copy.components.Add(n);
                copies[c] = n;
            }
            copy.transform.p = parent;
            parent?.kids.Add(copy.transform);
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                field.SetValue(to, Map(field.GetValue(from), copies));
            }
        }

        static object Map(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object o)
            {
                return copies.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Map(array.GetValue(i), copies), i);
                }
                return a;
            }
            return value;
        }

        // Unity's serializer leaves public string, array and List fields empty, not null.
        internal static void FillEmpty(Component c)
        {
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = field.FieldType;
                if (field.GetValue(c) == null && !typeof(Object).IsAssignableFrom(t))
                {
                    field.SetValue(c, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                        : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null);
                }
            }
        }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Only public fields are copied, while Unity also copies private fields marked
        /// SerializeField. The original must be a GameObject here, while Unity can also clone a
        /// component along with its object.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone((GameObject)original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component).ToList())
            {
                Engine.CopyFields((Component)pair.Key, (Component)pair.Value, copies);
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here, and passing a component throws on the cast.
            // Unity removes just that component.
            if (obj)
            {
                Engine.ToDestroy.Add((GameObject)obj);
            }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Engine.Scene.AsEnumerable().Reverse().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.go = this;
            components.Add(c);
            Engine.FillEmpty(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.kids.SelectMany(k => k.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Matches a plain name only, while Unity's GameObject.Find also treats a name with '/' as
        /// a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.Scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return p == null ? localPosition : p.position + p.rotation * localPosition; }
            set { localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position); }
        }

        public Quaternion rotation
        {
            get { return p == null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
        }

        public Transform root
        {
            get { return p == null ? this : p.root; }
        }

        public Transform parent
        {
            get { return p; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            p?.kids.Remove(this);
            p = newParent;
            newParent?.kids.Add(this);
            position = pos;
            rotation = rot;
        }

        /// <summary>
        /// Looks at direct children by name only, while Unity's Transform.Find also accepts a '/'
        /// path to deeper descendants.
        /// </summary>
        public Transform Find(string childName)
        {
            return kids.FirstOrDefault(k => k.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return kids.ToList().GetEnumerator();
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        static Quaternion Axis(float degrees, float ax, float ay, float az)
        {
            double h = degrees * Math.PI / 360;
            float s = (float)Math.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
        }

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
                double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
                double ex = Math.Asin(Math.Clamp(-m12, -1, 1)), ey, ez = 0;
                if (Math.Abs(m12) < 0.9999)
                {
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                }
                Func<double, float> deg = r => Mathf.Repeat((float)Math.Round(r * 180 / Math.PI, 4), 360);
                return new Vector3(deg(ex), deg(ey), deg(ez));
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }

    public static class Mathf
    {
        public static float Repeat(float t, float length)
        {
            return Clamp(t - (float)Math.Floor(t / length) * length, 0, length);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360);
            return delta > 180 ? delta - 360 : delta;
        }

        public static float LerpAngle(float a, float b, float t)
        {
            return a + DeltaAngle(a, b) * Clamp(t, 0, 1);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }

        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            return MoveTowards(current, current + DeltaAngle(current, target), maxDelta);
        }
    }

    public static class Random
    {
        static readonly System.Random Numbers = new System.Random();

        public static int Range(int min, int max)
        {
            return Numbers.Next(min, max);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed, writable 0.02 that timeScale does not affect. In Unity, deltaTime is read-only,
        /// measured each frame and scaled by timeScale.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        LeftControl,
    }

    // The keys held in this frame are pressed down in it; each frame's input lasts that frame only.
    public static class Input
    {
        static HashSet<string> keys = new HashSet<string>();
        static float scroll;

        public static void SetFrame(IEnumerable<string> held, float scrollWheel)
        {
            keys = new HashSet<string>(held);
            scroll = scrollWheel;
        }

        public static bool GetKey(string name)
        {
            return keys.Contains(name);
        }

        public static bool GetKey(KeyCode key)
        {
            return GetKey(key == KeyCode.LeftControl ? "left ctrl" : key.ToString().ToLower());
        }

        public static bool GetKeyDown(string name)
        {
            // True in every frame the key is held, whereas Unity's GetKeyDown is true only in the
            // frame the key goes down.
            return GetKey(name);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKey("mouse " + button);
        }

        public static float GetAxis(string axis)
        {
            // Every axis but the scroll wheel reads 0. Unity reads the configured axes and throws
            // for a name that is not set up.
            return axis == "Mouse ScrollWheel" ? scroll : 0;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Engine.Scene.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    // An axis-aligned box of this size, centred on its object.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        /// <summary>
        /// Compares axis-aligned extents and ignores rotation and scale, while Unity's BoxCollider
        /// turns and scales with its object.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Math.Abs(d.x) * 2 < size.x + other.size.x && Math.Abs(d.y) * 2 < size.y + other.size.y && Math.Abs(d.z) * 2 < size.z + other.size.z;
        }

        // The distance along the ray to where it enters this box, or null when it starts inside or misses.
        internal float? Entry(Vector3 origin, Vector3 dir)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            Vector3 c = transform.position;
            float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > 0 && near <= far ? near : (float?)null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The returned distance counts lengths of direction, since direction is not normalised.
        /// Unity normalises it, so its hit.distance is in world units.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider box in Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>())
            {
                float? t = box.Entry(origin, direction);
                if (t <= maxDistance && t < hit.distance)
                {
                    hit = new RaycastHit { collider = box, distance = t.Value };
                }
            }
            return hit.collider != null;
        }
    }
}
