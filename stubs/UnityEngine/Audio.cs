// Stand-in for the Unity engine: clips and sources that play silently, and the listener's spectrum of what they play.
using System;
using System.Linq;
using NAudio.Dsp;

namespace UnityEngine
{
    public enum FFTWindow
    {
        Rectangular,
        Blackman
    }

    public class AudioClip : Object
    {
        internal int samples;
        internal int channels;
        internal int frequency;
        internal float[] data;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public void SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, data.Length);
        }
    }

    public class AudioSource : Component
    {
        private float level = 1f;
        internal bool isPlaying;

        public AudioClip clip { get; set; }

        public int timeSamples { get; private set; }

        public float time
        {
            get { return (float)timeSamples / clip.frequency; }
        }

        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        // Moves on by dt seconds, and stops at the clip's end.
        internal void Advance(float dt)
        {
            timeSamples = Math.Min(timeSamples + (int)Math.Round(dt * clip.frequency), clip.samples);
            isPlaying = timeSamples < clip.samples;
        }
    }

    public static class AudioListener
    {
        // samples[k] is the magnitude of bin k of the last 2N sample frames that the playing
        // sources have played on that channel (N = samples.Length), each times its volume.
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int size = samples.Length * 2;
            Complex[] buffer = new Complex[size];
            foreach (AudioSource source in Engine.Live<AudioSource>().Where(s => s.isPlaying))
            {
                AudioClip clip = source.clip;
                for (int i = Math.Max(0, size - source.timeSamples); i < size; i++)
                {
                    buffer[i].X += clip.data[(source.timeSamples - size + i) * clip.channels + channel] * source.volume;
                }
            }
            for (int i = 0; window == FFTWindow.Blackman && i < size; i++)
            {
                double phase = 2 * Math.PI * i / (size - 1);
                buffer[i].X *= (float)(0.42 - 0.5 * Math.Cos(phase) + 0.08 * Math.Cos(2 * phase));
            }
            // NAudio's forward transform divides by the size, so a full-scale sine gives 0.5 in its bin.
            FastFourierTransform.FFT(true, (int)Math.Log2(size), buffer);
            for (int k = 0; k < samples.Length; k++)
            {
                samples[k] = (float)Math.Sqrt(buffer[k].X * buffer[k].X + buffer[k].Y * buffer[k].Y);
            }
        }
    }
}
