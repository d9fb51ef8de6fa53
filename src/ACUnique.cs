/*
 * Computes one card's achievement percentage from its QuestionData list, and the formula depends
 * on totalQuestionsCard, which the id constructors read from
 * AchievementCardInfo.GetTotalQuestions. A count of 1 or less takes the rate of a considered
 * question. A count of 2 to 4 averages considered rates over the total, and 5 or more turns the
 * achieved questions into a share of the total times 100. Results go into the inherited
 * achievementPercentage. No constructor here assigns questionsCard, so it has to be filled before
 * ProcessUniqueAchievementPercentage runs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ACUnique : AchievementCard
{
    //NEW DEFINITION PARAMETERS      

    public int totalQuestionsCard;
    public int totalAchievementsCard;
    

    // "Lista de preguntas de la actividad" (array que determina el contenido jugado de cada pregunta

    public List<QuestionData> questionsCard;

    public ACUnique(string id)
    {
        this.id = id;
        this.totalQuestionsCard = AchievementCardInfo.GetTotalQuestions(id);
    }

    public ACUnique(string id, int considered)
    {
        this.id = id;
        this.totalQuestionsCard = AchievementCardInfo.GetTotalQuestions(id);
    }

	/// <summary>
	/// totalQuestionsCard stays 0 here, so processing takes the branch for one question or fewer.
	/// </summary>
	public ACUnique()
    {
        this.id = "";
    }

    public void ProcessUniqueAchievementPercentage()
    {

        if (totalQuestionsCard <= 1)
        {
            //check if question is cleared by current game stats, obtained success
            if(questionsCard.Count > 0)
            {
                bool consideredQuestionFound = false;

                // There is no break, so when several entries are considered the last one wins; for
                // example, considered rates 40 then 80 give 80.
                for (int i = 0; i < questionsCard.Count; i++)
                {
                    if (questionsCard[i].questionConsidered == 1)
                    {
                        this.achievementPercentage = questionsCard[i].rte;
                        consideredQuestionFound = true;
                    }
                }

                // The list is not empty, but none of its entries is considered.
                if(!consideredQuestionFound)
                {
                    this.achievementPercentage = 0;
                }
            }
            else
            {
                this.achievementPercentage = 0;
            }


            Debug.LogWarning("<ac> ProcessUniqueAchievementPercentage() - Card ID: " + id + ", aP by rte one option: " + achievementPercentage.ToString() + "= rte");
        }

        // Each range check is separate, and the ranges do not overlap, so exactly one branch runs
        // for any count.
        if (totalQuestionsCard > 1 && totalQuestionsCard < 5)
        {
            totalAchievementsCard = 0;

            float r = 0;

            foreach (QuestionData qd in questionsCard)
            {

                if (qd.questionConsidered == 1)
                {
                    Debug.LogWarning("+" + qd.rte.ToString() + " rate from '" +qd.questionPlayed + "'");

                    // rte is added before GetAchievement recomputes it from success and attempts,
                    // so the sum uses whatever rte held on entry; moving these two lines changes
                    // the result.
                    r += qd.rte;
                    totalAchievementsCard += qd.GetAchievement();
                }
                else
                {
                    Debug.LogWarning("= '"+ qd.questionPlayed + "' QD NOT CONSIDER");
                }
            }

            // This divides by the card's total and not by the number of considered entries.
            // Example: total 3, considered rates 100 and 50 give 150/3 = 50.
            this.achievementPercentage = (r) / (totalQuestionsCard);

            Debug.Log(">> PUAP - Card ID: " + id + " tA: "+ totalAchievementsCard.ToString() + ", aP by rte several option (totalQuestionsCard>1&&<5): " + achievementPercentage.ToString());
        }

        if (totalQuestionsCard >= 5)
        {
            totalAchievementsCard = 0;

            foreach (QuestionData qd in questionsCard)
            {

                if (qd.questionConsidered == 1)
                {
                    // GetAchievement recomputes rte as success/attempts*100 and returns 1 when
                    // that is 50 or more, otherwise 0.
                    totalAchievementsCard += qd.GetAchievement();
                    Debug.LogWarning("+" + qd.ach.ToString() + " ach from '" + qd.questionPlayed + "' tA: " + totalAchievementsCard.ToString());
                }
                else
                {
                    Debug.LogWarning("= '" + qd.questionPlayed + "' QD NOT CONSIDER");
                }
            }

            // The float casts avoid integer division. Example: 3 achieved of 6 gives 0.5*100 = 50,
            // where plain int 3/6 would give 0.
            this.achievementPercentage = ((((float)totalAchievementsCard)/((float)totalQuestionsCard)) * 100f);

            Debug.Log(">> PUAP - Card ID: "+ id + " tA: "+ totalAchievementsCard.ToString()+", aP by tA (totalQuestionsCard>=5): " + achievementPercentage.ToString());
        }

        
    }
}
