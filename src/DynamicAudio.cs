/*
 * Detects claps and whistles in microphone input. Start records the default microphone into a
 * looping one-second clip at 22050 Hz and plays it through the AudioSource. OnAudioFilterRead runs
 * on the audio thread: it resamples the output to that rate and fills a 1024-sample frame, then
 * hands each full frame to ProcessNextFrame. ProcessNextFrame adds up the spectra of frames that
 * are louder than the noise estimate, and when a burst ends it classifies it by raising the claps,
 * whistles or wrong counters. Update, on the main thread, drains those counters into the callbacks
 * and counter widgets.
 */
using UnityEngine;
using System;

public class DynamicAudio : Dynamic {

    public bool muteMicrophone = true;

    /// <summary>
    /// Weight of each frame's energy in the running noise average: at 0.001 the estimate moves 0.1%
    /// toward each new frame.
    /// </summary>
    public float noiseDamping = 0.001f;
    public float minEnergy = 0.5f;

    /// <summary>
    /// Seconds, compared with activeFrames × 1024 samples at 22050 Hz. A clap needs more than
    /// 1543.5 samples, so at least 2 frames. A whistle needs more than 8820 samples, so at least 9
    /// frames.
    /// </summary>
    public float clapMinDuration = 0.07f;
    public float whistleMinDuration = 0.4f;

    /// <summary>
    /// Stiffness is the mean of 1 minus the peak-normalized spectrum. Near 1 means energy sits in a
    /// few bins, as a whistle must; lower means broadband, as a clap must.
    /// </summary>
    public float whistleMaxStiffness = 0.981f;
    public float clapMinStiffness = 0.95f;

    /// <summary>
    /// Bounds on mode, the index of the strongest spectrum entry divided by 1024.
    /// </summary>
    public Vector2 clapFreqRange = new Vector2(0.007f, 0.1f);
    public Vector2 whistleFreqRange = new Vector2(0.065f, 0.3f);

    /// <summary>
    /// When false, ProcessNextFrame returns at once, so the noise estimate and burst state stay
    /// frozen.
    /// </summary>
    public bool listening = true;

    public DynamicAudioInputCounter clapCounter;
    public DynamicAudioInputCounter whistleCounter;

    int sampleRate;
    AudioSource audioSource;

    /// <summary>
    /// Both the microphone recording rate and the rate at which frames are filled; the duration
    /// thresholds convert to samples with it.
    /// </summary>
    private int recognitionFrequency = 22050;

    /// <summary>
    /// One analysis frame. sampleIndex is the write position and wraps to 0 each time a frame
    /// completes.
    /// </summary>
    private float[] buffer = new float[1024];
    private float[] freq;
    private FFT.Complex[] fft;
    private float noiseMeasure;
    private int activeFrames;
    private float currentMaxEnergy;
    /// <summary>
    /// Written by ProcessNextFrame on the audio thread and read and cleared by Update on the main
    /// thread.
    /// </summary>
    private int claps = 0;
    private int whistles = 0;
    private int wrong = 0;
    private int sampleIndex;
    private float stiffness, mode;

    private System.Action onclap;
    private System.Action onwhistle;

    /// <summary>
    /// Write-only. It also shows the clap counter widget while a handler is set and hides it when
    /// set to null.
    /// </summary>
    [HideInInspector]
    public System.Action onClap
    {
        set
        {
            onclap = value;
            if (clapCounter)
                clapCounter.gameObject.SetActive(value != null);
        }
    }

    [HideInInspector]
    public System.Action onWhistle
    {
        set
        {
            onwhistle = value;
            if (whistleCounter)
                whistleCounter.gameObject.SetActive(value != null);
        }
    }

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Start the microphone
        audioSource.clip = Microphone.Start(null, true, 1, recognitionFrequency);
        audioSource.loop = true;
        // Spins until the microphone has written a sample, so playback starts on recorded data;
        // the main thread blocks until then.
        while (!(Microphone.GetPosition(null) > 0))
        {
        }
        audioSource.Play();

