/*
 * Colours the daily-reward menu button: the claim colour with a shadow when a reward is ready, the
 * normal colour without one otherwise. DailyRewardsManager.Update calls one of the two every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonGifDailyReward : MonoBehaviour
{
    public Image backgroud;
    public Color colorNormal, colorClaim;
    public Shadow shadow;



    public void SetNormal()
    {      
        backgroud.color = colorNormal;
        shadow.enabled = false;
    }

    public void SetClaim()
    {
        backgroud.color = colorClaim;
        shadow.enabled = true;
    }
}
