/*
 * Tests the game's Unity components on a host engine loop, one fact per component behaviour. Each
 * test calls EngineLoop.Reset, builds bare GameObjects holding only what the component needs, then
 * drives it with SendMessage, Input fields, pointer events and EngineLoop steps. It then checks
 * transforms, active flags or callback counts. Pointer-to-world tests rely on the MainCamera
 * helper, and several frame-count checks hold together only if 30 steps span half a second of game
 * time.
 */
using UnityEngine;
using UnityEngine.Host;
using Xunit;

public class ComponentsTests
{
    /// <summary>
    /// Creates the camera that pointer-driven components convert screen points through; the
    /// "MainCamera" tag is what makes Camera.main return it.
    /// </summary>
    static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        // At z = -10, objects at z = 0 sit 10 units in front, and the screen centre maps to the
        // world origin.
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
        // The grab check returns false while evaluating is true, so the first press must be
        // refused and the second accepted.
        drag.onTargetGrab = () => !evaluating;
        drag.target = target;
        drag.onTargetReach = () => reached = true;
        // One step before any input lets the component initialise at its start position, the
        // origin.
        EngineLoop.Step();

        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ingredient.SendMessage("OnMouseDown");
        // The pointer moves half a screen right, yet after two frames the ingredient must still be
        // at the origin, because the grab was refused.
        Input.mousePosition += new Vector3(Screen.width / 2f, 0, 0);
        EngineLoop.Run(2);
        Assert.Equal(Vector3.zero, ingredient.transform.position);