        sampleRate = AudioSettings.outputSampleRate;
    }

    // Update is called once per frame
    void Update()
    {
        // A rejected burst with no clap or whistle pending marks both visible counters wrong and
        // is cleared; if a clap or whistle is pending, wrong stays for a later frame.
        if (claps == 0 && whistles == 0 && wrong > 0)
        {
            wrong = 0;
            if (clapCounter != null && clapCounter.gameObject.activeSelf)
                clapCounter.Wrong();
            if (whistleCounter != null && whistleCounter.gameObject.activeSelf)
                whistleCounter.Wrong();
        }
        // These checks run before the drain loops below zero the counts; each one shows the other
        // kind of sound on a visible counter as wrong.
        if (whistleCounter != null && whistleCounter.gameObject.activeSelf && claps > 0 && whistles == 0)
        {
            whistleCounter.Wrong();
        }
        if (clapCounter != null && clapCounter.gameObject.activeSelf && claps == 0 && whistles > 0)
        {
            clapCounter.Wrong();
        }
        // Each detected event fires one callback and adds one ring.
        while (claps > 0)
        {
            if (onclap != null)
                onclap();
            if (clapCounter != null && clapCounter.gameObject.activeSelf)
                clapCounter.Add();
            claps--;
        }
        while (whistles > 0)
        {
            if (onwhistle != null)
                onwhistle();
            if (whistleCounter != null && whistleCounter.gameObject.activeSelf)
                whistleCounter.Add();
            whistles--;
        }
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        // Samples to take at the recognition rate. For example, 2048 stereo values at 48000 Hz
        // give 1024 × 22050/48000 ≈ 470.
        int numSamples = (int)(data.Length / channels * (((float)recognitionFrequency) / sampleRate));
        for (int i = 0; i < numSamples; i++)
        {
            // Nearest-lower pick from the first channel using integer division; for example, i = 1
            // gives 1024 / 470 = 2, × 2 = data[4].
            float sample = data[i * (data.Length / channels) / numSamples * channels];
            buffer[sampleIndex] = sample;
            sampleIndex++;
            if (sampleIndex == buffer.Length)
            {
                sampleIndex = 0;
                ProcessNextFrame();
            }
        }
        // Zeroed only after sampling, so the input is still analyzed but is not heard.
        if (muteMicrophone)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0.0f;
            }
        }
    }

    void ProcessNextFrame()
    {
        if (!listening)
            return;
        // energy computation
        float energy = 0;
        // Energy is the mean absolute amplitude. currentMaxEnergy keeps the largest absolute
        // sample ever seen and is never reset here.
        for (int i = 0; i < buffer.Length; i++)
        {
            float value = Mathf.Abs(buffer[i]);
            energy += value;
            if (value > currentMaxEnergy)
                currentMaxEnergy = value;
        }
        energy /= buffer.Length;
        // Exponential moving average of frame energy.
        noiseMeasure = noiseMeasure * (1 - noiseDamping) + energy * noiseDamping;

        // The noise estimate starts at 0, so early frames with any sound count as active.
        bool active = energy > noiseMeasure * 2;
        if (active)
        {
            // fft
            if (freq == null)
            {
                freq = new float[buffer.Length];
                fft = new FFT.Complex[buffer.Length];
            }
            // Cleared at the start of each burst so the summed spectrum covers only that burst.
            if (activeFrames == 0)
            {
                for (int i = 0; i < freq.Length; i++)
                    freq[i] = 0;
            }
            for (int i = 0; i < buffer.Length; i++)
                fft[i] = new FFT.Complex(buffer[i], 0);
            FFT.compute2(fft);
            // Magnitudes of the first 512 FFT bins are summed into freq[2i], so odd entries stay
            // zero.
            for (int i = 0; i < fft.Length / 2; i++)
                freq[i * buffer.Length / (fft.Length / 2)] += fft[i].magnitude;
            activeFrames++;
        }
        else
        {
            if (activeFrames > 0)
            {
                // analyze fft
                float maxV = 0;
                // Mode is the position of the largest summed entry as a fraction of 1024.
                for (int i = 0; i < buffer.Length; i++)
                {
                    // mode
                    if (freq[i] > maxV)
                    {
                        maxV = freq[i];
                        mode = (float)i / freq.Length;
                    }
                    maxV = Mathf.Max(maxV, freq[i]);
                }
                // After normalizing to a peak of 1, odd entries each add 1 to stiffness: a single
                // peak gives 1023/1024, and all even entries equal give 0.5.
                if (maxV > 0)
                {
                    // normalize
                    for (int i = 0; i < freq.Length; i++)
                        freq[i] /= maxV;
                    // mean & stiffness
                    float sum = 0;
                    stiffness = 0;
                    for (int i = 0; i < freq.Length; i++)
                    {
                        sum += freq[i];
                        stiffness += 1 - freq[i];
                    }
                    stiffness /= freq.Length;
                    for (int i = 0; i < freq.Length; i++)
                        freq[i] = 0;
                }
            }
            // This runs on every quiet frame; with activeFrames at 0, every duration test fails.
            // Whistle is tested before clap. A long enough burst that matches neither counts as
            // wrong, and shorter ones are ignored.
            if (activeFrames * buffer.Length > recognitionFrequency * whistleMinDuration && stiffness > whistleMaxStiffness && mode >= whistleFreqRange.x && mode <= whistleFreqRange.y)
            {
                whistles++;
            }
            else if (activeFrames * buffer.Length > recognitionFrequency * clapMinDuration && stiffness < clapMinStiffness && mode >= clapFreqRange.x && mode <= clapFreqRange.y)
            {
                claps++;
            }
            else if (activeFrames * buffer.Length > recognitionFrequency * clapMinDuration)
            {
                wrong++;
            }
            // Ends the burst; stiffness and mode keep their values until the next analysis.
            activeFrames = 0;
        }
    }

}
