/*
 * A clickable lost pet that opens its questions only once: on the first click made while no
 * question is open, the player is close enough, and time remains.
 */
using UnityEngine;

public class VIS_NAT_Home_Adopt_Pet : MonoBehaviour
{
    public Challenge_VIS_NAT_Home_Adopt_1.LostPet lostPet;

    bool initiated;

    public void OnMouseDown()
    {
        if (Challenge_VIS_NAT_Home_Adopt_1.instance.inQuestion)
        {
            return;
        }

        if (Challenge_VIS_NAT_Home_Adopt_1.instance.IsTooFarFromPet(transform))
        {
            return;
        }

        if (Challenge_VIS_NAT_Home_Adopt_1.instance.timeRemaining <= 0)
        {
            return;
        }

        if (!initiated)
        {
            initiated = true;
            Challenge_VIS_NAT_Home_Adopt_1.instance.ShowQuestions(lostPet);
        }
    }

}
