// Stand-in for the engine's audio module: sources play silently, for the clip's length in game time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }
    public enum AudioDataLoadState { Loaded = 2 }
    public enum AudioType { MPEG = 13 }
    public enum FFTWindow { Rectangular }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        int sampleCount, channelCount = 1, sampleRate = 44100;

        public AudioClip() { }
        internal AudioClip(string name, int samples, int channels, int frequency)
        {
            this.name = name;
            sampleCount = samples;
            channelCount = channels;
            sampleRate = frequency;
            data = new float[samples * channels];
        }

        public float length => sampleRate > 0 ? (float)sampleCount / sampleRate : 0f;
        public int samples => sampleCount;
        public int channels => channelCount;
        public int frequency => sampleRate;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;

        public bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                int j = offsetSamples * channelCount + i;
                buffer[i] = data.Length == 0 ? 0f : data[j % data.Length];
            }
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length && data.Length > 0; i++)
                data[(offsetSamples * channelCount + i) % data.Length] = buffer[i];
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip sourceClip;
        bool playing;
        double startTime, stopTime = double.MaxValue, oneShotEnd;

        public AudioClip clip { get => sourceClip; set { sourceClip = value; playing = false; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }

        static double Now => AudioSettings.dspTime;
        float ClipSeconds => sourceClip == null ? 0f : sourceClip.length / Math.Max(Math.Abs(pitch), 0.0001f);

        public bool isPlaying
        {
            get
            {
                double now = Now;
                if (now < oneShotEnd) return true;
                if (!playing || now >= stopTime) return false;
                return loop && sourceClip != null && sourceClip.length > 0 || now < startTime + ClipSeconds;
            }
        }

        public float time
        {
            get
            {
                if (!playing || sourceClip == null) return 0f;
                double t = Math.Max(0, Now - startTime) * Math.Abs(pitch);
                return sourceClip.length > 0 ? (float)(t % sourceClip.length) : 0f;
            }
            set => startTime = Now - value / Math.Max(Math.Abs(pitch), 0.0001f);
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Now + delay;
            stopTime = double.MaxValue;
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            oneShotEnd = Math.Max(oneShotEnd, Now + oneShot.length / Math.Max(Math.Abs(pitch), 0.0001f));
        }
        public void Stop()
        {
            playing = false;
            oneShotEnd = 0;
        }
        public void SetScheduledEndTime(double dspTime) => stopTime = dspTime;

        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
    }

    public static class AudioSettings
    {
        // The audio clock runs with the engine's unscaled game time.
        public static double dspTime => Time.unscaledTime;
        public static int outputSampleRate => 48000;
    }

    // A silent microphone: it records zeros into a looping clip, its write position moving with real time.
    public static class Microphone
    {
        static AudioClip recording;
        static readonly Stopwatch clock = new Stopwatch();

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = new AudioClip("Microphone", lengthSec * frequency, 1, frequency);
            clock.Restart();
            return recording;
        }

        public static int GetPosition(string deviceName)
        {
            if (recording == null || recording.samples == 0) return 0;
            return 1 + (int)(clock.Elapsed.TotalSeconds * recording.frequency) % recording.samples;
        }
    }
}
