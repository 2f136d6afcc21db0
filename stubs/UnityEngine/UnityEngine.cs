// A stand-in for the Unity engine: only the members that the game's scripts, the example and the
// tests call, written from those callers. The player loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x * (1 - t) + b.x * t, a.y * (1 - t) + b.y * t, a.z * (1 - t) + b.z * t);
        }

        public static float Distance(Vector3 a, Vector3 b) =>
            MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct LayerMask
    {
        // The project's layers, by number.
        static readonly string[] layers = { "Default", "Wall" };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class GameObject
    {
        public string name, tag;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; } = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Transform
    {
        public Vector3 position;
        public void Translate(Vector3 translation) =>
            position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        /// <summary>
        /// This StartCoroutine returns nothing, whereas Unity's returns a Coroutine that
        /// StopCoroutine accepts.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
    }

    // A box of its size, centred on its object.
    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D has no size; this one acts as a BoxCollider2D of that size.
        /// </summary>
        public Vector2 size;
        public bool isTrigger;
    }

    public class Collision2D { public GameObject gameObject; }
    public struct RaycastHit2D { public Collider2D collider; }
    public class SpriteRenderer : Component { public bool flipX; }

    public class Animator : Component
    {
        /// <summary>
        /// Any parameter name is stored and read back, giving 0 or false for one never set. Unity's
        /// Animator keeps only the parameters its controller defines, and nothing here plays
        /// animation states.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var value) ? (int)value : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && (bool)value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode { Escape, W, A, S, D }

    public static class Time { public static float deltaTime { get; internal set; } }

    public static class Input
    {
        internal static KeyCode[] keys = { };
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Quit here only raises quitting and the program carries on, whereas a built Unity player
        /// exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Physics2D
    {
        // The first active collider on the mask's layers that the segment meets, else no collider.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var c in Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float from = 0, to = distance;
                Clip(origin.x, direction.x, c.transform.position.x, c.size.x, ref from, ref to);
                Clip(origin.y, direction.y, c.transform.position.y, c.size.y, ref from, ref to);
                if (from <= to && from < nearest)
                {
                    nearest = from;
                    hit.collider = c;
                }
            }
            return hit;
        }

        // Narrows [from, to] to the part of the ray that lies within the box along one axis.
        static void Clip(float origin, float direction, float centre, float size, ref float from, ref float to)
        {
            float a = centre - size / 2 - origin, b = centre + size / 2 - origin;
            if (direction == 0)
            {
                if (a > 0 || b < 0) from = float.PositiveInfinity;
                return;
            }
            from = Math.Max(from, Math.Min(a / direction, b / direction));
            to = Math.Min(to, Math.Max(a / direction, b / direction));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
    }
}
