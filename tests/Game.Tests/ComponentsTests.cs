using UnityEngine;
using UnityEngine.Host;
using Xunit;

public class ComponentsTests
{
    static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    [Fact]
    public void Drag2TargetRefusesAGrabThenReachesItsTargetOnceAccepted()
    {
        EngineLoop.Reset();
        MainCamera();
        var target = new GameObject("TableTarget").transform;
        target.position = new Vector3(3, 0, 0);
        var ingredient = new GameObject("ingredient");
        var drag = ingredient.AddComponent<Drag2Target>();
        bool evaluating = true, reached = false;
        drag.onTargetGrab = () => !evaluating;
        drag.target = target;
        drag.onTargetReach = () => reached = true;
        EngineLoop.Step();

        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ingredient.SendMessage("OnMouseDown");
        Input.mousePosition += new Vector3(Screen.width / 2f, 0, 0);
        EngineLoop.Run(2);
        Assert.Equal(Vector3.zero, ingredient.transform.position);

        evaluating = false;
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ingredient.SendMessage("OnMouseDown");
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.position);
        EngineLoop.Run(2);
        Assert.True(reached);
        Assert.True(Vector3.Distance(ingredient.transform.position, target.position) < 0.01f);
    }

    [Fact]
    public void Drag2TargetReleasedShortOfTheTargetGoesBack()
    {
        EngineLoop.Reset();
        MainCamera();
        var target = new GameObject("TableTarget").transform;
        target.position = new Vector3(3, 0, 0);
        var drag = new GameObject("ingredient").AddComponent<Drag2Target>();
        drag.target = target;
        bool reached = false;
        drag.onTargetReach = () => reached = true;
        EngineLoop.Step();

        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        drag.SendMessage("OnMouseDown");
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, 1, 0));
        EngineLoop.Step();
        Assert.True(drag.transform.position.y > 0.9f);
        drag.SendMessage("OnMouseUp");
        Assert.False(reached);
        Assert.Equal(Vector3.zero, drag.transform.position);
    }

    [Fact]
    public void TransformKeyPointsCallsBackWhenTheCameraArrives()
    {
        EngineLoop.Reset();
        var cameraControl = new GameObject("camera").AddComponent<TransformKeyPoints>();
        var view = new GameObject("view").transform;
        view.position = new Vector3(0, 2, 5);
        view.rotation = Quaternion.Euler(0, 90, 0);
        int calls = 0;
        cameraControl.SetTarget(view);
        cameraControl.onReachTarget = () => calls++;

        EngineLoop.Run(30);
        Assert.Equal(0, calls);
        Assert.True(EngineLoop.RunUntil(() => calls == 1, 120));
        Assert.Equal(view.position, cameraControl.transform.position);
        EngineLoop.Run(10);
        Assert.Equal(1, calls);
    }
}
