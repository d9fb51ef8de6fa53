/*
 * Runs bundled libraries through the game classes that use them. These cover ArabicSupport letter
 * shaping, a path-following loading animation, UI particles faded with LeanTween, iTween camera
 * walking and message sliding, and the Lean Touch zoom intro. Each test resets the engine and
 * wires components by hand, often on an inactive object so start-up sees the assigned fields. It
 * then steps frames at 60 a second and checks positions, colours or tween counts.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;

public class LibrariesTests
{
    [Fact]
    public void ArabicFixer_ShapesLettersByNeighboursAndReversesForDisplay()
    {
        EngineLoop.Reset();
        // سلام: initial sin, lam-alef final ligature, isolated mim; reversed for display.
        Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("\u0633\u0644\u0627\u0645"));
    }

    [Fact]
    public void ArabicFixer_MedialFormsHinduDigitsAndLatinRuns()
    {
        EngineLoop.Reset();
        // بيت 12 ok: initial ba, medial ya, final ta; digits become Hindu digits and keep their reading order.
        Assert.Equal("ok \u0661\u0662 \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A 12 ok"));
        // With both optional flags false, the ASCII digits stay as they are, while shaping and
        // reversal still happen; the defaults convert the digits.
        Assert.Equal("ok 12 \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A 12 ok", false, false));
    }

    [Fact]
    public void ArabicFixer_DropsTashkeelUnlessShownAndKeepsMarksAfterTheirLetters()
    {
        EngineLoop.Reset();
        // كَتَبَ
        string word = "\u0643\u064E\u062A\u064E\u0628\u064E";
        // The second argument decides whether the vowel marks survive: false drops all three, and
        // true keeps each one right after its shaped letter.
        Assert.Equal("\uFE90\uFE98\uFEDB", ArabicFixer.Fix(word, false, false));
        Assert.Equal("\uFE90\u064E\uFE98\u064E\uFEDB\u064E", ArabicFixer.Fix(word, true, false));
    }

    [Fact]
    public void LoadingDogRunFollowsItsPathFacingAheadAndLoops()
    {
        EngineLoop.Reset();
        var go = new GameObject("Dog");
        // The dog stays inactive while its path is assigned, so it starts with all three points.
        go.SetActive(false);
        var dog = go.AddComponent<LoadingDogRun>();
        dog.path = new[] { Point(0, 0, 0), Point(10, 0, 0), Point(10, 0, 10) };
        go.SetActive(true);
        // 210 frames at 60 a second is 3.5 s.
        EngineLoop.Run(210);    // half of the 7 s lap: the middle point
        Assert.InRange(Vector3.Distance(dog.transform.position, new Vector3(10, 0, 0)), 0f, 0.5f);
        // 360 frames in all is 6 s, which falls on the leg from (10,0,0) to (10,0,10).
        EngineLoop.Run(150);    // on the second leg, heading +z
        Assert.True(dog.transform.forward.z > 0.9f);
        // 435 frames in all is 7.25 s, past the 7 s lap, so the dog is back on the first leg near
        // (0,0,0).
        EngineLoop.Run(75);     // the lap ended and a new one began near the start
        Assert.True(dog.transform.position.x < 6f && dog.transform.position.z < 1f);
    }

    [Fact]
    public void ParticleSystemUIFadesItsParticlesOutWithLeanTween()
    {
        EngineLoop.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(100, 100);   // lifetime 1 s
        var burst = new GameObject("Burst", typeof(RectTransform));
        burst.transform.SetParent(canvas.transform);
        // The burst stays inactive until its settings and particle template child are in place.
        burst.SetActive(false);
        var system = burst.AddComponent<ParticleSystemUI>();
        system.startOnAwake = true;
        system.amount = 2;
        system.colors = new[] { Color.red };
        var template = new GameObject("Particle", typeof(RectTransform), typeof(Image), typeof(UIParticleFX));
        template.transform.SetParent(burst.transform);
        burst.SetActive(true);
        // 31 frames ≈ 0.52 s of the 1 s lifetime, and an alpha near 0.5 fits a linear fade.
        EngineLoop.Run(31);
        var images = burst.GetComponentsInChildren<Image>();
        Assert.Equal(2, images.Length);
        Assert.InRange(images[0].color.a, 0.4f, 0.6f);
        EngineLoop.Run(31);
        // After 62 frames (≈ 1.03 s) the fade must have ended at white with zero alpha, not at the
        // red the system was given.
        Assert.Equal(new Color(1, 1, 1, 0), images[1].color);
    }

    [Fact]
    public void PetCameraWalkerWalksAheadOnDoubleClickThenStopsItsTweens()
    {
        EngineLoop.Reset();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var walker = camera.gameObject.AddComponent<PetCameraWalker>();
        walker.walkTime = 1f;
        walker.walkBounceEffect = true;
        // One frame starts the walker before any input.
        EngineLoop.Step();
        Input.mousePosition = new Vector3(300, 200, 0);
        // Press, release, press, release on four frames makes a double click at the cursor.
        foreach (bool pressed in new[] { true, false, true, false })
        {
            Input.SetMouseButton(0, pressed);
            EngineLoop.Step();
        }
        Assert.Equal(1, iTween.Count(walker.gameObject));    // the bounce; one, though asked for every frame
        // All tweens must end within 600 frames (10 s), after which the camera has walked forward
        // to a z between 1.5 and 2.
        Assert.True(EngineLoop.RunUntil(() => iTween.Count(walker.gameObject) == 0, 600));
        Assert.InRange(walker.transform.position.z, 1.5f, 2f);
    }

    [Fact]
    public void UINPCMessageSlidesUpWithITweenThenDownAndItsCompletionPutsItAtTheBottom()
    {
        EngineLoop.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        var screen = new GameObject("CanvasGeneralElementsApp").AddComponent<RectTransform>();
        // A portrait 900x1600 general canvas, wired the same way as ScreenOf in the joins tests.
        screen.sizeDelta = new Vector2(900, 1600);
        new GameObject("ViewManager").AddComponent<ViewManager>().canvasGeneralElementsApp = screen.gameObject;
        var go = new GameObject("NPCMessage", typeof(RectTransform));
        // The message stays inactive until every field it uses is assigned.
        go.SetActive(false);
        var message = go.AddComponent<UINPCMessage>();
        message.contRect = new GameObject("Container").AddComponent<RectTransform>();
        message.canvasGroup = go.AddComponent<CanvasGroup>();
        message.bannerMessage = new GameObject("Banner").AddComponent<RectTransform>();
        message.textMessage = new GameObject("Text").AddComponent<Text>();
        message.textRect = message.textMessage.rectTransform;
        message.imageBanner = new GameObject("BannerImage").AddComponent<FreeModifier>();
        message.triangleLeft = new GameObject("Left");
        message.triangleRight = new GameObject("Right");
        go.SetActive(true);
        EngineLoop.Step();

        message.ShowMessage(0.5f);
        EngineLoop.Run(25);     // the 0.4 s slide up
        var rect = (RectTransform)message.transform;
        // At the top of its slide, the message must sit 1.1 container heights up.
        Assert.Equal(new Vector2(0, message.contRect.rect.height * 1.1f), rect.anchoredPosition);
        // Moving the container off zero and waiting for it to return covers the slide down. Its
        // completion must leave the message at zero and no longer displayed.
        message.contRect.anchoredPosition = new Vector2(0, 50);
        Assert.True(EngineLoop.RunUntil(() => message.contRect.anchoredPosition == Vector2.zero, 120));
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        Assert.False(message.msgDisplayed);
    }

    [Fact]
    public void UIWorldViewZoomIntroZoomsTheCameraInDownToItsMinimum()
    {
        EngineLoop.Reset();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var zoom = camera.gameObject.AddComponent<Lean.Touch.LeanCameraZoom>();
        var intro = new GameObject("Intro");
        intro.SetActive(false);
        intro.AddComponent<UIWorldViewZoomIntro>().leanZoom = zoom;
        // The zoom goes 30 field-of-view degrees a second, so after 60 frames (1 s) it must be 30
        // below ZoomMax, give or take one.
        intro.GetComponent<UIWorldViewZoomIntro>().speed = 30f;
        intro.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(zoom.ZoomMax, camera.fieldOfView);
        EngineLoop.Run(60);
        Assert.InRange(camera.fieldOfView, zoom.ZoomMax - 31f, zoom.ZoomMax - 29f);
        // 180 frames in all must be enough for the field of view to reach ZoomMin and rest there.
        EngineLoop.Run(120);
        Assert.Equal(zoom.ZoomMin, camera.fieldOfView);
    }

    /// <summary>
    /// A bare transform used as a path point.
    /// </summary>
    static Transform Point(float x, float y, float z)
    {
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, y, z);
        return point;
    }
}
