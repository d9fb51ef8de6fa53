/*
 * First coding activity: five non-stacking levels. Start fills levels and stacks before the base
 * setup, then starts attempt tracking and the timer and points the success and wrong callbacks at
 * this class. Each result is logged against one of two cards, chosen by how many run errors the
 * current level has.
 */
using UnityEngine;
using UnityEngine.UI;

public class S1G7_MLV_PR1 : S1G7_MLV_PR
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


    enum cards
    {
        UAC_RPSBPI,
        UAC_CRPSB
    }

    protected override void Start()
    {
        // Five levels match the five ids in each array; currentLevel indexes those arrays.
        levels = new string[] { "R R", "R R U", "R R U U", "R R U U L", "D D D L R" };
        stacks = false;
        base.Start();

        ActivityManager.instance.LoadInfoIntelligenceSimulate("S1G7_MLV_PR1");
        ActivityManager.instance.InitAttemps("S1G7_MLV_PR1");
        ActivityManager.instance.PlayTimer();

         CodingManager.instance.successSequenceEvent = OnSuccessSequence;
         CodingManager.instance.wrongSequenceEvent = OnWrongSequence;

    }

    protected override void OnSuccessSequence()
    {
        base.OnSuccessSequence();
        
        // A success with no run errors in the level counts toward the completed card; any earlier
        // error sends it to the corrected card.
        if (CodingManager.instance.lvlRunningErrors == 0){
            RegisterAC(cards.UAC_RPSBPI.ToString(),UAC_RPSBPI_IDS[CodingManager.instance.currentLevel], true);
        
        }else{
            RegisterAC (cards.UAC_CRPSB.ToString (), UAC_CRPSB_IDS[CodingManager.instance.currentLevel], true);
        }
        
    }

    protected override void OnWrongSequence()
    {
        base.OnWrongSequence();


        // A failure when the level has exactly one error goes to the first card; later failures go
        // to the second.
        if (CodingManager.instance.lvlRunningErrors == 1){
             RegisterAC(cards.UAC_RPSBPI.ToString(),UAC_RPSBPI_IDS[CodingManager.instance.currentLevel], false);
        
        }else{
            RegisterAC (cards.UAC_CRPSB.ToString (), UAC_CRPSB_IDS[CodingManager.instance.currentLevel], false);
        }
    }

}
