using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;

public class DrawingTests
{
    static Camera MainCamera(Vector3 position, Quaternion rotation)
    {
        Screen.width = 1920;
        Screen.height = 1080;
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go.AddComponent<Camera>();
    }

    [Fact]
    public void ScreenBorderPutsObjectOnTheViewportEdge()
    {
        EngineLoop.Reset();
        var cam = MainCamera(new Vector3(0f, 0f, 10f), Quaternion.Euler(0f, 180f, 0f));
        var obj = new GameObject("border").AddComponent<PositionateScreenBorder3D>();
        obj.screenPosition = ScreenPositions.RIGHT;
        obj.transform.position = new Vector3(0f, 2f, 0f);

        EngineLoop.Step();

        // Camera looks back along -z from 10 units away: its right edge is world -x.
        float halfWidth = 10f * Mathf.Tan(30f * Mathf.Deg2Rad) * cam.aspect;
        Vector3 p = obj.transform.position;
        Assert.Equal(-halfWidth, p.x, 3);
        Assert.Equal(2f, p.y, 3);
        Assert.Equal(0f, p.z, 3);
    }

    [Fact]
    public void DistanceFadeWritesItsBandToTheMaterial()
    {
        EngineLoop.Reset();
        MainCamera(Vector3.zero, Quaternion.identity);
        var go = new GameObject("faded");
        go.transform.position = new Vector3(0f, 0f, 12f);
        go.AddComponent<MeshRenderer>();
        var fade = go.AddComponent<DistanceFade>();
        fade.objectSize = 4f;
        fade.percentageVisibility = 0.5f;

        EngineLoop.Step();

        Material mat = go.GetComponent<MeshRenderer>().material;
        Assert.Equal(10f, mat.GetFloat("_MinVisDistance"), 3);
        Assert.Equal(12f, mat.GetFloat("_MaxVisDistance"), 3);
    }

    [Fact]
    public void ColorSelectorTakesThePenColourFromThePaletteTexture()
    {
        EngineLoop.Reset();
        // A 4x2 palette: each column its own colour.
        var palette = new Texture2D(4, 2);
        Color32[] columns = { new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255), new Color32(255, 255, 0, 255) };
        var px = new Color32[8];
        for (int i = 0; i < px.Length; i++) px[i] = columns[i % 4];
        palette.SetPixels32(px);
        palette.Apply();

        var root = new GameObject("ColorSelector");
        var background = new GameObject("Background").AddComponent<Image>();
        background.transform.SetParent(root.transform);
        background.sprite = Sprite.Create(palette, new Rect(0, 0, 4, 2), new Vector2(0.5f, 0.5f));
        var handle = new GameObject("HandleColor").AddComponent<Image>();
        handle.transform.SetParent(root.transform);
        var slider = root.AddComponent<Slider>();
        slider.value = 0.5f;
        var selector = root.AddComponent<ColorSelector>();
        selector.dcanvas = new DCanvas();

        EngineLoop.Step();
        Assert.Equal(columns[2], selector.dcanvas.pen_color);
        Assert.Equal((Color)columns[2], handle.color);

        slider.value = 0.3f;
        EngineLoop.Step();
        Assert.Equal(columns[1], selector.dcanvas.pen_color);
    }

    [Fact]
    public void TracingCanvasFlagsAStrokeThatLeavesTheTemplate()
    {
        EngineLoop.Reset();
        // Template: only the left half of the picture is opaque.
        var template = new Texture2D(8, 8);
        var px = new Color32[64];
        for (int i = 0; i < px.Length; i++) px[i] = new Color32(0, 0, 0, (byte)(i % 8 < 4 ? 255 : 0));
        template.SetPixels32(px);
        var canvas = new DCanvas();
        canvas.Resize(16, 16);
        canvas.CreateTester(template);

        canvas.BeginStrokeF(new Vector2(0.1f, 0.2f));
        canvas.NextStrokeF(new Vector2(0.1f, 0.8f));
        Assert.False(canvas.err);
        Assert.True(canvas.getEval() > 0f);

        canvas.NextStrokeF(new Vector2(0.9f, 0.8f));
        Assert.True(canvas.err);
    }
}
