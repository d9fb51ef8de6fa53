/*
 * Each frame stores in volume the sum of the root-mean-square amplitudes of output channels 0 and
 * 1 of auSrc.
 */
using UnityEngine;

public class AudioRMS : MonoBehaviour
{
    public int qSamples = 4096;
    public AudioSource auSrc;
    public float volume; 
    float[] samples;

    void Start() {
        // The buffer size is fixed here, so changing qSamples later has no effect.
        samples = new float[qSamples];
    }

    void Update() {
        volume = GetRMS(0) + GetRMS(1);
    }

    float GetRMS(int channel) {
        auSrc.GetOutputData(samples, channel);
        float sum = 0;

        foreach (float s in samples) {
            sum += s * s;
        }

        return  Mathf.Sqrt(sum / qSamples);
    }

}
