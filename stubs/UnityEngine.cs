// A plain stand-in for the Unity engine, which can't run here: only the members that the scripts in
// src/ call, with a frame loop and a small box physics so that they run. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Copies a prefab, its components and their field values, into the scene.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = original.transform.position;
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Message methods are private: called by name, as Unity does.
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    /// <summary>A child keeps its offset from its parent, so it moves with it.</summary>
    public class Transform : Component
    {
        public Transform parent;
        Vector3 local;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;

        /// <summary>Unity's force mode with a mass of 1: the force acts for one step.</summary>
        public void AddForce(Vector2 force)
        {
            velocity.x += force.x * Time.deltaTime;
            velocity.y += force.y * Time.deltaTime;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box of this size around its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1f, 1f);
    }

    public class CanvasRenderer : Component
    {
        Color color;
        public void SetColor(Color color) => this.color = color;
        public Color GetColor() => color;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new(0f, 0f);
        public static Vector2 up => new(0f, 1f);
        public static Vector2 down => new(0f, -1f);
        public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum KeyCode { UpArrow }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.step;
    }

    public static class Random
    {
        static readonly System.Random source = new();
        public static int Range(int min, int max) => source.Next(min, max);
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    /// <summary>Read from the state that the start sets for each frame.</summary>
    public static class Input
    {
        public static float horizontal;
        public static readonly HashSet<KeyCode> keysDown = new();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axis) => axis == "Horizontal" ? horizontal : 0f;
    }

    /// <summary>The project's Resources folders, filled by the start; their prefabs stay out of the scene.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, List<GameObject>> folders = new();

        public static void Add(string path, GameObject prefab)
        {
            Engine.objects.Remove(prefab);
            (folders.TryGetValue(path, out var folder) ? folder : folders[path] = new()).Add(prefab);
        }

        public static T[] LoadAll<T>(string path) => folders.TryGetValue(path, out var folder) ? folder.OfType<T>().ToArray() : new T[0];
    }

    /// <summary>The scene and its frame loop, in Unity's order.</summary>
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly List<GameObject> objects = new();
        internal static readonly List<GameObject> destroyed = new();
        static List<(BoxCollider2D, BoxCollider2D)> touching = new();
        static float unstepped;

        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            touching.Clear();
            unstepped = 0f;
            Resources.folders.Clear();
            Input.keysDown.Clear();
            Input.horizontal = 0f;
            Time.time = 0f;
        }

        public static List<T> All<T>() => objects.SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>One frame of this length; a physics step runs for each whole step of time gone by.</summary>
        public static void Frame(float seconds = step)
        {
            var scripts = All<MonoBehaviour>();
            foreach (var s in scripts.Where(s => !s.started))
            {
                s.started = true;
                s.Send("Start");
            }
            Time.deltaTime = step;
            for (unstepped += seconds; unstepped > step - 0.001f; unstepped -= step)
            {
                scripts.ForEach(s => s.Send("FixedUpdate"));
                Physics();
            }
            Time.deltaTime = seconds;
            scripts.ForEach(s => s.Send("Update"));
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Time.time += seconds;
        }

        /// <summary>How deep two boxes overlap on each axis; they overlap when both are above zero.</summary>
        static Vector2 Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return new((a.size.x + b.size.x) / 2f - Math.Abs(d.x), (a.size.y + b.size.y) / 2f - Math.Abs(d.y));
        }

        static void Physics()
        {
            var boxes = All<BoxCollider2D>();
            foreach (var body in All<Rigidbody2D>().Where(b => !b.isKinematic))
            {
                body.velocity.y -= 9.81f * body.gravityScale * step;
                var t = body.transform;
                t.position += body.velocity * step;
                var box = body.GetComponent<BoxCollider2D>();
                if (box == null || box.isTrigger) continue;
                // A solid box is pushed out of the others along the shorter axis, and stops on it.
                foreach (var other in boxes.Where(o => o != box && !o.isTrigger))
                {
                    var depth = Overlap(box, other);
                    if (depth.x <= 0f || depth.y <= 0f) continue;
                    var away = t.position - other.transform.position;
                    if (depth.x < depth.y)
                    {
                        t.position += new Vector3(Math.Sign(away.x) * depth.x, 0f, 0f);
                        body.velocity.x = 0f;
                    }
                    else
                    {
                        t.position += new Vector3(0f, Math.Sign(away.y) * depth.y, 0f);
                        body.velocity.y = 0f;
                    }
                }
            }
            var now = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var depth = Overlap(boxes[i], boxes[j]);
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && depth.x > 0f && depth.y > 0f)
                        now.Add((boxes[i], boxes[j]));
                }
            foreach (var pair in now)
                Touch(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Except(now))
                Touch(pair, "OnTriggerExit2D");
            touching = now;
        }

        /// <summary>Sends a trigger message to the scripts of both objects, each with the other's collider.</summary>
        static void Touch((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.b, pair.a) })
                foreach (var s in self.gameObject.components.OfType<MonoBehaviour>())
                    s.Send(message, other);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float alpha;
        /// <summary>Keeps the target alpha: nothing is drawn, so nothing fades.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }
}
