/*
 * Reshapes a float sample buffer by pitch-synchronous overlap-add. ACR0 estimates the local period
 * by autocorrelation, and callers cut the signal into back-to-back grains of those lengths. Each
 * grain is windowed, resampled and added into the shared scratch buffer tmp, which is then copied
 * or resampled into odata. ShiftFormants stretches grain content while keeping grain starts,
 * ChangePitch does the same with a fixed hop, and Vocode chains the two. ShiftFormatter spreads
 * ShiftFormants over repeated Step calls with its own buffer; every other processing method
 * overwrites tmp, so one call must finish before the next starts.
 */
using System.Collections.Generic;
using UnityEngine;

using System;


public class CrppyVocoder
{
    /// <summary>
    /// Static, so all instances share it; srand sets it and rand advances it.
    /// </summary>
    static uint seed = 1;
    /// <summary>
    /// Lag bounds for ACR0, in samples: 1/400 and 1/140 of freq, truncated, so freq = 44100 gives
    /// minS = 110 and maxS = 315.
    /// </summary>
    int minS;
    int maxS;
    public CrppyVocoder(int freq)
    {
        maxS = (int)(1f / 140f * freq);
        minS = (int)(1f / 400f * freq);
    }
    public void SetFreq(int freq)
    {
        maxS = (int)(1f / 140f * freq);
        minS = (int)(1f / 400f * freq);
    }
    /// <summary>
    /// The pitch stage scales every frequency by pitch_change, so the formant stage gets the ratio:
    /// formant 1.2 and pitch 1.5 give 0.8 first, and 0.8 × 1.5 = 1.2 overall.
    /// </summary>
    public void Vocode(float[] data, float[] odata, float formant_change, float pitch_change)
    {
        ShiftFormants(data, odata, formant_change / pitch_change);        
        // Passing odata as both input and output works because ChangePitch reads all its input
        // into tmp before writing any output.
        ChangePitch(odata, odata, pitch_change);
    }
    /// <summary>
    /// Re-adds each detected period at its original start, resampled by formant_change, so grain
    /// spacing follows the source while grain content is compressed or stretched.
    /// </summary>
    public void Vocode2(float[] data, float[] odata, float formant_change)
    {
        int odatalen = data.Length;

        if (tmp.Length < odatalen)
        {
            tmp = new float[odatalen * 2];
        }


        for (int i = 0; i < odatalen; i++)
        {
            tmp[i] = 0;
        }

        int E = 1;
        tmpi.Clear();
        int i2 = 0;
        // Each period starts where the previous one ended; the scan stops once fewer than maxS
        // samples remain.
        while (i2 < data.Length - maxS)
        {
            int wL = ACR0(data, i2, 1024);
            tmpi.Add(wL);
            i2 += wL;
        }

        int opos = 0;
        foreach (int W in tmpi)
        {
            float wv = W * formant_change;

            // With E = 1 the grain is 2 × wv long and its squared triangular weight peaks at 1
            // when i = wv.
            for (int i = 0; i < wv * E * 2; i++)
            {
                float mul = (1 - Mathf.Abs(2 * ((float)i / (wv * E * 2)) - 1)) / E;

                // The source index advances W / wv per output sample: W = 200 and formant_change =
                // 0.5 give wv = 100, so i = 50 reads opos + 100; geta returns silence past either
                // end.
                float x = geta(data, (opos) + (int)(W * i / wv)) * (mul * mul);
                tmp[Mathf.Clamp(opos + i, 0, tmp.Length - 1)] += x;
            }
            opos += W;
        }

        for (int i = 0; i < odata.Length; i++)
        {
            odata[i] = tmp[i];
        }
    }
    /// <summary>
    /// Places periods taken from data at offset iarr at output intervals of period / pitch, filling
    /// the output in blocks of maxep samples, with each grain resampled by formant_change.
    /// </summary>
    public void Vocode3(float[] data, float[] odata, float formant_change, float pitch, int iarr)
    {
        int maxep = 1024 * 1;
        tmpww.Clear();
        tmpi2.Clear();
        tmpir.Clear();

        int odatalen = 0;
        int i2 = 0;
        // Period lengths are collected until their sum reaches odata.Length.
        while (i2 < odata.Length)
        {
            int wL = ACR0(data, iarr + i2, 1024);
            tmpww.Add(wL);
            i2 += wL;
        }

        odatalen = odata.Length;
        if (tmp.Length < odatalen)
        {
            tmp = new float[odatalen * 2];
        }

        for (int i = 0; i < odatalen; i++)
        {
            tmp[i] = 0;
        }
        int E = 1;
        int ep = 0;
        int maxep_real = 0;
        int tmi = 0;
        int tmi1 = 0;
        int ti = 0;
        for (int i = 0; i < tmpww.Count; i++)
        {
            int o = tmpww[i];
            tmi += o;
            // A block is filled once the running source length tmi passes its end.
            if (tmi > ep + maxep)
            {
                float F0 = (1 / pitch);
                float fp2 = tmi1;
                int fp = tmi1;
                if (tmi1 < ep + maxep && ti < tmpww.Count)
                    for (; tmi1 < ep + maxep; ti++)
                    {

                        if (ti >= tmpww.Count)
                            break;
                        int o2 = tmpww[ti];
                        float ww = o2 * formant_change;

                        for (int j = 0; j < ww * E * 2; j++)
                        {
                            float mul = (1 - Mathf.Abs(2 * ((float)j / (ww * E * 2)) - 1)) / E;

                            // The read position is fractional, so the sample is interpolated
                            // between two neighbours, each clamped into data.
                            float R = iarr + fp + o2 * j / ww;
                            int RIg = (int)R;
                            float RIf = R - RIg;
                            float x = Mathf.Lerp(data[Mathf.Clamp(RIg, 0, data.Length - 1)], data[Mathf.Clamp(RIg + 1, 0, data.Length - 1)], RIf);
                            tmp[Mathf.Clamp(tmi1 + j, 0, tmp.Length-1)] += x * mul * mul;
                        }
                        // Output advances by o2 / pitch per grain while the source advances by o2,
                        // so pitch 2 places a 200-sample period 100 samples after the previous
                        // one.
                        fp2 += o2 * F0;
                        tmi1 = (int)(fp2);
                        fp += o2;
      
                    }

                // Each block restarts output and source at tmi and period i, so pitch above 1
                // reuses some periods and pitch below 1 skips some, realigning at every block
                // boundary.
                tmi1 = tmi;
                ep += maxep;
                ti = i;
            }
        }
        Debug.Log("maxep " + maxep_real);
        for (int i = 0; i < odata.Length; i++)
        {
            odata[i] = tmp[i];
        }
    }
    List<int> tmpww = new List<int>();
    /// <summary>
    /// Runs the passes of ShiftFormants(data, odata, change) in bounded slices with its own tmp;
    /// call Step repeatedly, for example once per frame, until it returns true.
    /// </summary>
    public class ShiftFormatter
    {
        float[] data;
        float[] odata;
        float change;
        CrppyVocoder parent;
        public ShiftFormatter(float[] data, float[] odata, float change, CrppyVocoder parent)
        {
            this.data = data;
            this.odata = odata;
            this.change = change;
            this.parent = parent;
        }
        int i;
        int step;
        int nds;
        int E = 2;
        float[] tmp = new float[2024];
        public bool Step()
        {
            if (step == 0)
            {
                step = 1;
                nds = (int)(data.Length * change);
                if (tmp.Length < nds + 2)
                {
                    tmp = new float[nds * 2];
                }


                for (int i = 0; i < nds; i++)
                {
                    tmp[i] = 0;
                }

                this.i = 0;
                return false;
            }
            else if (step == 1)
            {
                // At most 30 grains per call; this.i carries the position to the next call.
                int fallback = 30;

                while (true)
                {
                    int wL = parent.ACR0(data, this.i, 1024);
                    for (int i = 0; i < Mathf.Min(this.i + wL * E * 2, data.Length) - this.i; i++)
                    {
                        float mul = (1 - Mathf.Abs(2 * ((float)i / ((float)(wL) * E * 2)) - 1)) / E;

                        float x = data[this.i + i] * (mul * mul);

                        tmp[Mathf.Clamp((int)(this.i * change + i), 0, tmp.Length - 1)] += x;
                    }
                    this.i += wL;
                    if (this.i >= data.Length - parent.maxS)
                    {
                        step = 2;
                        this.i = 0;
                        return false;
                    }

                    fallback--;

                    if (fallback == 0)
                    {
                        return false;
                    }
                }
            }
            else if (step == 2)
            {
                // At most 100 output samples per call; once odata is full, later calls return true
                // without writing.
                int fallback = 100;
                while (this.i < odata.Length) 
                {
                    float x = this.i * change;
                    int x2 = (int)x;
                    float x3 = x - x2;

                    odata[this.i] = tmp[x2] * (1 - x3) + tmp[x2 + 1] * x3;
             
                    fallback--;
                    this.i += 1;
                    if(fallback == 0)
                    {
                        break;
                    }
                }


                if (this.i >= odata.Length)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    public ShiftFormatter ShiftFormantsStep(float[] data, float[] odata, float change)
    {
        return new ShiftFormatter(data, odata, change, this);
    }

    /// <summary>
    /// Adds at each period start a grain four periods long, placed in tmp at start × change, then
    /// reads tmp back at rate change, so grain starts return to their source positions while
    /// content is stretched by 1 / change.
    /// </summary>
    public void ShiftFormants(float[] data, float[] odata, float change)
    {
        Debug.Log(data.Length);
        int nds = (int)(data.Length * change);

        if (tmp.Length < nds + 2)
        {
            tmp = new float[nds * 2];
        }

        for (int i = 0; i < nds; i++)
        {
            tmp[i] = 0;
        }

        int E = 2;
        int i2 = 0;
        while (i2 < data.Length - maxS)
        {
            int wL = ACR0(data, i2, 1024);
            for (int i = 0; i < Mathf.Min(i2 + wL * E * 2, data.Length) - i2; i++)
            {
                // E = 2 gives a 4 × wL window weighted by (triangle / 2)², and with a hop of wL
                // the grains overlap four deep.
                float mul = (1 - Mathf.Abs(2 * ((float)i / ((float)(wL) * E * 2)) - 1)) / E;

                float x = data[i2 + i] * (mul * mul);

                // With change = 0.5 a grain at i2 = 1000 starts at tmp 500; output 1000 reads tmp
                // 500 and output 1002 reads tmp 501, so the grain lasts twice as long.
                tmp[Mathf.Clamp((int)(i2 * change + i), 0, tmp.Length - 1)] += x;
            }
            i2 += wL;
        }
        for (int i = 0; i < odata.Length; i++)
        {
            float x = i * change;
            int x2 = (int)x;
            float x3 = x - x2;

            odata[i] = tmp[x2] * (1 - x3) + tmp[x2 + 1] * x3;
        }
    }

    /// <summary>
    /// The same shift, then each detected period of odata is multiplied by a periodic gain of
    /// strength rou, with cycles lasting the period × gscl.
    /// </summary>
    public void ShiftFormants(float[] data, float[] odata, float change, float gscl, float rou)
    {
        int nds = (int)(data.Length * change);

        if (tmp.Length < nds + 2)
        {
            tmp = new float[nds * 2];
        }

        for (int i = 0; i < nds; i++)
        {
            tmp[i] = 0;
        }

        int E = 2;
        tmpww.Clear();
        int i2 = 0;
        while (i2 < data.Length - maxS)
        {
            int wL = ACR0(data, i2, 1024);
            for (int i = 0; i < Mathf.Min(i2 + wL * E * 2, data.Length) - i2; i++)
            {
                float mul = (1 - Mathf.Abs(2 * ((float)i / ((float)(wL) * E * 2)) - 1)) / E;

                float x = data[i2 + i] * (mul * mul);

                tmp[Mathf.Clamp((int)(i2 * change + i), 0, tmp.Length - 1)] += x;
            }
            i2 += wL;
            tmpww.Add(wL);
        }
        for (int i = 0; i < odata.Length; i++)
        {
            float x = i * change;
            int x2 = (int)x;
            float x3 = x - x2;

            odata[i] = tmp[x2] * (1 - x3) + tmp[x2 + 1] * x3;
        }

        int pos = 0;
        float phase = 0;
        foreach (int W in tmpww)
        {
            int wl = Mathf.Min(pos + W, data.Length) - pos;
            float period = W * gscl;
            for (int i = 0; i < wl; i++)
            {
                // cvs persists across calls; each wrap resets phase and draws cvs from [1, 1.25),
                // since randv returns values in [0.5, 1).
                phase += cvs / period;
                if (phase > 1)
                {
                    phase = 0;
                    cvs = 1 + (randv() * 2 - 1) * 0.25f;
                }
                // rou = 0 leaves samples unchanged; rou = 1 scales them by the square root of a
                // raised sine, between 0 and 1.
                odata[pos + i] *= 1 - rou + Mathf.Pow(Mathf.Max(0, Mathf.Sin(phase * Mathf.PI * 2) * 0.5f + 0.5f), 0.5f) * rou;
            }
            pos += W;
        }
    }
    
    /// <summary>
    /// Like the other Vocode3, but over all of data: pitch comes from pitch_curve(ep) per block,
    /// grains fill up to two blocks ahead and are copied without window or interpolation.
    /// </summary>
    public void Vocode3(float[] data, float[] odata, float formant_change, Func<int,float> pitch_curve)
    {
        int maxep = 1024 * 1;
        tmpww.Clear();
        tmpi2.Clear();
        tmpir.Clear();

        int odatalen = 0;
        int i2 = 0;
        while (i2 < data.Length - maxS)
        {
            int wL = ACR0(data, (i2), 1024);
            tmpww.Add(wL);
            i2 += wL;
        }

        odatalen = data.Length;
        if (tmp.Length < odatalen)
        {
            tmp = new float[odatalen * 2];
        }

        for (int i = 0; i < odatalen; i++)
        {
            tmp[i] = 0;
        }


        int ep = 0;
        int maxep_real = 0;
        int tmi = 0;
        int tmi1 = 0;
        int ti = 0;
        int len = data.Length;
        for (int i = 0; i < tmpww.Count; i++)
        {
            int o = tmpww[i];
            tmi += o;
            if (tmi > ep + maxep)
            {
                float F0 = 1 / pitch_curve(ep);
                float fp2 = tmi1;
                int fp = tmi1;
                if (tmi1 < ep + maxep*2 && ti < tmpww.Count)
                    for (; tmi1 < ep + maxep*2; ti++)
                    {

                        if (ti >= tmpww.Count)
                            break;
                        int o2 = tmpww[ti];
                        float ww = o2 * formant_change;

                        for (int j = 0; j < ww; j++)
                        {
                            float x = data[(fp) + (int)(o2 * j / ww)];
                            tmp[Mathf.Clamp(tmi1 + j, 0, tmp.Length - 1)] += x;
                        }
                        fp2 += o2 * F0;
                        tmi1 = (int)(fp2);
                        fp += o2;
                        
                    }

                tmi1 = tmi;
                ep += maxep;
                ti = i;
            }
        }
        Debug.Log("maxep "+maxep_real);
        for (int i = 0; i < odata.Length; i++)
        {
            odata[i] = tmp[i];
        }

        // Stretches the first len - 1 samples of tmp onto odata: for data length 1000 and odata
        // length 500, i = 250 maps to 499.5 and mixes tmp[499] and tmp[500].
        for (int i = 0; i < odata.Length; i++)
        {
            float ixx = (len - 1) * ((float)i / (float)odata.Length);
            int ix = (int)ixx;
            float FixX = ixx - ix;

            odata[i] = tmp[ix] * (1 - FixX) + tmp[ix + 1] * FixX;
        }
    }

    /// <summary>
    /// Reads data from offset iarr and adds grains until odata.Length source samples are covered.
    /// </summary>
    public void ShiftFormants(float[] data, float[] odata, float change, int iarr)
    {
        Debug.Log(data.Length);
        int nds = (int)(odata.Length * change);

        if (tmp.Length < nds + 2)
        {
            tmp = new float[nds * 2];
        }

        for (int i = 0; i < nds; i++)
        {
            tmp[i] = 0;
        }

        int E = 2;
        int i2 = 0;
        while (i2 < odata.Length)
        {
            int wL = ACR0(data, (i2 + iarr), 1024);
            for (int i = 0; i < Mathf.Min(i2 + wL * E * 2, data.Length-iarr) - i2; i++)
            {
                float mul = (1 - Mathf.Abs(2 * ((float)i / ((float)(wL) * E * 2)) - 1)) / E;

                float x = data[iarr + i2 + i] * (mul * mul);

                tmp[Mathf.Clamp((int)(i2 * change + i), 0, tmp.Length - 1)] += x;
            }
            i2 += wL;
        }
        for (int i = 0; i < odata.Length; i++)
        {
            float x = i * change;
            int x2 = (int)x;
            float x3 = x - x2;

            odata[i] = tmp[x2] * (1 - x3) + tmp[x2 + 1] * x3;
        }
    }
    /// <summary>
    /// Same scheme as ShiftFormants, but with a fixed 512-sample hop and a 2048-sample window
    /// weighted by triangle / 2, not squared.
    /// </summary>
    public void ChangePitch(float[] data, float[] odata, float change)
    {
        int nds = (int)(data.Length * change);

        if (tmp.Length < nds + 2)
        {
            tmp = new float[nds * 2];
        }
        for (int i = 0; i < nds; i++)
        {
            tmp[i] = 0;
        }
        int E = 2;
        int wL = 512;
        int i2 = 0;
        while (i2 < data.Length - wL)
        {
            for (int i = 0; i < Mathf.Min(i2 + wL * E * 2, data.Length) - i2; i++)
            {
                float mul = (1 - Mathf.Abs(2 * ((float)i / ((float)(wL) * E * 2)) - 1)) / E;

                float x = data[i2 + i]*mul;

                tmp[Mathf.Clamp((int)(i2 * change + i), 0, tmp.Length - 1)] += x;
            }
            i2 += wL;
        }
        for (int i = 0; i < odata.Length; i++)
        {
            float x = i * change;
            int x2 = (int)x;
            float x3 = x - x2;

            odata[i] = tmp[x2] * (1 - x3) + tmp[x2 + 1] * x3;
        }
    }
    /// <summary>
    /// Scratch buffer that only grows; each method clears just the part it uses.
    /// </summary>
    float[] tmp = new float[2024];
    List<int> tmpir = new List<int>();
    List<int> tmpi = new List<int>();
    List<int> tmpi2 = new List<int>();
    /// <summary>
    /// Returns the lag in [minS, maxS) with the largest positive correlation over the n samples
    /// from i, counting only pairs inside that window and inside data; ties keep the smaller lag,
    /// and with no positive sum, as on silence, minS is returned.
    /// </summary>
    int ACR0(float[] data, int i, int n)
    {
        float maxx = 0;
        int max1 = minS;
        for (int k = minS; k < maxS; k++)
        {
            float d = 0;
            for (int j = 0; j < Mathf.Min((n + i), data.Length) - i - k; j++)
            {
                d += data[i + j] * data[i + j + k];
            }
            if (d > maxx)
            {
                maxx = d;
                max1 = k;
            }
        }
        return max1;
    }
    void srand(int newseed) { seed = (uint)(newseed & int.MaxValue); }
    int rand()
    {
        // Linear congruential step kept to 31 bits, so the result is never negative.
        seed = (seed * 1103515245 + 12345) & int.MaxValue;
        return (int)(seed);
    }
    float geta(float[] a, int i)
    {
        if (i >= 0 && i < a.Length) return a[i];
        return 0;
    }
    /// <summary>
    /// Fractional part of sin(n) × 10000, mapped into [0.5, 1).
    /// </summary>
    float hash(float n)
    {
        float A = Mathf.Sin(n) * 10000;
        return (A - Mathf.Floor(A)) * 0.5f + 0.5f;
    }
    float cvs = 1;
    float cc;
    /// <summary>
    /// Deterministic, because cc grows by 0.3 per call and lives on the instance.
    /// </summary>
    float randv()
    {

        cc += 0.3f;
        return hash(cc);
    }
    float rv = 11;
}
