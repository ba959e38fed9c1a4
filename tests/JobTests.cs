/*
 * Drives the built scene frame by frame with made-up clips and checks what the scripts leave
 * behind: material properties, the bounce position, the music's time, drawn lines and the quit
 * flag. Each test starts from Player.BuildScene, which resets the shared static scene. RunTo steps
 * 1/60 s frames until the music reaches a given time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is static state: one test at a time, each from the empty scene that BuildScene starts with.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Each 1/60 s frame moves a source by round(44100 / 60) = 735 samples, so every whole second
    /// is reached exactly.
    /// </summary>
    private const int Rate = 44100;

    private static AudioSource Music
    {
        get { return GameObject.Find("Music").GetComponent<AudioSource>(); }
    }

    private static Material Screen
    {
        get { return GameObject.Find("Screen").GetComponent<Renderer>().material; }
    }

    private static Material Filter
    {
        get { return GameObject.Find("Filter").GetComponent<Renderer>().material; }
    }

    // A mono clip whose sample i is wave(i).
    private static AudioClip Clip(float seconds, Func<int, float> wave)
    {
        // Select runs in index order, so a wave that draws from a seeded Random gives the same
        // clip each run; the length is whole samples, e.g. 193 s gives 8,511,300.
        float[] data = Enumerable.Range(0, (int)(seconds * Rate)).Select(wave).ToArray();
        AudioClip clip = AudioClip.Create("test", data.Length, 1, Rate, false);
        clip.SetData(data, 0);
        return clip;
    }

    private static void RunTo(float seconds)
    {
        // Stops at the first frame whose time is at or past the target; 12000 frames is 200 s,
        // more than any clip here, so the assert catches a time that has stopped, as Advance stops
        // it at the clip's end.
        for (int frame = 0; Music.time < seconds; frame++)
        {
            Assert.True(frame < 12000, "the music does not advance");
            Engine.Frame(1f / 60f);
        }
    }

    private static float[] Spectrum()
    {
        float[] spectrum = new float[256];
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Blackman);
        return spectrum;
    }

    [Fact]
    public void DemoPlaysThePartsInOrderAndQuitsAfter192Seconds()
    {
        Player.BuildScene(Clip(193, i => 0f));
        Demo demo = GameObject.Find("Screen").GetComponent<Demo>();
        Engine.Frame(1f / 60f);
        Assert.False(Cursor.visible);
        Assert.Equal("part1Material (Instance)", Screen.name);
        Assert.Equal(new[] { 0f, 0, 0, 0 }, new[] { Screen.GetFloat("_Amount"), Screen.GetInt("_ShowMan"), Screen.GetInt("_TexState"), Screen.GetInt("_CoordState") });
        Assert.Same(demo.tex1, Screen.GetTexture("_MainTex"));
        Assert.Same(demo.tex3, Screen.GetTexture("_MainTex2"));
        // Checks that the textures were set on the renderer's copy, not on the material held in
        // the script's field.
        Assert.Null(demo.part1Material.GetTexture("_MainTex"));
        RunTo(1f);
        Assert.Equal(0.5f, Music.volume);
        Assert.Equal(0.3f, Screen.GetFloat("_Amount"), 0.0001f);
        RunTo(43.5f);
        Assert.Equal(new[] { 1, 1, 2 }, new[] { Screen.GetInt("_ShowMan"), Screen.GetInt("_TexState"), Screen.GetInt("_CoordState") });

        float[] times = { 60, 74, 92, 103, 125, 141, 160, 173 };
        string[] parts = { "dots", "sand", "credits", "reality", "wobble", "part1", "colors", "filter" };
        // Whole seconds are hit exactly, so the first check runs at a time equal to the part's
        // start and the second one frame later: a part switches only once time has passed its
        // start.
        for (int i = 0; i < times.Length; i++)
        {
            RunTo(times[i]);
            Assert.NotEqual(parts[i] + "Material (Instance)", Screen.name);
            RunTo(times[i] + 0.02f);
            Assert.Equal(parts[i] + "Material (Instance)", Screen.name);
        }
        Assert.Same(demo.filterTex, Screen.GetTexture("_MainTex"));
        Assert.Equal(new[] { 1f, 1, 2, 1 }, new[] { Screen.GetFloat("_Amount"), Screen.GetInt("_ShowMan"), Screen.GetInt("_TexState"), Screen.GetInt("_CoordState") });
        RunTo(191f);
        Assert.Equal(0.5f, Screen.GetFloat("_Amount"), 0.0001f);
        RunTo(192f);
        Assert.False(Application.isQuitting);
        Engine.Frame(1f / 60f);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void DemoEffectsRestInSilenceAndPulseWithAToneAndNoise()
    {
        // Silence, then a tone at bin 6 from 2 s, then noise from 30 s.
        Random random = new Random(1);
        // The sine has 512/6 samples per cycle, six whole cycles in the 512-sample window, so its
        // energy falls in bin 6 (about 517 Hz).
        Player.BuildScene(Clip(31, i => i < 2 * Rate ? 0f : i < 30 * Rate ? (float)Math.Sin(2 * Math.PI * 6 * i / 512) : (float)(random.NextDouble() * 2 - 1)));
        RunTo(1f);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { Screen.GetFloat("_Sync"), Screen.GetFloat("_F"), Screen.GetFloat("_S") });
        RunTo(3f);
        // Read right after the last frame with no frame between, so the spectrum and time match
        // that frame's window and clock.
        float[] spectrum = Spectrum();
        float t = Music.time;
        Assert.True(Screen.GetFloat("_F") > 0f);
        Assert.Equal(spectrum[6] * 2000 / (20 + 10 * Mathf.Sin(t)), Screen.GetFloat("_F"), 0.001f);
        Assert.Equal(Math.Abs(spectrum.Take(255).Average(v => Mathf.Log(v)) / (30 + 20 * Mathf.Sin(t))), Screen.GetFloat("_S"), 0.001f);
        RunTo(30.1f);
        Assert.Equal(0f, Screen.GetFloat("_Noise"));
        RunTo(30.25f);
        Assert.Equal(0.5f, Screen.GetFloat("_Sync"));
        Assert.Equal(0.01f + Math.Abs(Mathf.Sin(2 * Music.time) * 0.2f), Screen.GetFloat("_Noise"), 0.0001f);
    }

    [Fact]
    public void DemoLensMovesOnlyInTheRealityPartAndShowsAfterNineSeconds()
    {
        Player.BuildScene(Clip(126, i => 0f));
        RunTo(103f);
        Assert.Equal(default(Vector3), Screen.GetVector("_LensPos"));
        Engine.Frame(1f / 60f);
        // One frame after 103 s: a start of (0.2, -0.1) moved by (-0.5, -0.7) times 1/60 s.
        Assert.Equal(0.2f - 0.5f / 60, Screen.GetVector("_LensPos").x, 0.0001f);
        Assert.Equal(-0.1f - 0.7f / 60, Screen.GetVector("_LensPos").y, 0.0001f);
        List<Vector3> path = new List<Vector3>();
        while (Music.time < 111.9f)
        {
            Engine.Frame(1f / 60f);
            path.Add(Screen.GetVector("_LensPos"));
        }
        Assert.InRange(path.Min(p => p.x), -0.61f, -0.59f);
        Assert.InRange(path.Max(p => p.x), 0.59f, 0.61f);
        Assert.InRange(path.Min(p => p.y), -0.21f, -0.19f);
        Assert.InRange(path.Max(p => p.y), 0.19f, 0.21f);
        Assert.Equal(0, Screen.GetInt("_ShowLens"));
        RunTo(112.1f);
        Assert.Equal(1, Screen.GetInt("_ShowLens"));
        RunTo(125.1f);
        Assert.Equal(default(Vector3), Screen.GetVector("_LensPos"));
    }

    [Fact]
    public void BounceMovesAndTurnsPastTheWalls()
    {
        Player.BuildScene(Clip(30, i => 0f));
        Transform bounce = GameObject.Find("Bounce").transform;
        List<Vector3> path = new List<Vector3>();
        for (int frame = 0; frame < 1200; frame++)
        {
            Engine.Frame(1f / 60f);
            path.Add(bounce.position);
        }
        Assert.Equal(-2.1f, path[59].x, 0.0001f);
        Assert.Equal(-2.1f, path[59].y, 0.0001f);
        Assert.Equal(-3.01f + 34 * 0.035f, path[119].x, 0.0001f);
        Assert.InRange(path.Min(p => p.x), -3.035f, -3f);
        Assert.InRange(path.Max(p => p.y), 3f, 3.035f);
    }

    [Fact]
    public void MusicScriptIsTheOneMusicPlayerAndQuitsOnEscape()
    {
        Player.BuildScene(Clip(10, i => 0f));
        GameObject music = GameObject.Find("Music");
        GameObject copy = new GameObject("Music");
        copy.AddComponent<MusicScript>();
        // True because the copy was destroyed during AddComponent, where the new script's Awake
        // runs, and a destroyed object equals null; Find still gives the older Music object.
        Assert.True(copy == null);
        Assert.Same(music, GameObject.Find("Music"));
        for (int frame = 0; frame <= 60; frame++)
        {
            Engine.Frame(1f / 60f);
        }
        // Engine.Frame moves only sources already playing before it runs Start, so a source
        // started in Start moves from the second frame: 60 × 735 = 44100 samples, exactly 1.0 s.
        Assert.Equal(1f, music.GetComponent<AudioSource>().time);
        // Debug.lines is cleared at each frame's start, so these counts are the last frame's lines
        // alone.
        Assert.Equal(4 * 254, Debug.lines.Count);
        Assert.Equal(254, Debug.lines.Count(line => line.color.Equals(Color.cyan)));
        Assert.False(Application.isQuitting);
        Engine.Frame(1f / 60f, "escape");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void SyncPulsesTheFilterWithNoise()
    {
        Random random = new Random(1);
        Player.BuildScene(Clip(3, i => (float)(random.NextDouble() * 2 - 1)));
        RunTo(1f);
        float[] bins = Spectrum().Take(255).ToArray();
        Assert.Equal(0.9f, Filter.GetFloat("_Sync"));
        // The _F expectation takes the sine of the sample count, 44100 at 1 s, while _S takes the
        // sine of seconds.
        Assert.Equal(bins.Average(v => v * 10000) / (20 + 10 * Mathf.Sin(Music.timeSamples)), Filter.GetFloat("_F"), 0.001f);
        Assert.Equal(Math.Abs(bins.Average(v => Mathf.Log(v)) / (30 + 20 * Mathf.Sin(Music.time))), Filter.GetFloat("_S"), 0.001f);

        Player.BuildScene(Clip(3, i => 0f));
        RunTo(1f);
        Assert.Equal(new[] { 0.3f, 0f, 0f }, new[] { Filter.GetFloat("_Sync"), Filter.GetFloat("_F"), Filter.GetFloat("_S") });
    }

    [Fact]
    public void SyncPulseHoldsForItsTimeAndDoesNotRestartWhileOn()
    {
        // Frames of 0.02 s: a burst at 1 s is heard in two frames; the pulse lasts three frames from the first.
        Random random = new Random(1);
        Player.BuildScene(Clip(2, i => i >= Rate && i < Rate + 1764 ? (float)(random.NextDouble() * 2 - 1) : 0f));
        List<float> pulses = new List<float>();
        for (int frame = 0; frame < 55; frame++)
        {
            Engine.Frame(0.02f);
            pulses.Add(Filter.GetFloat("_Sync"));
        }
        // Frames of 0.02 s move 882 samples, and frame f (from 0) leaves the music at sample 882 ×
        // f. At frame 50 that is 44100, so the 512-sample window just precedes the burst. Frames
        // 51 and 52 end at 44982 and 45864, with windows inside the 1764-sample burst. Frame 53 is
        // silent yet still pulsed, and frame 54 is back at rest.
        Assert.Equal(new[] { 0.3f, 0.9f, 0.9f, 0.9f, 0.3f }, pulses.Skip(50));
    }
}
