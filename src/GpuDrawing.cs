using UnityEngine;

/// <summary>
/// Draws a fan of lineCount lines into a 256x256 render texture that is shown on ttest's material.
/// </summary>
public class GpuDrawing : MonoBehaviour
{

    public int lineCount = 100;
    public float radius = 3.0f;
    static Material lineMaterial;
    public Renderer ttest;
    private RenderTexture rt;

    void Start()
    {

        rt = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
        rt.Create();
        // Assign the RenderTexture to the Renderer's main texture
        ttest.material.mainTexture = rt;
    }

    /// <summary>
    /// Creates the material once and shares it statically; HideAndDontSave keeps it alive across
    /// scene loads. It uses alpha blending, no culling and no depth writes.
    /// </summary>
    static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            // Unity has a built-in shader that is useful for drawing
            // simple colored things.
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

            lineMaterial.SetInt("_Cull", 0);
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }
    void Update()
    {
        // Set the rendering target to the RenderTexture
        Graphics.SetRenderTarget(rt);

        // Clear the RenderTexture
        GL.Clear(true, false, new Color(0.3f, 0f, 0.3f, 1f));


        // Apply the line material
        CreateLineMaterial();

        // set the current material
        lineMaterial.SetPass(0);
        GL.PushMatrix();

        GL.LoadIdentity();
        // Requires a Camera component on this same GameObject.
        GL.LoadProjectionMatrix(GetComponent<Camera>().projectionMatrix);


        // Maps ttest's local space into this camera's space, so the lines follow ttest's
        // transform.
        GL.MultMatrix(this.transform.worldToLocalMatrix);

        GL.MultMatrix(ttest.transform.localToWorldMatrix);
        // Draw lines
        GL.Begin(GL.LINES);
        for (int i = 0; i < lineCount; ++i)
        {
            // The fraction a runs from 0 up to just under 1, so the lines form a full circle
            // without repeating the first one, with color going from green to red.
            float a = i / (float)lineCount;
            float angle = a * Mathf.PI * 2;
            GL.Color(new Color(a, 1.0f - a, 0.0f, .8f));
            GL.Vertex3(0, 0, 0);
            GL.Vertex3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);

        }
        GL.End();
        GL.PopMatrix();

        // Reset the rendering target
        Graphics.SetRenderTarget(null);
    }
}
