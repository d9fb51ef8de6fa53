/*
 * Amplitude envelope of an AudioClip, built lazily. GetValue returns 0 until the clip's data is
 * loaded. The call that builds the table also returns 0, and later calls interpolate from it.
 */
using UnityEngine;

public class VoiceSeq
{
    public AudioClip clip;
    float[] animation;
    public bool loaded;

    public VoiceSeq(AudioClip ac)
    {
        this.clip = ac;
        this.loaded = false;
    }

    public float GetValue(float time)
    {
        if (loaded)
        {
            // Seconds × frequency gives a sample position, wrapped to the clip length; for
            // example, 0.5 s at 44100 Hz gives 22050.
            float t = time * clip.frequency;
            int floor = ((int)t) % animation.Length;
            int ceil = (floor + 1) % animation.Length;
            float z = t - floor;
            return Mathf.Lerp(animation[floor], animation[ceil], z);
        }
        else
        {
            SetAnimationSamples();
        }
        return 0.0f;
    }

    private void SetAnimationSamples()
    {
        

        if (this.clip != null && this.clip.loadState== AudioDataLoadState.Loaded)
        {
            this.loaded = true;
            // Channels are interleaved here; each frame keeps its loudest channel so the index
            // computed in GetValue matches one value per frame.
            float[] clipSampleData = new float[clip.samples * clip.channels];
            clip.GetData(clipSampleData, 0);
            this.animation = new float[clip.samples];
            float max = 0.0f;
            for (int i = 0; i < clipSampleData.Length; ++i)
            {
                int frame = i / clip.channels;
                animation[frame] = Mathf.Max(animation[frame], Mathf.Abs(clipSampleData[i]));
                max = Mathf.Max(max, animation[frame]);
            }
            // Scales the envelope to a peak of 1; a silent clip stays all zero.
            if (max > 0.0f)
            {
                for (int i = 0; i < animation.Length; ++i)
                {
                    animation[i] /= max;
                } 
            }
        }
   
    }
}
