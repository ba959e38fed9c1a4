/*
 * Builds a fixed scene in code and runs it in real time. Main turns a WAV file, or silence, into a
 * clip for BuildScene, then finds the objects by the names given there. It then loops one 1/60 s
 * engine frame at a time, printing once per whole second of music and sleeping to keep pace with
 * the wall clock, until a script asks to quit.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using NAudio.Wave;
using UnityEngine;

// Does the host's part that Unity's scene file and player do: builds the scene in code and runs the frames.
public static class Player
{
    // Builds the demo's scene, from an empty one, with the music as its clip.
    public static void BuildScene(AudioClip music)
    {
        // Without this, a second build would leave the old objects first in the engine's list, and
        // Find by name would return them instead of the new ones.
        Engine.Reset();
        // Awake runs inside AddComponent, before the clip is set here; Start runs at the first
        // frame, after it.
        new GameObject("Music").AddComponent<MusicScript>().GetComponent<AudioSource>().clip = music;
        GameObject screen = new GameObject("Screen");
        screen.AddComponent<Renderer>();
        AddPlaceholders(screen.AddComponent<Demo>());
        GameObject filter = new GameObject("Filter");
        filter.AddComponent<Renderer>();
        AddPlaceholders(filter.AddComponent<sync>());
        new GameObject("Bounce").AddComponent<Bounce>();
    }

    // The art is missing: each public Material and Texture field gets a blank one named after the field.
    private static void AddPlaceholders(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            // Exact type match: a field declared as a subclass of Material or Texture gets no
            // placeholder.
            if (field.FieldType == typeof(Material) || field.FieldType == typeof(Texture))
            {
                UnityEngine.Object blank = (UnityEngine.Object)Activator.CreateInstance(field.FieldType);
                // Gives names such as part1Material, which the renderer's copy then shows as
                // part1Material (Instance).
                blank.name = field.Name;
                field.SetValue(script, blank);
            }
        }
    }

    private static AudioClip ReadClip(string path)
    {
        using (WaveFileReader reader = new WaveFileReader(path))
        {
            int channels = reader.WaveFormat.Channels;
            float[] data = new float[reader.SampleCount * channels];
            ISampleProvider provider = reader.ToSampleProvider();
            // Reads until the provider returns 0; once the array is full the span is empty, which
            // ends the loop.
            for (int read = 0, count = 1; count > 0; read += count)
            {
                count = provider.Read(data.AsSpan(read));
            }
            AudioClip clip = AudioClip.Create(path, data.Length / channels, channels, reader.WaveFormat.SampleRate, false);
            clip.SetData(data, 0);
            return clip;
        }
    }

    public static void Main(string[] args)
    {
        BuildScene(args.Length > 0 ? ReadClip(args[0]) : AudioClip.Create("silence", 193 * 44100, 1, 44100, false));
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Renderer screen = GameObject.Find("Screen").GetComponent<Renderer>();
        Renderer filter = GameObject.Find("Filter").GetComponent<Renderer>();
        Transform bounce = GameObject.Find("Bounce").transform;
        Stopwatch clock = Stopwatch.StartNew();
        int second = -1;
        for (int frame = 1; !Application.isQuitting; frame++)
        {
            // Checked first because KeyAvailable throws when input is redirected.
            bool escape = !Console.IsInputRedirected && Console.KeyAvailable && Console.ReadKey(true).Key == ConsoleKey.Escape;
            Engine.Frame(1f / 60f, escape ? new[] { "escape" } : new string[0]);
            if ((int)music.time > second)
            {
                second = (int)music.time;
                Console.WriteLine(music.time.ToString("F2") + "  " + screen.material + "  |  " + filter.material + "  |  Bounce " + bounce.position);
            }
            // Frame n is due at n*1000/60 ms, so frame 3 at 50 ms; when the loop is behind it
            // sleeps 0, and frames run back to back until caught up.
            Thread.Sleep((int)Math.Max(0, frame * 1000 / 60 - clock.ElapsedMilliseconds));
        }
    }
}
