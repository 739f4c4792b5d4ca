// A plain stand-in for the Unity engine, not the engine: only the members that src/ calls and the
// few that the example program needs to build and step a level. No physics and no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }
        public static GameObject Find(string name) => scene.Find(g => g.name == name);
        /// <summary>Empties what Find searches, so that a new level can be built.</summary>
        public static void ClearScene() => scene.Clear();
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake on a MonoBehaviour as AddComponent adds it to an active object;
            // this stub calls nothing.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        /// <summary>Calls the named method, private ones too, on each script of this object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // An object with no receiving method is passed over silently here, while Unity's
                // default options log an error.
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// A plain field here: setting it does not make the child's position follow the parent, as
        /// Unity's does.
        /// </summary>
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Nothing here turns velocity into movement, unlike Unity's physics.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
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
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum KeyCode
    {
        Space,
        R,
        Escape,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        /// <summary>Sets the keys held for the next step.</summary>
        public static void SetKeys(IEnumerable<KeyCode> keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
    }

    public static class Time
    {
        /// <summary>The number of the frame being run, set by the host.</summary>
        public static int frameCount;
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class Resources
    {
        /// <summary>An object named path when Resources/path.png lies beside the program, else null.</summary>
        public static T Load<T>(string path) where T : Object, new() =>
            File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }
}
