/*
 * Game components are driven through EngineLoop, whose world lives in statics, so each test begins
 * with EngineLoop.Reset or GameHost.Fresh, then builds GameObjects, steps frames and asserts on
 * their state. The frame counts work out at 60 frames per second: the 60-degrees-a-second Rotator
 * turns about 30 degrees in 30 frames. OrientationField builds the orientation field twice in one
 * test, and only the engine is reset between the builds, so the saved choice carries over.
 */
using System.Collections.Generic;
using BrideLor.DeepLink;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;

// Game classes that build on the engine core alone, driven by the loop the way the game runs them.
public class CoreTests
{
    [Fact]
    public void CameraPositionsMovesAtStartAndBackOnDisable()
    {
        EngineLoop.Reset();
        var cam = new GameObject("Main Camera").AddComponent<CameraPositions>();
        // Entry i is at x = i + 1, so each slot is told apart by x. CAMERA_POSITION_3 is expected
        // at x = 3, and the first entry, x = 1, once the component is disabled.
        for (int i = 0; i < 5; i++) cam.positions[i] = new Vector3(i + 1, 0, 0);
        cam.cameraPosition = CameraPositions.CAMERA_POSITION.CAMERA_POSITION_3;
        Assert.Equal(Vector3.zero, cam.transform.position);
        // The move comes with the first frame, not with AddComponent, as the zero position before
        // the step shows.
        EngineLoop.Step();
        Assert.Equal(new Vector3(3, 0, 0), cam.transform.position);
        cam.enabled = false;
        Assert.Equal(new Vector3(1, 0, 0), cam.transform.position);
    }

    [Fact]
    public void AnimateScaleUpDownGrowsThenShrinksAfterItsSeconds()
    {
        EngineLoop.Reset();
        var anim = new GameObject("Star").AddComponent<AnimateScaleUpDown>();
        anim.scaleSizeTarget = 2f;
        anim.secondsToTarget = 1f;
        anim.secondsToOrigin = 1f;
        // SendMessage calls the method by its name. Thirty frames is half a second, halfway from
        // scale 1 to 2, so x is near 1.5. Thirty-one more frames pass the one second, and the
        // shrink back starts.
        anim.SendMessage("PlayBothAnimations");
        EngineLoop.Run(30);
        Assert.True(anim.goToTarget);
        Assert.InRange(anim.transform.localScale.x, 1.45f, 1.55f);
        EngineLoop.Run(31);
        Assert.True(anim.goToOrigin);
        Assert.True(EngineLoop.RunUntil(() => !anim.goToOrigin, 120));
        // The end scale must be exactly 1, not close to it.
        Assert.Equal(1f, anim.transform.localScale.x);
    }

