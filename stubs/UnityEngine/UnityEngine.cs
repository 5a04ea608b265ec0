//A stand-in for the Unity engine, not Unity: only the members the game's scripts call,
//with a plain frame loop, box triggers and keyed input that the start drives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public enum KeyCode { Space, Escape, E, R, JoystickButton0, JoystickButton1, JoystickButton7 }

    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, the clone is always made active whatever the original's state, and its
        /// components are shallow member copies, so a field that pointed at an object inside the
        /// original hierarchy still points at the original, where Unity would point it at the
        /// clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// Unity delays destruction until the current frame's updates are done; this stub takes the
        /// object and its children out of the scene at once.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            foreach (Transform gone in obj.GetComponentsInChildren<Transform>())
            {
                gone.gameObject.destroyed = true;
                Engine.scene.Remove(gone.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool active = true;
        public Transform transform;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        //Active, with every parent active
        internal bool live => active && (transform.parent == null || transform.parent.gameObject.live);

        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Unity leaves out components of inactive objects by default; this stub returns them too.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        //Copies this object with its components' field values and its children
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                copy.Add(component.Clone());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Unity's SetParent takes the transform off its old parent and by default keeps its world
        /// position; this stub keeps the local position and leaves the old parent's child list
        /// unchanged.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    //A box of the given size centred on its object
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = gameObject.transform.position, b = other.gameObject.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    //A triggered state plays for clipLength seconds, then the default state comes back
    public class Animator : Behaviour
    {
        public string defaultState;
        public float clipLength = 1f;
        string state;
        float played;

        public void SetTrigger(string name)
        {
            state = name;
            played = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state ?? defaultState };

        internal void Advance()
        {
            played += Time.deltaTime;
            if (played >= clipLength)
            {
                state = null;
            }
        }
    }

    public class AudioClip : Object { }

    //The speaker: prints the clip's name
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("(sound: " + clip.name + ")");
    }

    public static class Input
    {
        //Set by the host for each frame
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<string> buttons = new HashSet<string>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// An axis or button that no line has set gives 0 or false here, where Unity throws for a
        /// name not set up in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds, where Unity gives the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quit;
        /// <summary>
        /// Only sets the flag that the host loop and Program.Play check, where Unity would close
        /// the player.
        /// </summary>
        public static void Quit() => quit = true;
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) => Engine.boxes.Add(text);
    }

    //The host's frame loop over the scene
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static List<string> boxes = new List<string>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        //Empties the scene and the input for a new one
        public static void Reset()
        {
            scene.Clear();
            boxes.Clear();
            touching.Clear();
            Input.keysDown.Clear();
            Input.axes.Clear();
            Input.buttons.Clear();
            Application.quit = false;
        }

        public static void Frame()
        {
            Physics();
            List<Behaviour> behaviours = scene.SelectMany(o => o.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in behaviours.Where(b => !b.started))
            {
                if (Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Call(behaviours, "Update");
            foreach (Animator animator in behaviours.OfType<Animator>().Where(Runs))
            {
                animator.Advance();
            }
            boxes.Clear();
            Call(behaviours, "OnGUI");
            Input.keysDown.Clear();
        }

        static bool Runs(Behaviour b) => b.enabled && b.gameObject.live;

        static void Call(List<Behaviour> behaviours, string message)
        {
            foreach (Behaviour b in behaviours)
            {
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        //Calls the script's own method of that name, unless its object is gone
        static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && !target.gameObject.destroyed)
            {
                method.Invoke(target, args);
            }
        }

        //Moves the bodies, then sends trigger enter and exit to both sides of each changed overlap
        static void Physics()
        {
            foreach (Rigidbody2D body in scene.Where(o => o.live).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.gameObject.transform.position += new Vector3(body.velocity.x * Time.deltaTime, body.velocity.y * Time.deltaTime, 0f);
            }
            List<Collider2D> colliders = scene.Where(o => o.live).Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (Collider2D b in colliders.Where(c => c != a && a.Overlaps(c) && !now.Contains((c, a))))
                {
                    now.Add((a, b));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToList())
            {
                Trigger(a, b, "OnTriggerEnter2D");
                Trigger(b, a, "OnTriggerEnter2D");
            }
            foreach ((Collider2D a, Collider2D b) in touching.Except(now).ToList())
            {
                Trigger(a, b, "OnTriggerExit2D");
                Trigger(b, a, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Trigger(Collider2D to, Collider2D other, string message)
        {
            foreach (Component c in to.gameObject.components.ToList())
            {
                Send(c, message, other);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
