// Stand-in for the Unity engine, not the engine: the frame loop, time, input, 2D physics and the log,
// run by the host one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        private static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        internal static int frame;

        /// <summary>
        /// All objects gone, time and keys back to the start.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(o => o.Kill());
            coroutines.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            Time.Reset();
            Input.Reset();
        }

        /// <summary>
        /// Awake, Start, physics, Update, coroutines, then the frame's Destroy calls.
        /// </summary>
        public static void RunFrame(float step)
        {
            frame++;
            Input.NextFrame();
            Time.Advance(step);
            // Awake waits for the next frame here, unlike Unity, which calls it inside Instantiate
            // or scene load before that call returns.
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => !s.awoken))
            {
                script.awoken = true;
                script.Send("Awake");
            }
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => s.enabled && !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            // Physics steps once a frame with the frame's deltaTime, unlike Unity, which steps it
            // at a fixed interval.
            if (Time.deltaTime > 0)
                Physics(Time.deltaTime);
            // An exception from a script leaves RunFrame and stops the run, unlike Unity, which
            // logs it and goes on.
            foreach (MonoBehaviour script in Active<MonoBehaviour>())
                if (script.enabled && script.gameObject.activeInHierarchy)
                    script.Send("Update");
            coroutines.ToList().ForEach(c => c.Step());
            coroutines.RemoveAll(c => c.done);
            destroyQueue.ForEach(o => o.Kill());
            destroyQueue.Clear();
        }

        internal static List<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D to both objects of each pair of circles, one a
        /// trigger, that starts to overlap.
        /// </summary>
        private static void Physics(float step)
        {
            Active<Rigidbody2D>().ForEach(body => body.Step(step));
            List<CircleCollider2D> colliders = Active<CircleCollider2D>();
            var touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.Reach + b.Reach > Vector2.Distance(a.transform.position, b.transform.position))
                    {
                        touching.Add((a, b));
                        if (contacts.Contains((a, b)))
                            continue;
                        Trigger(a, b);
                        Trigger(b, a);
                    }
                }
            contacts = touching;
        }

        private static void Trigger(Collider2D self, Collider2D other)
        {
            if (self.gameObject.activeInHierarchy)
                self.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Send("OnTriggerEnter2D", other));
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode { Escape, Tab, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        /// <summary>
        /// GetKeyDown answers true for the key in the next frame.
        /// </summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        public static void Hold(KeyCode key, bool hold)
        {
            if (hold) held.Add(key);
            else held.Remove(key);
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// An axis name other than Horizontal reads as Vertical here, unlike Unity, which throws
        /// for an axis it does not define.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        private static float Axis(KeyCode key, KeyCode arrow) => held.Contains(key) || held.Contains(arrow) ? 1 : 0;

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            held.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
