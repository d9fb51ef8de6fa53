/*
 * Checks single UI components on their own. Scene<T> has EngineLoop's scene builder put the given
 * components on one Canvas root with an EventSystem, loads that scene, runs two frames and returns
 * the first component of type T. Tests then send pointer events through ExecuteEvents or run
 * frames, and assert on scale, position, text or time scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    // Builds a one-root scene as the scene loader would (serialized fields filled, then Awake), and runs Start.
    static T Scene<T>(System.Action<GameObject> build) where T : Component
    {
        EngineLoop.Reset();
        // The builder runs when the scene loads; each test's callback gets a Canvas root that
        // already has an EventSystem, so EventSystem.current is set for the pointer events.
        EngineLoop.SceneBuilder = name => { var root = new GameObject("Canvas", typeof(RectTransform)); root.AddComponent<EventSystem>(); build(root); };
        SceneManager.LoadScene("UiTest");
        EngineLoop.Run(2);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Sends the click straight to the component's object, bypassing raycasts, so no camera or
    /// layout is needed.
    /// </summary>
    static void Click(Component target) =>
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

    [Fact]
    public void ClickOnTheSpeedButtonRaisesGameSpeedUntilTheContinueButtonDisablesIt()
    {
        var scaler = Scene<TimeScalerForDebug>(root =>
        {
            root.AddComponent<Button>();
            root.AddComponent<Text>();
            root.AddComponent<TimeScalerForDebug>();
            root.AddComponent<UIButtonContinue>();
        });
        // Two clicks give 3x, so starting from 1 each click adds one to Time.timeScale.
        Click(scaler.m_button);
        Click(scaler.m_button);
        Assert.Equal(3f, Time.timeScale);
        Assert.Equal("3x Speed.", scaler.m_textInfo.text);

        // Once the continue button is disabled, a further click changes nothing and the text stays
        // at 3x.
        Object.FindObjectOfType<UIButtonContinue>().DisableButtonContinue();
        Click(scaler.m_button);
        Assert.Equal("3x Speed.", scaler.m_textInfo.text);
    }

    [Fact]
    public void TypedDateIsShownThroughTheMask()
    {
        var masked = Scene<MaskedInputField>(root =>
        {
            root.AddComponent<InputField>();
            root.AddComponent<MaskedInputField>();
            new GameObject("Output", typeof(RectTransform), typeof(Text)).transform.SetParent(root.transform, false);
        });
        var field = masked.GetComponent<InputField>();
        field.onValueChanged.AddListener(masked.OnValueChanged); // the scene's listener
        // Four digits fill day and month, while the unfilled part keeps its # placeholder, giving
        // 12/03/#.
        field.text = "1203";
        Assert.Equal("12/03/#", masked.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void PasswordFieldMasksTheTypedTextUntilShown()
    {
        var password = Scene<UIInputFieldPassword>(root => root.AddComponent<UIInputFieldPassword>());
        password.field.textComponent = password.field.gameObject.AddComponent<Text>();
        password.field.text = "secret";
        password.SetPasswordHide();
        Assert.Equal("******", password.field.textComponent.text);
        password.ChageVisibilityPassword();
        Assert.Equal("secret", password.field.textComponent.text);
        Assert.Same(password.eyeHide, password.imgEye.sprite);
    }

    [Fact]
    public void TrafficLightRaisesItsChangeEventOnEachToggle()
    {
        var light = Scene<TileTrafficLightpost>(root => root.AddComponent<TileTrafficLightpost>());
        int changes = 0;
        light.lightsChangeEvent.AddListener(() => changes++);
        bool green = light.IsGreen();
        // light.time seconds at 60 frames per second, rounded up, plus one frame to get past the
        // switch: a time of 2.5 gives 151 frames.
        int period = Mathf.CeilToInt(light.time * 60) + 1;
        EngineLoop.Run(period);
        Assert.Equal(1, changes);
        Assert.NotEqual(green, light.IsGreen());
        EngineLoop.Run(period);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void PressOnAScaleButtonGrowsItAndReportsThePress()
    {
        var button = Scene<ScaleOnClick>(root => root.AddComponent<ScaleOnClick>());
        ScaleOnClick pressed = null;
        button.actionOnPointerDown = b => pressed = b;
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        // Twenty frames let the press animation reach its enlarged scale of 1.2.
        EngineLoop.Run(20);
        Assert.Same(button, pressed);
        Assert.Equal(1.2f, button.transform.localScale.x, 3);
    }

    [Fact]
    public void DraggedCardFollowsThePointerAndEasesBackToItsSlotWhenReleased()
    {
        var card = Scene<UICardOrderSequence>(root =>
            new GameObject("Card", typeof(RectTransform), typeof(UICardOrderSequence)).transform.SetParent(root.transform, false));
        var pointer = new PointerEventData(EventSystem.current) { position = new Vector2(300, 200) };
        ExecuteEvents.Execute(card.gameObject, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(card.gameObject, pointer, ExecuteEvents.dragHandler);
        EngineLoop.Run(10);
        // After ten frames the card sits on the pointer's screen position (300, 200).
        Assert.True(Vector3.Distance(new Vector3(300, 200, 0), card.transform.position) < 0.01f);

        ExecuteEvents.Execute(card.gameObject, pointer, ExecuteEvents.pointerUpHandler);
        // 120 frames after release the card has eased back to within one unit of its slot's
        // origin.
        EngineLoop.Run(120);
        Assert.True(card.transform.localPosition.magnitude < 1f);
    }
}
