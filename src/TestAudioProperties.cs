/*
 * Detects claps and whistles in live microphone input and shows the analysis on UI and a mesh. The
 * microphone is played through the AudioSource. OnAudioFilterRead downsamples each audio block to
 * histFreq and fills a 1024-sample buffer, then calls ProcessNextFrame whenever the buffer is
 * full. ProcessNextFrame tracks a noise floor and sums FFT spectra while the sound stays loud.
 * When it falls quiet, it reduces the summed spectrum to a normalised histogram with mode, spread
 * and stiffness, and counts a whistle or a clap. Update reads these shared fields each frame to
 * draw them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAudioProperties : MonoBehaviour
{

    int sampleRate;
    /// <summary>
    /// The rate the microphone output is resampled to before analysis. It is also used to turn
    /// whist_dur and clap_dur from seconds into a sample count.
    /// </summary>
    int histFreq = 22050;
    float[] buffer = new float[1024];
    float[] hist = new float[1024];
    AudioSource aso;
    public bool mute = true;
    public float noiseDamping = 0.1f;
    public float minEnergy = 0.5f;
    public float whistleStiffness = 0.981f;
    public float clapStiffness = 0.94f;
    float[] freq;
    FFT.Complex[] fft;

    float[] freq_show;
    public RectTransform rt;
    public RectTransform rt2;
    public Text disp;
    public Text disp_whistle;
    public Text disp_clap;
    public Text disp_mode;
    public Text disp_sd;
    public Text disp_stiff;
    float noiseMeasure;
    float ne = 0;
    int uttime = 0;
    float maxE = 0;

    public float clap_dur, whist_dur;


    void Start()
    {
        aso = GetComponent<AudioSource>();
        // The clip loops one second of microphone input at 22050 Hz and is played, so
        // OnAudioFilterRead receives its samples.
        aso.clip = Microphone.Start(null, true, 1, 22050);
        aso.loop = true;
        aso.Play();
        sampleRate = AudioSettings.outputSampleRate;

    }

    Mesh mesh;
    float ma = 0;
    float last_utter = 0;
    int claps = 0;
    int whists = 0;
    int sami = 0;
    float mean = 0;
    float sd = 0;
    float stiffness = 0;
    float mode = 0;
    Vector3[] mvertices;

    public Vector2 clapFreqRange, whistFreqRange;

    void ProcessNextFrame()
    {

        float avg = 0;
        ma = 0;
        for (int i = 0; i < buffer.Length; i++)
        {
            float ae = Mathf.Abs(buffer[i]);
            avg += ae;
            if (ae > maxE) maxE = ae;
            ma = Mathf.Max(ma, ae);
        }
        avg /= buffer.Length;
        // Exponential moving average of frame loudness. With noiseDamping 0.1, each frame moves
        // the floor 10% toward its own average, and a frame counts as sound only when it is louder
        // than twice that floor.
        noiseMeasure = noiseMeasure * (1 - noiseDamping) + avg * noiseDamping;

        if (avg > noiseMeasure * 2)
        {
            //utterance started
            if (freq == null)
            {
                freq = new float[hist.Length];
                fft = new FFT.Complex[buffer.Length];
            }
            if (uttime == 0)
            {
                for (int i = 0; i < freq.Length; i++)
                    freq[i] = 0;
            }
            for (int i = 0; i < buffer.Length; i++)
                fft[i] = new FFT.Complex(buffer[i], 0);

            FFT.compute2(fft);
            for (int i = 0; i < fft.Length / 2; i++)
                freq[(i * hist.Length) / (fft.Length / 2)] += fft[i].magnitude;
            uttime++;
        }
        else
        {
            //utterance ended
            if (uttime > 0)
            {
                float maxf = 0;
                for (int i = 0; i < hist.Length; i++)
                {
                    float f = freq[i];
                    hist[i] = f;
                    if (f > maxf)
                    {
                        maxf = f;
                        // mode is the strongest index as a fraction of the range. For example,
                        // index 512 of 1024 gives 0.5, which is about 5.5 kHz at a histFreq of
                        // 22050.
                        mode = (float)i / (float)hist.Length;
                    }
                    maxf = Mathf.Max(maxf, f);
                }
                if (maxf > 0)
                {
                    for (int i = 0; i < hist.Length; i++)
                    {
                        hist[i] /= maxf;
                        freq[i] = 0;
                    }
                    float esum = 0;
                    stiffness = 0;
                    mean = 0;
                    for (int i = 0; i < freq.Length; i++)
                    {
                        mean += hist[i] * i;
                        esum += hist[i];
                        // With hist scaled to a peak of 1, stiffness ends up as 1 minus the mean
                        // level. A single peak among 1024 bins gives about 0.999 and a flat
                        // spectrum gives 0, so tonal whistles score high and broadband claps
                        // lower.
                        stiffness += 1 - hist[i];
                    }
                    stiffness /= freq.Length;
                    if (esum > 0)
                    {
                        mean /= esum;
                        sd = 0;
                        for (int i = 0; i < freq.Length; i++)
                        {
                            sd += hist[i] * (i - mean) * (i - mean);
                        }
                        sd /= esum;
                        sd = Mathf.Sqrt(sd);
                    }
                }
            }
            // Duration is the number of frames times 1024 samples; for example, a whist_dur of 0.2
            // needs more than 4410 samples, so at least 5 frames. When uttime is 0 and the
            // durations are not negative, both tests fail, so the counts only change as an
            // utterance ends.
            if (uttime * buffer.Length > histFreq * whist_dur && stiffness > whistleStiffness && mode >= whistFreqRange.x && mode <= whistFreqRange.y)
            {
                whists++;
            }
            else if (uttime * buffer.Length > histFreq * clap_dur && stiffness < clapStiffness && mode >= clapFreqRange.x && mode <= clapFreqRange.y)
                claps++;


            uttime = 0;
        }
    }
    void OnAudioFilterRead(float[] data, int channels)
    {
        // How many samples to take at histFreq from this block. For example, 2048 stereo floats at
        // 48000 Hz are 1024 frames times about 0.459, so roughly 470 samples.
        int len = (int)(data.Length / channels * ((float)histFreq / (float)sampleRate));
        for (int i = 0; i < len; i++)
        {
            // Takes the first channel of frame i*frames/len, which picks the nearest sample and
            // drops the rest.
            float sample = data[i * (data.Length / channels) / len * channels];
            buffer[sami] = sample;

            sami++;

            // Whenever the buffer fills, the index wraps and the frame is analysed on the audio
            // thread that calls this method.
            if (sami == buffer.Length)
            {
                sami = 0;
                ProcessNextFrame();
            }
        }

        //data = silence
        if (mute)
            for (int i = 0; i < data.Length; i++)
                data[i] = 0;
    }

    void Update()
    {
        disp.text = "" + ne;

        rt2.localScale = new Vector3(ma, 1, 1);
        rt.localScale = new Vector3(noiseMeasure, 1, 1);
        disp_whistle.text = "" + whists;
        disp_clap.text = "" + claps;
        if (freq != null)
        {
            // The mesh is built once. Each histogram bin gets two vertices, one below and one
            // above the axis, and each neighbouring pair is joined by two triangles, forming a
            // mirrored bar strip across x from -1 to 1.
            if (mesh == null)
            {
                mesh = new Mesh();
                GetComponent<MeshFilter>().mesh = mesh;

                mvertices = new Vector3[hist.Length * 2];
                int[] triangles = new int[((hist.Length) - 1) * 6];
                mesh.vertices = mvertices;
                for (int i = 0; i < hist.Length - 1; i++)
                {
                    triangles[i * 6] = i * 2;
                    triangles[i * 6 + 1] = i * 2 + 1;
                    triangles[i * 6 + 2] = (i + 1) * 2 + 1;
                    triangles[i * 6 + 3] = i * 2;
                    triangles[i * 6 + 4] = (i + 1) * 2 + 1;
                    triangles[i * 6 + 5] = (i + 1) * 2;
                }

                mesh.triangles = triangles;
            }
            // The text and the mesh refresh only while a sound is in progress. They show hist and
            // the statistics left by the last finished utterance.
            if (uttime > 0)
            {
                disp_mode.text = "" + mode;
                disp_sd.text = "" + sd / freq.Length;
                disp_stiff.text = "" + stiffness;
                for (int i = 0; i < hist.Length; i++)
                {
                    mvertices[i * 2] = new Vector3((float)i * 2 / (float)hist.Length - 1, -hist[i], 0);
                    mvertices[i * 2 + 1] = new Vector3((float)i * 2 / (float)hist.Length - 1, hist[i], 0);
                }
                mesh.vertices = mvertices;
            }
        }

    }
}
