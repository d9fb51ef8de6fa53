using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Composed achievement: its percentage is the mean of the percentages of the cards listed in
/// cardsId.
/// </summary>
[Serializable]
public class ACComposed : AchievementCard
{
    [NonSerialized]
    public List<string> cardsId; // IDs of the cards from where the composed achievement gets the final percentage

    public ACComposed(string id)
    {
        this.id = id;
        // Only this constructor creates cardsId; a card built with the parameterless one has a
        // null list and fails in ProcessComposedAchievementPercentage.
        this.cardsId = new List<string>();
    }

    public ACComposed()
    {
        id = "";
    }

    //
    //SPECIAL FUNCTIONS
    //

    public static void ProcessComposedAchievementPercentage()
    {
        List < ACComposed > c = ActivityManager.instance.cardsComposed;
        int composedCount = c.Count;
        int uniqueCount   = ActivityManager.instance.cardsUnique.Count;//Needed when the composed has unique cards' data as input

        ACComposed      ct      = null;                                  //Shortwriting compound card
        List<string>    cartsID = null;                                 //cardsId is also referenceable.       
        float           sum     = 0;                                    //The sum result is referenceable
        int             cardIdCount = 0;                                //CardsId count for the compound card

        for (int i = 0; i < composedCount; i++)                            //Run through list of compound cards
        {
            ct = c[i];                                                  //Current compound card
            cartsID = ct.cardsId;                                       //Shortwriting the ids list in the compound card
            cardIdCount = cartsID.Count;                                //Knowing how many id cards has the compound card
            Debug.Log("<ac> = ProcessComposedAchievementPercentage() - Card Composed ID " + ct.id);

            sum = 0;                                                        //Initializing the sum to 0
            for (int j = 0; j < cardIdCount; j++)                           //Walk your card list par ciard                              
            {
                // The first character is case sensitive here while the id match below ignores
                // case; an empty id throws.
                if (cartsID[j][0].Equals('C'))                              //If a compound card is needed...
                {
                    for (int k = 0; k < composedCount; k++)                 //Runs throug the compound list list to find the desired operating data     
                    {   
                        // There is no break in this loop, so a composed id that matches several
                        // cards adds each of them.
                        if(cartsID[j].Equals(c[k].id,StringComparison.OrdinalIgnoreCase))//The only way is to do a linear comparison of cards
                        {
                            sum += c [k].achievementPercentage;//Accumulates the result of the percentage cards
                            Debug.LogWarning("+" + c[k].achievementPercentage + "    "+cartsID[j]+ " count: "+cardIdCount);
                        }
                    }
                }else if(cartsID[j][0].Equals('U'))                          //If the card is a unique card...
                {   
                    for (int k = 0; k < uniqueCount; k++)                   //Runs the unique cards list to find the desired operating data
                    {   
                        if(cartsID[j].Equals(ActivityManager.instance.cardsUnique[k].id,StringComparison.OrdinalIgnoreCase))//The only way is to do a linear comparison of cards
                        {
                            sum += ActivityManager.instance.cardsUnique[k].achievementPercentage;//Accumulates the result of the percentage cards
                            if(ActivityManager.instance.cardsUnique[k].achievementPercentage>0){
                                Debug.LogWarning("<ac> +"+ActivityManager.instance.cardsUnique[k].achievementPercentage+" "+ActivityManager.instance.cardsUnique[k].id);
                                foreach(QuestionData q in ActivityManager.instance.cardsUnique[k].questionsCard){
                                    Debug.Log("<ac>\tqtn: "+ q.questionPlayed+ " scs: "+q.scsObtained+" att: "+q.atsObtained+" rte: "+q.rte);
                                }
                            }
                            // Only the first unique card with a matching id is counted.
                            break;
                        }
                    }
                }else{
                    // A card with an unknown prefix adds nothing but still counts in the divisor,
                    // which lowers the average.
                    Debug.LogError("<ac> - Problem with id of card is not U or C, review id definition.");
                }
            }
            // Unmatched ids count as 0, e.g. ids with 80 and 40 plus one unmatched give 120/3 =
            // 40. An empty cardsId gives 0/0, which is NaN in float.
            ct.achievementPercentage =  sum/cardIdCount;//Getting the final value
            Debug.LogWarning("<ac> = FINAL PROGRESS FOR "+ct.id+" Sum: "+sum+ " Count: "+cardIdCount+ " aP: "+ct.achievementPercentage);
        }
    }
}