        evaluating = false;
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ingredient.SendMessage("OnMouseDown");
        // Placing the pointer on the target's own screen point lets the drag land within 0.01 of
        // (3, 0, 0) in two frames.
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
        // Dragging toward world (0, 1, 0) keeps the piece well short of the target at (3, 0, 0).
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, 1, 0));
        EngineLoop.Step();
        Assert.True(drag.transform.position.y > 0.9f);
        // The release is checked at once, with no frame stepped, so the return to the origin and
        // the missing reach callback must both happen inside OnMouseUp.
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
        // The callback is assigned after SetTarget, so the component must read onReachTarget when
        // it arrives, not when the target is set.
        cameraControl.SetTarget(view);
        cameraControl.onReachTarget = () => calls++;

        // Thirty frames are too few to arrive; the camera must then reach the exact view position
        // within 120 more frames.
        EngineLoop.Run(30);
        Assert.Equal(0, calls);
        Assert.True(EngineLoop.RunUntil(() => calls == 1, 120));
        Assert.Equal(view.position, cameraControl.transform.position);
        // Ten extra frames parked on the target must not fire the callback a second time.
        EngineLoop.Run(10);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void TotemFiresOnceWhenItsActivatorEntersItsTrigger()
    {
        EngineLoop.Reset();
        var totem = new GameObject("totem").AddComponent<TotemController>();
        // The test expects this call to leave a trigger BoxCollider on the totem.
        totem.SetColliderValues(new Vector3(4, 8, 4), Vector3.zero);
        var companion = new GameObject("companion");
        var wheel = new GameObject("wheel").AddComponent<BoxCollider>();
        // The wheel's collider sits on a child of the activator, so entries are matched through
        // the collider's parent chain, not only its own object.
        wheel.transform.SetParent(companion.transform);
        var dog = new GameObject("dog").AddComponent<BoxCollider>();
        int activations = 0;
        totem.actionOnTriggerEnter = () => activations++;
        totem.activator = companion;

        Assert.True(totem.GetComponent<BoxCollider>().isTrigger);
        // The dog is not under the activator, so its entry must be ignored.
        totem.SendMessage("OnTriggerEnter", dog);
        Assert.Equal(0, activations);
        totem.SendMessage("OnTriggerEnter", wheel);
        // A repeated entry by the same wheel must not count again; the totem fires once.
        totem.SendMessage("OnTriggerEnter", wheel);
        Assert.Equal(1, activations);
    }

    /// <summary>
    /// Builds a shape with only the expression set, leaving the judging to the arm.
    /// </summary>
    static EmotionShape3D Shape(FaceExpression expression)
    {
        var shape = new GameObject("emotion").AddComponent<EmotionShape3D>();
        shape.expression = expression;
        return shape;
    }

    [Fact]
    public void RoboticArmJudgesACaughtShapeByTheEmotionTypeAsked()
    {
        EngineLoop.Reset();
        var arm = new GameObject("robot");
        var finger = new GameObject("finger").AddComponent<BoxCollider>();
        finger.transform.SetParent(arm.transform);
        var robot = arm.AddComponent<RoboticArmController>();
        // With the arm disabled, the first trigger entry below must not produce a selection.
        robot.enabled = false;
        GameObject correct = null, wrong = null;
        robot.correctSelection = o => correct = o;
        robot.wrongSelection = o => wrong = o;
        robot.emotionType = EmotionType.NEGATIVE;
        var sad = Shape(FaceExpression.SAD);
        var surprised = Shape(FaceExpression.SURPRISED);

        // The sphere collider added here is the one fetched again when the arm is enabled.
        robot.SendMessage("OnTriggerEnter", sad.gameObject.AddComponent<SphereCollider>());
        Assert.Null(correct);

        robot.enabled = true;
        // Once the fingers are active, a sad shape counts as correct for NEGATIVE, and the catch
        // must switch the finger collider off.
        robot.ActivateFingersColliders(true);
        robot.SendMessage("OnTriggerEnter", sad.GetComponent<Collider>());
        Assert.Same(sad.gameObject, correct);
        Assert.False(finger.enabled);
        // Sent directly while the fingers are already off, so the judgement must not depend on
        // finger colliders; surprised counts as wrong for NEGATIVE.
        robot.SendMessage("OnTriggerEnter", surprised.gameObject.AddComponent<SphereCollider>());
        Assert.Same(surprised.gameObject, wrong);
    }

    [Fact]
    public void PetFindsItsSoundsByName()
    {
        EngineLoop.Reset();
        var pet = new GameObject("dog").AddComponent<PetRealistic>();
        var bark = new AudioClip { name = "bark" };
        var info = new AudioClip { name = "pet_info_dog" };
        // The test relies on AddComponent<PetRealistic> also adding a SoundsHandler, whose sounds
        // list is filled here.
        pet.GetComponent<SoundsHandler>().sounds.AddRange(new[] { info, bark });

        Assert.Same(bark, pet.GetSound("bark"));
        Assert.Same(info, pet.GetSound("pet_info_dog"));
        // Lookup is by clip name; a name with no clip returns null.
        Assert.Null(pet.GetSound("meow"));
    }

    [Fact]
    public void FadstroyFadesItsObjectThenRemovesItAfterItsSeconds()
    {
        EngineLoop.Reset();
        var cap = new GameObject("capsule");
        // The renderer gets its own Material, whose colour alpha is the fade being measured.
        var material = cap.AddComponent<MeshRenderer>().material = new Material();
        var fade = cap.AddComponent<Fadstroy>();

        // With one second to live, 30 frames must leave alpha between 0.3 and 0.7 and 65 frames
        // must see the object destroyed.
        fade.Kill(1f);
        EngineLoop.Run(30);
        Assert.True(cap != null);
        Assert.InRange(cap.GetComponent<MeshRenderer>().material.color.a, 0.3f, 0.7f);
        EngineLoop.Run(35);
        // Unity's overloaded equality makes a destroyed GameObject compare equal to null.
        Assert.True(cap == null);
    }

    [Fact]
    public void TouchWaveGrowsAndGoes()
    {
        EngineLoop.Reset();
        var wave = new GameObject("TouchWave");
        wave.AddComponent<TouchWave>();
        // Twenty frames must grow the wave past 1.5 on x, and sixty in total must destroy it.
        EngineLoop.Run(20);
        Assert.True(wave.transform.localScale.x > 1.5f);
        EngineLoop.Run(40);
        Assert.True(wave == null);
    }

    [Fact]
    public void WordBannerHighlightsTheLetterWhateverItsCase()
    {
        EngineLoop.Reset();
        var banner = new GameObject("worldBar").AddComponent<RectTransform>().gameObject;
        var bar = banner.AddComponent<WorldByLetter>();
        bar.word = new GameObject("text").AddComponent<UnityEngine.UI.Text>();
        bar.letterColor = Color.red;

        // The letter is passed lower case but matches the upper-case A twice; Color.red is written
        // as the rich-text tag #FF0000.
        bar.SetWorld("ANA", "a");
        bar.SetPosition(new Vector2(0, -200));
        Assert.Equal("<color=#FF0000>A</color>N<color=#FF0000>A</color>", bar.word.text);
        Assert.Equal(new Vector2(0, -200), banner.GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void AnswerButtonGrowsInBeatsRestsAndLeavesAnimated()
    {
        EngineLoop.Reset();
        var button = new GameObject("button").AddComponent<ButtonBasicsAnimations.ButtonBasicsAnimations>();
        EngineLoop.Step();
        // After one frame the button starts below half size, then within 100 frames it must beat
        // past 1.02.
        Assert.True(button.transform.localScale.x < 0.5f);
        EngineLoop.Run(40);
        Assert.True(EngineLoop.RunUntil(() => button.transform.localScale.x > 1.02f, 60));

        // SetIdleStatic snaps the scale straight back to one, without any frame stepped.
        button.SetIdleStatic();
        Assert.Equal(Vector3.one, button.transform.localScale);
        button.SetIdleHeartbeat();
        // Heartbeat idling is switched on again before DestroyAnimated, which must still remove
        // the button within 60 frames.
        button.DestroyAnimated();
        Assert.True(EngineLoop.RunUntil(() => button == null, 60));
    }

    [Fact]
    public void DraggedLabelGoesHomeAfterItsDrop()
    {
        EngineLoop.Reset();
        var label = new GameObject("HEAD").AddComponent<RectTransform>();
        var drag = label.gameObject.AddComponent<UniversalDragNDrop>();
        label.position = new Vector3(100, 50, 0);
        // Records (100, 50, 0) as the home the label returns to after a drop.
        drag.SetInitialPositionCurrent();
        var e = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(110, 60) };

        // The press at (110, 60) sits (10, 10) from the label, so a drag to (300, 400) must place
        // it at (290, 390), keeping that offset.
        drag.OnBeginDrag(e);
        e.position = new Vector2(300, 400);
        drag.OnDrag(e);
        Assert.Equal(new Vector3(290, 390, 0), label.position);
        // Ending the drag sends the label back to the recorded home.
        drag.OnEndDrag(e);
        Assert.Equal(new Vector3(100, 50, 0), label.position);
    }

    [Fact]
    public void BoundedPieceStaysInsideItsBox()
    {
        EngineLoop.Reset();
        MainCamera();
        var box = new GameObject("limitBox").AddComponent<BoxDomain>();
        // The piece starts at the origin inside this 1×1×1 box.
        box.size = new Vector3(1, 1, 1);
        var piece = new GameObject("piece").AddComponent<BoundedDrag>();
        piece.limit = box;

        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        piece.SendMessage("OnMouseDown");
        // The pointer goes to the right screen edge, far beyond the box, yet the piece must stop
        // at x = 1.
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f, 0);
        EngineLoop.Step();
        Assert.Equal(1f, piece.transform.position.x, 3);
        piece.SendMessage("OnMouseUp");
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        EngineLoop.Step();
        // After release, moving the pointer back to the centre must leave the piece where it was.
        Assert.Equal(1f, piece.transform.position.x, 3);
    }

    [Fact]
    public void SmallFarResidueKeepsATouchableSphere()
    {
        EngineLoop.Reset();
        MainCamera();
        var residue = new GameObject("bottle");
        // The bottle is 30 units from the camera at z = -10.
        residue.transform.position = new Vector3(0, 0, 20);
        var hl = new GameObject("highlight");
        hl.transform.SetParent(residue.transform);
        var ssc = residue.AddComponent<SSSCollider>();
        ssc.hl = hl;
        ssc.min_radius = 0.3f;
        var sphere = residue.AddComponent<SphereCollider>();
        sphere.radius = 0.5f;
        hl.transform.localScale = Vector3.one;

        EngineLoop.Step();
        // With a minimum radius of 0.3 and distance 30: 0.3 × 30 × tan 30° ≈ 0.3 × 30 × 0.5774 ≈
        // 5.196, so the sphere grows from 0.5 to about 5.196.
        float needed = 0.3f * 30 * Mathf.Tan(30 * Mathf.Deg2Rad);
        Assert.Equal(needed, sphere.radius, 3);
        // The highlight scales by the same ratio the sphere grew: 5.196 / 0.5 ≈ 10.39.
        Assert.Equal(needed / 0.5f, hl.transform.localScale.x, 3);
    }

    [Fact]
    public void CellTurnsButKeepsItsNumberUpright()
    {
        EngineLoop.Reset();
        var cell = new GameObject("cell");
        var number = new GameObject("number").AddComponent<TextMesh>();
        number.transform.SetParent(cell.transform);
        var spin = cell.AddComponent<Cells.SquishAndRotate>();
        // At 60 degrees a second, 60 frames give 60 degrees only if 60 steps span one second.
        spin.rotationSpeedAngle = 60;

        EngineLoop.Run(60);
        Assert.Equal(60f, cell.transform.eulerAngles.z, 1);
        // The child number must keep an identity world rotation while its parent turns, and the
        // cell's scale must end back at one.
        Assert.Equal(Quaternion.identity, number.transform.rotation);
        Assert.Equal(Vector3.one, cell.transform.localScale);
    }

    [Fact]
    public void ToolFollowsThePointerNoFasterThanItsLimit()
    {
        EngineLoop.Reset();
        var cam = MainCamera();
        var tool = new GameObject("shovel").AddComponent<SimpleDrag>();
        tool.limit = 5f;
        EngineLoop.Step();

        // Pressing with the pointer on the tool's own screen point starts the follow from the
        // origin.
        Input.mousePosition = cam.WorldToScreenPoint(Vector3.zero);
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        Input.mousePosition = cam.WorldToScreenPoint(new Vector3(4, 0, 0));
        EngineLoop.Run(30);
        // The tool needs 4 units, but 2.5 = 5 × 0.5 is all the speed limit allows in 30 frames if
        // they are half a second. The next 30 frames must close the remaining gap.
        Assert.Equal(2.5f, tool.transform.position.x, 1);
        EngineLoop.Run(30);
        Assert.Equal(4f, tool.transform.position.x, 2);
    }

    static OptionTextual Option(bool correct)
    {
        // Image and Button are added before OptionTextual so both exist on the object when the
        // option component is added.
        var go = new GameObject("option").AddComponent<RectTransform>().gameObject;
        go.AddComponent<UnityEngine.UI.Image>();
        go.AddComponent<UnityEngine.UI.Button>();
        var option = go.AddComponent<OptionTextual>();
        option.correct = correct;
        return option;
    }

    [Fact]
    public void SixthPieceJoinsForTheLaterLevels()
    {
        EngineLoop.Reset();
        var pieces = new GameObject("ElementsToDrag").AddComponent<ElementsToDrag>();
        for (int i = 0; i < 6; i++)
        {
            var piece = new GameObject("piece" + i);
            piece.transform.SetParent(pieces.transform);
            // Children 0 to 4 start active and child 5, the sixth piece, starts inactive.
            piece.SetActive(i < 5);
        }

        pieces.Enable6thElement();
        Assert.True(pieces.transform.GetChild(5).gameObject.activeSelf);
    }

    [Fact]
    public void PaletteOffersTheDrawingsColoursAndLocksOnTheRightOne()
    {
        EngineLoop.Reset();
        var palette = new GameObject("palette").AddComponent<K5_LVN_DCC_Scripts.ColorPalette>();
        palette.audioSource = palette.gameObject.AddComponent<AudioSource>();
        palette.colors = new K5_LVN_DCC_Scripts.ColorButton[4];
        for (int i = 0; i < 4; i++)
        {
            var go = new GameObject("colour" + i);
            go.transform.SetParent(palette.transform);
            go.AddComponent<UnityEngine.UI.Image>();
            go.AddComponent<UnityEngine.UI.Button>();
            palette.colors[i] = go.AddComponent<K5_LVN_DCC_Scripts.ColorButton>();
        }
        int right = 0, wrong = 0;

        // Runs before GeneratePalette so the palette's colour names are loaded when the palette is
        // built.
        palette.LoadNamesColorsPalette();

        // With the index list {3, 2}, the asserts expect colour2 to be recorded as the correct
        // option's audio name, button 0 to be hidden and button 3 to be moved to the first sibling
        // slot.
        palette.GeneratePalette(2, 2, new[] { 3, 2 }, () => right++, () => wrong++);
        Assert.Equal("colour2", K5_LVN_DCC_Scripts.ColorButton.audioNameCorrectOption.name);
        Assert.False(palette.colors[0].gameObject.activeSelf);
        Assert.Equal(0, palette.colors[3].transform.GetSiblingIndex());
        var click = new UnityEngine.EventSystems.PointerEventData(null);
        // Clicking the other shown colour counts one wrong answer.
        palette.colors[3].GetComponent<UnityEngine.UI.Button>().OnPointerClick(click);
        Assert.Equal(1, wrong);
        palette.colors[2].GetComponent<UnityEngine.UI.Button>().OnPointerClick(click);
        // A second click on the right colour must not count again, so the palette locks after the
        // correct choice.
        palette.colors[2].GetComponent<UnityEngine.UI.Button>().OnPointerClick(click);
        Assert.Equal(1, right);
    }

    [Fact]
    public void StoryQuestionHearsTheAnswerItsOptionsReport()
    {
        EngineLoop.Reset();
        // The question uses a DataManager and a ViewManager with a 1600×900 canvas and a companion
        // banner whose fields SceneFields.Fill sets.
        new GameObject("DataManager").AddComponent<DataManager>();
        var canvas = new GameObject("CanvasGeneralElementsApp").AddComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(1600, 900);
        var view = new GameObject("ViewManager").AddComponent<ViewManager>();
        view.canvasGeneralElementsApp = canvas.gameObject;
        view.bannerCompanion = new GameObject("banner").AddComponent<UICompanionMessage>();
        SceneFields.Fill(view.bannerCompanion.gameObject);
        var q = new GameObject("question").AddComponent<UIStoryQuestion>();
        q.optionsContainer = new GameObject("options").AddComponent<RectTransform>();
        q.audioSource = q.gameObject.AddComponent<AudioSource>();
        q.audioRight = q.gameObject.AddComponent<AudioSource>();
        q.audioWrong = q.gameObject.AddComponent<AudioSource>();
        q.optionPrefab = Option(false);
        q.optionPrefab.text = new GameObject("text").AddComponent<UnityEngine.UI.Text>();
        q.optionPrefab.letterOption = new GameObject("letter").AddComponent<UnityEngine.UI.Text>();
        q.optionPrefab.text.transform.SetParent(q.optionPrefab.transform);
        q.optionPrefab.letterOption.transform.SetParent(q.optionPrefab.transform);
        int right = 0, wrong = 0;
        q.onRightAnswer = () => right++;
        q.onWrongAnswer = () => wrong++;

        q.NewQuestion("Who ate the cake?", new AudioClip { name = "question" });
        q.AddOption("the cat", null, new AudioClip { name = "cat" });
        // Only the second option is marked correct, so it gets letter B and drives onRightAnswer.
        q.AddOption("the dog", null, new AudioClip { name = "dog" }, true);
        q.ShowOptions();
        var options = q.optionsContainer.GetComponentsInChildren<OptionTextual>(true);
        Assert.Equal("B", options[1].letterOption.text);
        var click = new UnityEngine.EventSystems.PointerEventData(null);
        // Option buttons stay disabled while the question plays; the test waits up to 300 frames
        // for them to turn on.
        Assert.True(EngineLoop.RunUntil(() => options[1].GetComponent<UnityEngine.UI.Button>().enabled, 300));

        options[0].GetComponent<UnityEngine.UI.Button>().OnPointerClick(click);
        // Sixty frames let the wrong-answer handling run before the count is checked.
        EngineLoop.Run(60);
        Assert.Equal(1, wrong);
        options[1].GetComponent<UnityEngine.UI.Button>().OnPointerClick(click);
        EngineLoop.Run(60);
        Assert.Equal(1, right);
        // The right answer tints its option with selectedColor and disables the other option's
        // button.
        Assert.Equal(options[1].selectedColor, options[1].GetComponent<UnityEngine.UI.Image>().color);
        Assert.False(options[0].GetComponent<UnityEngine.UI.Button>().enabled);
    }
}
