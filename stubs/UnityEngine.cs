// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI,
// UnityEngine.SceneManagement); it is not Unity. Only the members the scripts call, doing their
// work plainly, and Engine: the host's part (the scene, prefabs, serialized fields, the frame step).
namespace UnityEngine
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UnityEngine.AI;

    public class SerializeField : System.Attribute { }
    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>
    /// The host: a scene of GameObjects and a frame step that calls Start once, then FixedUpdate,
    /// moves bodies and agents, calls Update and runs coroutines.
    /// </summary>
    public static class Engine
    {
        public static float frameTime = .02f;
        class Routine
        {
            public Component owner;
            public IEnumerator body;
            public float wake;
        }
        static List<Routine> routines = new List<Routine>();

        /// <summary>Keeps root and its children out of the scene, as a prefab asset.</summary>
        public static void Prefab(GameObject root)
        {
            root.prefab = true;
        }
        /// <summary>Gives a serialized field its value from the scene, as Unity's loader does.</summary>
        public static void Set(object target, string field, object value)
        {
            foreach (var f in Fields(target.GetType()).Where(f => f.Name == field))
            {
                f.SetValue(target, value);
            }
        }
        /// <summary>Reads a serialized field, as the inspector shows it.</summary>
        public static object Get(object target, string field)
        {
            return Fields(target.GetType()).First(f => f.Name == field).GetValue(target);
        }
        /// <summary>Calls a message such as Update, or an editor button, by name.</summary>
        public static void Call(object target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.Invoke(target, null);
            }
        }
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.realtimeSinceStartup += frameTime;
                Send("Start");
                Send("FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                {
                    // In this stub bodies move only by velocity times 0.02 s each frame, with no
                    // gravity, drag or collisions, unlike Unity's physics.
                    body.transform.position += body.velocity * frameTime;
                }
                foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                {
                    agent.Move(frameTime);
                }
                Send("Update");
                routines.ToList().ForEach(Resume);
            }
        }
        /// <summary>Empties the scene and starts time again, for a new run.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToList().Where(go => go))
            {
                Object.DestroyImmediate(go);
            }
            routines.Clear();
            Time.realtimeSinceStartup = 0;
            Random.generator = new System.Random(0);
        }
        static void Send(string message)
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.started == (message != "Start"))
                {
                    behaviour.started = true;
                    Call(behaviour, message);
                }
            }
        }
        internal static void Run(Component owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }
        static void Resume(Routine routine)
        {
            if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(routine);
            }
            else if (Time.realtimeSinceStartup >= routine.wake)
            {
                if (!routine.body.MoveNext())
                {
                    routines.Remove(routine);
                    return;
                }
                var wait = routine.body.Current as WaitForSeconds;
                routine.wake = wait == null ? 0 : Time.realtimeSinceStartup + wait.seconds;
            }
        }

        // Unity's serializer: public or [SerializeField] fields of serializable types.
        internal static IEnumerable<FieldInfo> Fields(System.Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && Serializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }
        static System.Type Element(System.Type type)
        {
            return type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }
        static bool Serializable(System.Type type)
        {
            var t = Element(type) ?? type;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsClass && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0;
        }
        static bool Plain(object value)
        {
            return value == null || value is string || value is Object || value.GetType().IsValueType;
        }
        /// <summary>Creates the lists and serializable class instances Unity gives null fields.</summary>
        internal static void Fill(object target)
        {
            foreach (var f in Fields(target.GetType()).Where(f => f.GetValue(target) == null && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                var value = f.FieldType.IsArray ? System.Array.CreateInstance(f.FieldType.GetElementType(), 0) : System.Activator.CreateInstance(f.FieldType, true);
                f.SetValue(target, value);
                if (Element(f.FieldType) == null)
                {
                    Fill(value);
                }
            }
        }
        /// <summary>Copies serialized fields, pointing references inside the copied hierarchy at the copies.</summary>
        internal static void Copy(object from, object to, Dictionary<Object, Object> copies)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), copies));
            }
        }
        static object Copy(object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            if (value is Object && copies.TryGetValue((Object)value, out copy))
            {
                return copy;
            }
            if (Plain(value))
            {
                return value;
            }
            var list = value as IList;
            if (list == null)
            {
                var instance = System.Activator.CreateInstance(value.GetType(), true);
                Copy(value, instance, copies);
                return instance;
            }
            var items = list.Cast<object>().Select(item => Copy(item, copies)).ToArray();
            if (value is System.Array)
            {
                var array = System.Array.CreateInstance(Element(value.GetType()), items.Length);
                System.Array.Copy(items, array, items.Length);
                return array;
            }
            var result = (IList)System.Activator.CreateInstance(value.GetType());
            foreach (var item in items)
            {
                result.Add(item);
            }
            return result;
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : !Alive(a) && !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var root = original is Component ? (original as Component).gameObject : original as GameObject;
            var copies = new Dictionary<Object, Object>();
            root.Clone(parent, copies);
            foreach (var pair in copies.Where(pair => pair.Key is Component))
            {
                Engine.Copy(pair.Key, pair.Value, copies);
            }
            return (T)copies[original];
        }
        /// <summary>
        /// In this stub destruction happens at once, OnDestroy included, unlike Unity, which
        /// destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            var go = obj as GameObject;
            foreach (var component in obj is Component ? new[] { obj } : go.components.ToArray())
            {
                Engine.Call(component, "OnDestroy");
            }
            obj.destroyed = true;
            if (obj is Component)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (var child in go.transform.children.ToList())
            {
                DestroyImmediate(child.gameObject);
            }
            go.transform.parent = null;
            go.components.ForEach(c => c.destroyed = true);
            GameObject.all.Remove(go);
        }
        /// <summary>Objects of active GameObjects in the scene, prefabs left out.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(go => go.inScene && go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        bool active = true;
        Transform _transform;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            AddComponent<Transform>();
        }
        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return transform.parent == null ? !prefab : transform.parent.gameObject.inScene; } }

        /// <summary>
        /// In this stub only the flag changes and no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }
        Component AddComponent(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            component._gameObject = this;
            if (component is Transform)
            {
                // A RectTransform takes the place of the Transform.
                components.Remove(_transform);
                components.Insert(0, _transform = (Transform)component);
            }
            else
            {
                components.Add(component);
            }
            Engine.Fill(component);
            return component;
        }
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
        public Component[] GetComponents(System.Type type)
        {
            return components.Where(type.IsInstanceOfType).ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            // In this stub the search also covers inactive children, unlike Unity, whose
            // GetComponentInChildren() skips inactive GameObjects.
            return GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
        public T GetComponentInParent<T>()
        {
            return GetComponent<T>() ?? (transform.parent == null ? default(T) : transform.parent.gameObject.GetComponentInParent<T>());
        }
        internal GameObject Clone(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { layer = layer, active = active };
            copies[this] = copy;
            foreach (var c in components)
            {
                copies[c] = c.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(c.GetType());
            }
            copy.transform.parent = parent;
            foreach (var child in transform.children)
            {
                child.gameObject.Clone(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }
    public class Behaviour : Component
    {
        public bool enabled = true;
    }
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }
    }
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }
    public class RectTransform : Transform { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
    }
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)System.Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }
        public void Normalize() { this = normalized; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return a * (1 / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }
    /// <summary>A rotation, held as the directions it turns forward and up into.</summary>
    public struct Quaternion
    {
        Vector3 forward, up;
        public static Quaternion identity { get { return new Quaternion { forward = Vector3.forward, up = Vector3.up }; } }
        public static Quaternion LookRotation(Vector3 forward)
        {
            forward = forward.normalized;
            var right = Vector3.Cross(Vector3.up, forward).normalized;
            return new Quaternion { forward = forward, up = Vector3.Cross(forward, right) };
        }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.Cross(q.up, q.forward) * v.x + q.up * v.y + q.forward * v.z; }
    }
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }
    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[1];
        /// <summary>
        /// In this stub material reads and writes slot 0 of the shared array, and materials returns
        /// that same array. Unity's getters instead give the renderer its own material copies.
        /// </summary>
        public Material material { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    /// <summary>A box: its object's position and localScale.</summary>
    public class Collider : Component
    {
        /// <summary>
        /// In this stub the box ignores rotation and parent scale, unlike Unity's colliders, which
        /// follow the whole transform.
        /// </summary>
        internal Vector3 min { get { return transform.position - transform.localScale * .5f; } }
        internal Vector3 max { get { return transform.position + transform.localScale * .5f; } }
    }
    public class MeshCollider : Collider { }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
    }
    public class AudioSource : Behaviour
    {
        /// <summary>What was played, in order: this stand-in has no speaker.</summary>
        [System.NonSerialized]
        public List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c =>
            {
                var nearest = new Vector3(System.Math.Clamp(position.x, c.min.x, c.max.x),
                    System.Math.Clamp(position.y, c.min.y, c.max.y), System.Math.Clamp(position.z, c.min.z, c.max.z));
                return Vector3.Distance(position, nearest) <= radius;
            }).ToArray();
        }
        /// <summary>The nearest box the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (var c in Colliders(layerMask))
            {
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    var t1 = (c.min[axis] - ray.origin[axis]) / ray.direction[axis];
                    var t2 = (c.max[axis] - ray.origin[axis]) / ray.direction[axis];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }
    /// <summary>A perspective camera; the main one is the first in the scene.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// In this stub the main camera is the first Camera found, unlike Unity, which takes an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var offset = position - transform.position;
            var depth = Vector3.Dot(offset, transform.forward);
            var height = 2 * depth * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);
            var width = height * Screen.width / Screen.height;
            return new Vector3(.5f + Vector3.Dot(offset, transform.TransformDirection(new Vector3(1, 0))) / width,
                .5f + Vector3.Dot(offset, transform.TransformDirection(Vector3.up)) / height, depth);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }
    public static class Time
    {
        /// <summary>
        /// In this stub time advances only through Engine.Step, 0.02 s per frame, unlike Unity,
        /// where it follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
    }
    /// <summary>Seeded, so runs repeat.</summary>
    public static class Random
    {
        internal static System.Random generator = new System.Random(0);
        /// <summary>
        /// In this stub NextDouble is below 1, so max is never returned, unlike Unity's float
        /// Range, which includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1)); } while (v.sqrMagnitude > 1);
                return v;
            }
        }
    }
    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
    }
}
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Text : Graphic
    {
        public string text;
    }
}
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        bool moving;
        Vector3 destination;
        public bool SetDestination(Vector3 target)
        {
            NavMeshHit hit;
            // In this stub any target succeeds, dropped onto y = 0 with no path planned, unlike
            // Unity, which plans a route over the baked NavMesh.
            moving = NavMesh.SamplePosition(target, out hit, float.PositiveInfinity, NavMesh.AllAreas);
            destination = hit.position;
            return moving;
        }
        public bool Warp(Vector3 position)
        {
            transform.position = position;
            return true;
        }
        internal void Move(float seconds)
        {
            var offset = destination - transform.position;
            if (moving)
            {
                // In this stub the agent walks in a straight line through anything in its way and
                // never turns; angularSpeed is unused, unlike Unity's agent.
                transform.position = offset.magnitude <= speed * seconds ? destination : transform.position + offset.normalized * speed * seconds;
            }
        }
    }
    public struct NavMeshHit
    {
        public Vector3 position;
    }
    /// <summary>A flat NavMesh: the plane y = 0.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            // Every point projects straight down onto y = 0 and counts as found when its height is
            // within maxDistance; for example, (3, 2, 5) with radius 1 fails.
            return System.Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
namespace UnityEngine.SceneManagement
{
}
