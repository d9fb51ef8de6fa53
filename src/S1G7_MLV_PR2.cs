/*
 * Stacking variant of the coding activity with four levels and stacks enabled. Start begins
 * attempt tracking and the timer, then runs its own copy of the base setup instead of base.Start,
 * so the debug branch never runs here. Its intro drops the early drag hint and ends with a drag
 * hint and stack banner. When the second action is added, a hint points at that action's stack
 * quantity. Results go to two cards, chosen by the level's run error count.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;

public class S1G7_MLV_PR2 : S1G7_MLV_PR
{
    private string [] UAC_RPSBPI_IDS = {
        "L1_SEQ_COMPLETED",
        "L2_SEQ_COMPLETED",
        "L3_SEQ_COMPLETED",
        "L4_SEQ_COMPLETED",
        "L5_SEQ_COMPLETED"
    };  

    private string [] UAC_CRPSB_IDS = {
        "L1_SEQ_CORRECTED",
        "L2_SEQ_CORRECTED",
        "L3_SEQ_CORRECTED",
        "L4_SEQ_CORRECTED",
        "L5_SEQ_CORRECTED"
    };  

    
    private enum cards
    {        
        UAC_RPSCPI,
        UAC_CRPSC
    }
    /// <summary>
    /// Its target is set at runtime, once two actions have been added.
    /// </summary>
    public UIHandMove stackQuantityInstruction;
    /// <summary>
    /// Counts additions over the whole activity and is never reset, so the stack hint fires only on
    /// the second addition.
    /// </summary>
    int actionsAdded;

    protected override void Start()
    {
        // Four levels, so currentLevel reaches only index 3 of the five-entry id arrays.
        levels = new string[] { "R R", "U U L R R", "R R R L U U U L D", "U U U U R R U R L L L L" };
        stacks = true;
        ActivityManager.instance.LoadInfoIntelligenceSimulate("S1G7_MLV_PR2");
        ActivityManager.instance.InitAttemps("S1G7_MLV_PR2");
        ActivityManager.instance.PlayTimer();
        // Levels and stacks are already set here, as SetBasicUI and SetLevelConfigs require.
        OverridedBaseStart();
    }

    void OverridedBaseStart()
    {
        SetBasicUI();
        InitResources();
        SetLevelConfigs();
        CodingManager.instance.StartGame(0);
        StartCoroutine(Intro());
        SetEvents();
        CodingManager.instance.successSequenceEvent = OnSuccessSequence;
        CodingManager.instance.wrongSequenceEvent = OnWrongSequence;
    }

    /// <summary>
    /// Unlike the base intro, all three banners wait clip length plus one second. After input is
    /// enabled, the drag hint and stack intro banner start without waiting.
    /// </summary>
    protected override IEnumerator Intro()
    {

        CodingManager.instance.sequenceControl.DisableUIInteraction(false);

        // Instruction 0
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[0], DataManager.instance.GetTextActivities(instructionsCompanion[0].name), 0f, true));
        yield return new WaitWhile(() => showingBanner);

        // Instruction 1
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[1], DataManager.instance.GetTextActivities(instructionsCompanion[1].name), 0f, true));
        bg.CrossFadeAlpha(1, 1, false);
        yield return new WaitWhile(() => showingBanner);

        // Instruction 2
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[2], DataManager.instance.GetTextActivities(instructionsCompanion[2].name), 0f, true));
        yield return new WaitWhile(() => showingBanner);
        bg.CrossFadeAlpha(0, 1, false);

        CodingManager.instance.sequenceControl.EnableUIInteraction();
        //Instruction 5
        StartCoroutine(handHint.ShowHandHintDrag());
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[5], DataManager.instance.GetTextActivities(instructionsCompanion[5].name), instructionsCompanion[5].length + 3, true));
    }

    protected override void SetEvents()
    {
        CodingManager.instance.successSequenceEvent = OnSuccessSequence;
        CodingManager.instance.wrongSequenceEvent = OnWrongSequence;
        // Drag start hides only the stack-quantity hint; the base handler that hides handHint is
        // not wired in this variant.
        CodingManager.instance.sequenceControl.actionOptionDragEvent = OnDragStart;
        CodingManager.instance.sequenceControl.actionAddedEvent = () => { StartCoroutine(OnActionAddedToSequence()); };
        CodingManager.instance.sequenceControl.runningSequenceEvent = OnRunningSequence;
        CodingManager.instance.levelsCompletedEvent = LevelsCompleted;
    }


    void OnDragStart()
    {
        if (stackQuantityInstruction.showed)
            stackQuantityInstruction.HideHand();
    }

    protected override IEnumerator OnActionAddedToSequence()
    {
        actionsAdded++;
        // On the second addition, the drag hint is hidden and the stack hint is aimed at the
        // helper child of the last CodingActionOption under the actions container, in hierarchy
        // order.
        if (actionsAdded == 2)
        {
            CodingActionOption[] actions = CodingManager.instance.sequenceControl.actions.transform.GetComponentsInChildren<CodingActionOption>();
            handHint.HideHand();

            stackQuantityInstruction.targetInUI = actions.Last()._t.Find("Stack Qtty Pos Helper").GetComponent<RectTransform>();
            yield return new WaitWhile(() => showingBanner);
            yield return null;

            // Starts after any banner running at that point has ended.
            StartCoroutine(stackQuantityInstruction.ShowHandHint());
            StartCoroutine(ShowCompanionBanner(instructionsCompanion[6], DataManager.instance.GetTextActivities(instructionsCompanion[6].name), instructionsCompanion[6].length + 3, true));
        }
    }

    protected override void OnRunningSequence()
    {
        // Only the stack hint needs hiding: the overridden OnActionAddedToSequence never shows the
        // base play-button hint.
        if (stackQuantityInstruction.showed)
            stackQuantityInstruction.HideHand();
    }

     protected override void OnSuccessSequence()
    {
        base.OnSuccessSequence();
        
        // Card names differ from the first variant, but the level id strings are the same.
        if (CodingManager.instance.lvlRunningErrors == 0){
            RegisterAC(cards.UAC_RPSCPI.ToString(),UAC_RPSBPI_IDS[CodingManager.instance.currentLevel], true);
        
        }else{
            RegisterAC (cards.UAC_CRPSC.ToString (), UAC_CRPSB_IDS[CodingManager.instance.currentLevel], true);
        }
        
    }

    protected override void OnWrongSequence()
    {
        base.OnWrongSequence();


        if (CodingManager.instance.lvlRunningErrors == 1){
             RegisterAC(cards.UAC_RPSCPI.ToString(),UAC_RPSBPI_IDS[CodingManager.instance.currentLevel], false);
        
        }else{
            RegisterAC (cards.UAC_CRPSC.ToString (), UAC_CRPSB_IDS[CodingManager.instance.currentLevel], false);
        }
    }
}
