// A stand-in for the Unity engine's player loop: it loads a scene that is built in code and runs
// frames of Start, Update, coroutines and contacts between colliders, sending messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string scene, pending;
        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        static readonly List<(IEnumerator routine, double at)> routines = new List<(IEnumerator, double)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static double time;

        public static void Load(string sceneName, Action build)
        {
            builds[sceneName] = build;
            objects.Clear();
            routines.Clear();
            contacts.Clear();
            scene = sceneName;
            build();
        }

        public static void Step(float deltaTime, params KeyCode[] keys)
        {
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.keys = keys;
            var scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var s in scripts.Where(s => s.gameObject.activeSelf && !s.started).ToList())
            {
                s.started = true;
                Send(s, "Start");
            }
            foreach (var s in scripts.Where(s => s.gameObject.activeSelf)) Send(s, "Update");
            // The margin absorbs the rounding of summed frame times.
            foreach (var r in routines.Where(r => time + 1e-6 >= r.at).ToList())
            {
                routines.Remove(r);
                Run(r.routine);
            }
            var colliders = Colliders().ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Overlaps here are only reported, never resolved: solid boxes pass through
                    // each other, and no Rigidbody2D is needed for messages. Unity sends contact
                    // messages only when a Rigidbody2D is involved, and its physics keeps solid
                    // bodies apart.
                    if (Math.Abs(a.transform.position.x - b.transform.position.x) * 2 >= a.size.x + b.size.x ||
                        Math.Abs(a.transform.position.y - b.transform.position.y) * 2 >= a.size.y + b.size.y) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    Enter(a, b);
                    Enter(b, a);
                }
            contacts = touching;
            if (pending != null)
            {
                string next = pending;
                pending = null;
                Load(next, builds[next]);
            }
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static IEnumerable<Collider2D> Colliders() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Collider2D>();

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var s in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (self.isTrigger || other.isTrigger) Send(s, "OnTriggerEnter2D", other);
                else Send(s, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        static void Send(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, args);
    }
}
