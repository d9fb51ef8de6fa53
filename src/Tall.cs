/*
 * Builds a tube mesh along a Catmull-Rom spline through controlPoints, taking res samples per span
 * and one ring of resx vertices per sample. Every ring vertex sits on the centre point, and only
 * its normal points outward. The ring frame is carried from sample to sample so that it turns
 * smoothly. Cumulative arc length is stored in W, in totalLength and in the uv y coordinate, and
 * Eval maps a distance back to a point on the centre line.
 */
using UnityEngine;

public class Tall : MonoBehaviour
{
    public int res = 20;
    public int resx = 10;
    public Vector3[] controlPoints;
    private Vector3[] mvertices;
    Vector3[] vertices;
    Vector3[] mnormals;
    Vector2[] uv;
    /// <summary>
    /// Arc length from the first sample to each sample, rising from 0 to totalLength.
    /// </summary>
    float[] W;
    public float totalLength;
    bool started = false;
    public void Init()
    {
        if (started) return;
        started = true;
        // With three control points and res 20 this gives 20 * 2 + 1 = 41 samples. The extra
        // sample holds the exact last control point.
        vertices = new Vector3[res * (controlPoints.Length - 1) + 1];
        W = new float[res * (controlPoints.Length - 1) + 1];
        for (int i = 0; i < controlPoints.Length - 1; i++)
        {
            Vector3 CP0 = i > 0 ? controlPoints[i - 1] : controlPoints[i];
            Vector3 CP1 = controlPoints[i];
            Vector3 CP2 = controlPoints[i + 1];
            Vector3 CP3 = i < controlPoints.Length - 2 ? controlPoints[i + 2] : controlPoints[i + 1];

            for (int j = 0; j < res; j++)
            {
                Vector3 P = MathUtils.CatmullRom3D(CP0, CP1, CP2, CP3, (float)j / (float)res);
                vertices[i * res + j] = P;
            }
        }
        vertices[vertices.Length - 1] = controlPoints[controlPoints.Length - 1];

        // The starting reference direction. Each ring's up vector becomes the reference for the
        // next ring, which keeps the frame from flipping between samples.
        Vector3 oup = Vector3.left;

        mvertices = new Vector3[vertices.Length * resx];
        mnormals = new Vector3[vertices.Length * resx];
        uv = new Vector2[vertices.Length * resx];

        float l = 0;

        for (int i = 0; i < vertices.Length; i++)
        {
            // The tangent is a central difference, and a one-sided difference at the first and
            // last samples.
            Vector3 n = (i < vertices.Length - 1 ? vertices[i + 1] : vertices[i]) - (i > 0 ? vertices[i - 1] : vertices[i]);
            n = n.normalized;
            Vector3 nn = Vector3.Cross(n, oup).normalized;
            Vector3 nnn = Vector3.Cross(nn, n);
            oup = nnn;
            if (i > 0) l += (vertices[i] - vertices[i - 1]).magnitude;
            W[i] = l;

            for (int j = 0; j < resx; j++)
            {

                // The u coordinate goes around the ring, and v is the arc length, so texture
                // repeats follow distance along the tube.
                uv[i * resx + j] = new Vector2((float)j / (float)resx, l);
                float a = j * Mathf.PI * 2 / resx;
                Vector3 nv = (nn * Mathf.Sin(a) + nnn * Mathf.Cos(a)).normalized;
                mvertices[i * resx + j] = vertices[i];
                mnormals[i * resx + j] = nv;
            }

        }
        totalLength = l;

        // Each of the vertices.Length - 1 bands gets two triangles per ring slot.
        int[] t = new int[(vertices.Length - 1) * resx * 6];
        int k = 0;
        for (int i = 0; i < vertices.Length - 1; i++)
        {
            for (int j = 0; j < resx; j++)
            {
                t[k++] = i * resx + j;
                // The modulo wraps the last slot back to slot 0, which closes the ring without a
                // seam vertex.
                t[k++] = i * resx + (j + 1) % resx;
                t[k++] = (i + 1) * resx + (j + 1) % resx;

                t[k++] = i * resx + j;
                t[k++] = (i + 1) * resx + (j + 1) % resx;
                t[k++] = (i + 1) * resx + j;

            }
        }

        Mesh m = new Mesh();
        m.vertices = mvertices;
        m.uv = uv;
        m.triangles = t;
        m.normals = mnormals;
        GetComponent<MeshFilter>().mesh = m;
    }

    internal Vector3 Eval(float time)
    {
        int j = 0;
        // Linear scan for the last sample whose arc length is below the requested distance. The
        // index stops at W.Length - 2, so j + 1 is always valid.
        while (j < W.Length - 2 && W[j + 1] < time)
        {
            j++;
        }
        // The clamp pins distances before the start or past the end to the first or last sample.
        float t = Mathf.Clamp((time - W[j]) / (W[j + 1] - W[j]), 0, 1);
        return Vector3.Lerp(vertices[j], vertices[j + 1], t);
    }


    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void Update()
    {
    }
}
