/*
 * Grows a branching plant from a tree of TallSpec entries. Init walks the tree once, building a
 * Tall tube mesh for each spec, placing each child at arc distance time along its parent, and
 * placing an optional leaf at the tube's tip. Each frame, Update sends growTime down the tree.
 * Each spec subtracts its own time before passing the value on, so a child starts only once its
 * parent's elapsed value passes the child's attach distance. The elapsed value drives the shader's
 * _Pos and the leaf's scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class Plant : MonoBehaviour
{
    public int tallResolution = 20;
    public int ringResolution = 10;
    public TallSpec mainTallSpec;
    public Tall tallPrefab;
    public float maxOverGrow = 1f;
    public float leaveGrowSpeed = 2f;
    public float growSpeed;
    public float growTime;

    bool started = false;

    public void Init()
    {
        // Start calls this too, so a plant already initialised by other code is not built twice.
        if (started) return;
        started = true;
        var t = InitTall(mainTallSpec);
        t.transform.SetParent(transform, false);
        t.transform.localPosition = Vector3.zero;
    }

    private void Start()
    {
        Init();
    }

    [System.Serializable]
    public class TallSpec
    {
        public float time;
        public List<Vector3> controlPoints = new List<Vector3>();
        public float size = 0.08f;
        public float leaveSize = 1;
        public Tall tall;
        public Transform leave;
        public List<TallSpec> childrem = new List<TallSpec>();

        /// <summary>
        /// Samples each Catmull-Rom span at r points and walks the straight chords, adding up their
        /// lengths until distance s falls inside one chord. It then blends along that chord. For
        /// example, with chords of 0.5, s = 1.2 lands 0.4 of the way along the third chord. T is
        /// that chord's direction and is not normalised.
        /// </summary>
        internal void Eval(float s, out Vector3 P, out Vector3 T, int r = 10)
        {
            float d = 0;
            Vector3 LP = controlPoints[0];
            for (int i = 0; i < controlPoints.Count - 1; i++)
            {
                // The end control points are repeated so that the first and last spans still have
                // four points.
                Vector3 CP0 = i > 0 ? controlPoints[i - 1] : controlPoints[i];
                Vector3 CP1 = controlPoints[i];
                Vector3 CP2 = controlPoints[i + 1];
                Vector3 CP3 = i < controlPoints.Count - 2 ? controlPoints[i + 2] : controlPoints[i + 1];

                for (int j = 1; j < r + 1; j++)
                {
                    Vector3 P0 = MathUtils.CatmullRom3D(CP0, CP1, CP2, CP3, (float)j / (float)r);
                    float dP = (P0 - LP).magnitude;
                    if (d + dP > s)
                    {
                        P = Vector3.Lerp(LP, P0, (s - d) / dP);
                        T = P0 - LP;
                        return;
                    }
                    d += dP;
                    LP = P0;
                }
            }
            // Reached when s is beyond the sampled length. It returns the last point, with the
            // direction of the last control segment. This needs at least two control points.
            P = controlPoints[controlPoints.Count - 1];
            T = controlPoints[controlPoints.Count - 1] - controlPoints[controlPoints.Count - 2];
        }

        /// <summary>
        /// Adds up the same chords that Eval walks, without stopping early.
        /// </summary>
        internal float ComputeLength(int r=10)
        {
            float d = 0;
            Vector3 LP = controlPoints[0];
            for (int i = 0; i < controlPoints.Count - 1; i++)
            {
                Vector3 CP0 = i > 0 ? controlPoints[i - 1] : controlPoints[i];
                Vector3 CP1 = controlPoints[i];
                Vector3 CP2 = controlPoints[i + 1];
                Vector3 CP3 = i < controlPoints.Count - 2 ? controlPoints[i + 2] : controlPoints[i + 1];

                for (int j = 1; j < r + 1; j++)
                {
                    Vector3 P0 = MathUtils.CatmullRom3D(CP0, CP1, CP2, CP3, (float)j / (float)r);
                    float dP = (P0 - LP).magnitude;
                    d += dP;
                    LP = P0;
                }
            }
            return d;
        }
    }

    Tall InitTall(TallSpec t)
    {
        // Each spec keeps the instance it created, so UpdateTall can later reach its tube and
        // renderer.
        t.tall = Instantiate(tallPrefab);
        t.tall.controlPoints = t.controlPoints.ToArray();
        t.tall.res = tallResolution;
        t.tall.resx = ringResolution;
        t.tall.Init();
        t.tall.GetComponent<Renderer>().material.SetFloat("_Siz", t.size);
        if (t.leave != null)
        {
            t.leave.SetParent(t.tall.transform);
            Vector3 P, T;
            t.Eval(t.tall.totalLength, out P, out T, 10);
            t.leave.localPosition = P;
            // Aims the leaf down the tip direction by looking at a point ten tangent lengths
            // beyond the tip, converted to world space.
            t.leave.LookAt(t.tall.transform.localToWorldMatrix.MultiplyPoint(P+T*10));
            // Leaves start at zero scale. UpdateTall grows them.
            t.leave.localScale = Vector3.zero;
        }
        foreach (var c in t.childrem)
        {
            var o = InitTall(c);
            o.transform.SetParent(t.tall.transform, false);
            // Uses the tube's own arc-length table, so the child's time is a distance along the
            // parent tube.
            o.transform.localPosition = t.tall.Eval(c.time);
        }
        return t.tall;
    }

    void UpdateTall(TallSpec t, float time)
    {
        // The value is capped at the tube length plus maxOverGrow, so it stops rising soon after
        // the branch is fully grown.
        t.tall.GetComponent<Renderer>().material.SetFloat("_Pos", Mathf.Min(t.tall.totalLength + maxOverGrow, time - t.time));
        if (t.leave != null)
        {
            // The leaf starts only after the tube length has been reached. For example, with
            // length 3 and leaveGrowSpeed 2, an elapsed value of 4 gives half of leaveSize, and 5
            // or more gives the full size.
            t.leave.transform.localScale = Vector3.one * (Mathf.Clamp((time - t.time - t.tall.totalLength) / leaveGrowSpeed, 0, 1) * t.leaveSize);
        }
        foreach (var c in t.childrem)
        {
            // Children receive time relative to this spec's start.
            UpdateTall(c, time - t.time);
        }
    }

    private void Update()
    {
        UpdateTall(mainTallSpec, growTime);
    }
}
