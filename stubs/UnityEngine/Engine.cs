// Stand-in for the Unity engine: the player loop that the host drives a frame at a time, and the engine's static services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static string[] keys = new string[0];

        // Empties the scene, as a fresh start of the player.
        public static void Reset()
        {
            objects.ForEach(Object.Destroy);
            objects.Clear();
            components.Clear();
            Application.isQuitting = false;
            Cursor.visible = true;
        }

        // Runs one frame of dt seconds with the given keys held down.
        public static void Frame(float dt, params string[] held)
        {
            keys = held;
            Time.deltaTime = dt;
            Debug.lines.Clear();
            foreach (AudioSource source in Live<AudioSource>().Where(s => s.isPlaying))
            {
                source.Advance(dt);
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
            {
                script.Call("Update");
            }
        }

        // The live components of type T in the order they were added, each checked as it is reached.
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return components.ToList().OfType<T>().Where(c => !c.destroyed);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        // Set by Quit; the host ends the player after that frame.
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Input
    {
        public static bool GetKey(string name)
        {
            return Engine.keys.Contains(name);
        }
    }

    public static class Debug
    {
        // The lines drawn in the current frame.
        public static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3 start, Vector3 end, Color color)>();

        // To standard error, as Unity's player log.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            lines.Add((start, end, color));
        }
    }
}