    [Fact]
    public void AnimateInitRotationTurnsOverItsDurationThenRemovesItself()
    {
        EngineLoop.Reset();
        var go = new GameObject("Sign");
        var rot = go.AddComponent<AnimateInitRotation>();
        rot.duration = 0.5f;
        rot.rotation = new Vector3(0, 90, 0);
        rot.destroyScriptOnFinish = true;
        // Fifteen frames is 0.25 s, half of the 0.5 s duration, so about 45 of the 90 degrees.
        EngineLoop.Run(15);
        Assert.InRange(go.transform.eulerAngles.y, 40f, 50f);
        // The destroyed component compares equal to null through the engine's overloaded ==, while
        // its GameObject lives on.
        Assert.True(EngineLoop.RunUntil(() => rot == null, 60));
        Assert.True(go != null);
        Assert.InRange(go.transform.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void EyeBlinkerCloneBlinksItsOwnEyes()
    {
        EngineLoop.Reset();
        var face = new GameObject("Face");
        var eye = new GameObject("Eye");
        eye.transform.SetParent(face.transform);
        var blinker = face.AddComponent<EyeBlinker>();
        blinker.eyes = new[] { eye.transform };
        blinker.blinkTimeRange = new Vector2(0.1f, 0.2f);
        // The face is made inactive before it is cloned, so the clone first wakes when it is
        // activated.
        face.SetActive(false);

        var clone = Object.Instantiate(blinker);
        clone.gameObject.SetActive(true);
        Assert.Equal("Face(Clone)", clone.name);
        // The clone's eyes reference points at the clone's own child, not at the original eye.
        Assert.Same(clone.transform.GetChild(0), clone.eyes[0]);
        // A blink time of 0.1 to 0.2 s is 6 to 12 frames, so 20 frames is enough for the first
        // blink to start.
        EngineLoop.Run(20);
        Assert.NotEqual(Vector3.one, clone.eyes[0].localScale);
        Assert.Equal(Vector3.one, eye.transform.localScale);
    }

    [Fact]
    public void JoystickFollowsTheMouseWithinItsRadiusUntilRelease()
    {
        EngineLoop.Reset();
        var pad = new GameObject("Joystick");
        // The pad stays inactive until the ball is set, since activation resets the ball from 0.5
        // to zero.
        pad.SetActive(false);
        pad.transform.position = new Vector3(5, 5, 0);
        var joystick = pad.AddComponent<Joystick>();
        joystick.ball = new GameObject("Ball").AddComponent<RectTransform>();
        joystick.ball.SetParent(pad.transform, false);
        joystick.ball.localPosition = new Vector3(0.5f, 0, 0);
        joystick.maxMovRadius = 1f;
        pad.SetActive(true);
        Assert.Equal(Vector3.zero, joystick.ball.localPosition);

        Input.mousePosition = new Vector3(100, 100, 0);
        Input.SetMouseButton(0, true);
        joystick.StartDrag();
        EngineLoop.Step();
        // The mouse moves (3, 4) from the press point, a length of 5. Scaled to the radius of 1,
        // this gives X = 3/5 = 0.6 and Y = 4/5 = 0.8.
        Input.mousePosition = new Vector3(103, 104, 0);
        EngineLoop.Step();
        Assert.Equal(0.6f, joystick.X, 3);
        Assert.Equal(0.8f, joystick.Y, 3);
        // Releasing the button sets the axes and the ball back to zero on the next frame.
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
        Assert.Equal(0f, joystick.X);
        Assert.Equal(Vector3.zero, joystick.ball.localPosition);
    }

    [Fact]
    public void CoinsInWorldRoundTripsThroughJson()
    {
        EngineLoop.Reset();
        var world = new CoinsInWorld { year = 2024, month = 5, hour = 7 };
        var land = new CoinsInLand("forest");
        land.positions.Add(new Vector3(1.5f, 0, -2));
        world.coins.Add(land);

        var back = JsonUtility.FromJson<CoinsInWorld>(JsonUtility.ToJson(world));
        Assert.Equal(2024, back.year);
        Assert.Equal(7, back.hour);
        Assert.Equal("forest", back.coins[0].land);
        Assert.Equal(new Vector3(1.5f, 0, -2), back.coins[0].positions[0]);

        // Unknown keys are skipped, even a nested array holding an object, and a missing coins
        // list reads back as empty, not null.
        var partial = JsonUtility.FromJson<CoinsInWorld>("{\"month\":3,\"unknown\":[1,{\"a\":2}]}");
        Assert.Equal(3, partial.month);
        Assert.Empty(partial.coins);
    }

    [Fact]
    public void SafeLogKeepsJsonEntriesAcrossLoads()
    {
        EngineLoop.Reset();
        var file = System.IO.Path.Combine(Application.persistentDataPath, "core_test_log.json");
        // The file is deleted first, so entries from an earlier run don't add to the two expected.
        System.IO.File.Delete(file);
        new SafeLog<InventoryItem>(file, SafeLogType.FMT_JSON).AddEntry(new InventoryItem { id = "hat", quantity = 2 });
        new SafeLog<InventoryItem>(file, SafeLogType.FMT_JSON).AddEntry(new InventoryItem { id = "ball", quantity = 1 });

        var items = new SafeLog<InventoryItem>(file, SafeLogType.FMT_JSON).Load();
        Assert.Equal(new[] { "hat", "ball" }, items.ConvertAll(i => i.id));
        Assert.Equal(2, items[0].quantity);
        // A file cut off mid-write is not read as empty and overwritten by the next entry.
        string cut = System.IO.File.ReadAllText(file)[..20];
        // Only the first 20 characters are kept, leaving JSON that can't be parsed.
        System.IO.File.WriteAllText(file, cut);
        Assert.ThrowsAny<System.Exception>(() => new SafeLog<InventoryItem>(file, SafeLogType.FMT_JSON).AddEntry(new InventoryItem { id = "cap" }));
        Assert.Equal(cut, System.IO.File.ReadAllText(file));
    }

    [Fact]
    public void AScriptThatThrowsIsLoggedAndTheFrameGoesOn()
    {
        EngineLoop.Reset();
        // This Joystick has no ball, so its start-up throws. The error is logged, and the Rotator
        // added next still turns.
        new GameObject("Joystick").AddComponent<Joystick>();
        var rotator = new GameObject("Wheel").AddComponent<Rotator>();
        rotator.axis = Vector3.up;
        rotator.speed = 60f;
        Assert.Contains(EngineLoop.Errors, e => e.Contains("NullReferenceException"));
        EngineLoop.Run(30);
        Assert.InRange(rotator.transform.eulerAngles.y, 29.5f, 30.5f);
    }

    [Fact]
    public void DeepLinkListenerAtTheRootOutlivesASceneLoad()
    {
        EngineLoop.Reset();
        // The builder fills a scene by name when it loads; every scene but MainApp loads empty.
        EngineLoop.SceneBuilder = name =>
        {
            if (name != "MainApp") return;
            new GameObject("DeepLink").AddComponent<DeepLinkListener>();
            var panel = new GameObject("Panel");
            new GameObject("NestedLink").AddComponent<DeepLinkListener>().transform.SetParent(panel.transform);
        };
        SceneManager.LoadScene("MainApp");
        EngineLoop.Run(2);
        var root = GameObject.Find("DeepLink").GetComponent<DeepLinkListener>();
        var nested = GameObject.Find("NestedLink").GetComponent<DeepLinkListener>();
        string opened = null;
        root.urlOpenedEvent.AddListener(url => opened = url);

        // The scene load destroys the scene's objects. The listener at the root survives it, and
        // the one under Panel doesn't.
        SceneManager.LoadScene("MenuHouses");
        EngineLoop.Step();
        Assert.Equal("MenuHouses", SceneManager.GetActiveScene().name);
        Assert.True(root != null);
        Assert.True(nested == null);
        // URLOpened is reached by message name, and the event hands the whole URL on.
        root.SendMessage("URLOpened", "app://open?child=7");
        Assert.Equal("app://open?child=7", opened);
    }

    [Fact]
    public void ExecDelayedRunsAfterItsDelayUnlessItsBehaviourGoesFirst()
    {
        EngineLoop.Reset();
        var kept = new GameObject("Kept").AddComponent<Rotator>();
        var gone = new GameObject("Gone").AddComponent<Rotator>();
        int ran = 0;
        // Both actions wait 0.5 s, 30 frames. Gone is destroyed before then, so its +10 never
        // runs: 29 frames leave 0 and 31 leave 1, not 11.
        kept.ExecDelayed(() => ran++, 0.5f);
        gone.ExecDelayed(() => ran += 10, 0.5f);
        Object.Destroy(gone.gameObject);
        EngineLoop.Run(29);
        Assert.Equal(0, ran);
        EngineLoop.Run(2);
        Assert.Equal(1, ran);
    }

    [Fact]
    public void OrientationChoiceIsSavedAndMarkedOnTheNextVisit()
    {
        // Fresh gives a new data folder, so nothing is saved yet and no option starts marked.
        GameHost.Fresh();
        var first = OrientationField();
        EngineLoop.Step();
        Assert.False(first.checkmarks[0].circleActived.activeSelf);
        // Option 1, the first checkmark (as the second visit shows), sets landscape at once.
        first.Touch(1);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

        // Only the engine is reset, not the data folder, so the saved choice is read again.
        EngineLoop.Reset();
        var second = OrientationField();
        EngineLoop.Step();
        Assert.True(second.checkmarks[0].circleActived.activeSelf);
        Assert.False(second.checkmarks[1].circleActived.activeSelf);
    }

    /// <summary>
    /// Two checkmarks are made, numbered 1 and 2, each with its own circle. Start runs on the
    /// caller's next step.
    /// </summary>
    static UIAccountFieldCheckmarkOrientation OrientationField()
    {
        var field = new GameObject("Orientation").AddComponent<UIAccountFieldCheckmarkOrientation>();
        field.checkmarks = new List<UICircleCheckmark>();
        for (int n = 1; n <= 2; n++)
        {
            var check = new GameObject("Option" + n).AddComponent<UICircleCheckmark>();
            check.numOption = n;
            check.circleActived = new GameObject("Circle" + n);
            field.checkmarks.Add(check);
        }
        return field;
    }
}
