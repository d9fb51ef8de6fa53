using UnityEngine;
using UnityEngine.Host;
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
}
