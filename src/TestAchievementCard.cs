using UnityEngine;

/// <summary>
/// Test harness that loads card info for a fixed activity and logs one card's question count.
/// </summary>
public class TestAchievementCard : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        ActivityManager.activityToPlay = "VIS_NAT_1_Draw";
        AchievementCardInfo.cardsInfo = AchievementCardInfo.GetCardsInfoActivity(ActivityManager.activityToPlay);

        int num = AchievementCardInfo.GetTotalQuestions("CAC_MOIL");

        Debug.Log("num: " + num.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
