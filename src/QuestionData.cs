using UnityEngine;

/// <summary>
/// Per-question attempt and success counters; rte and ach are derived and not serialized.
/// </summary>
[System.Serializable]
public class QuestionData
{
        
	//Variable principal (jugado por el usuario) de cada pregunta dentro de una carta (eoc_box_joy+, cmn_lockey, eoc_mai etc)
	public string questionPlayed;

    //Variable de 'Scoring' de cada pregunta. (uso en contextos diferentes)
    public int attempts;
    public int success;

    [System.NonSerialized]
    public float rte;

    [System.NonSerialized]
    public int ach;


    //info

    [System.NonSerialized]
    public int atsObtained;

    [System.NonSerialized]
    public int scsObtained;

    /// <summary>
    /// 1 means the question counts toward the card score; any other value skips it.
    /// </summary>
    public int questionConsidered = 1;

    public QuestionData(string q)
    {
        this.questionPlayed = q;
    }


    // new system // question react type variables

    public void AddAttempt()
    {
        // attempts persists; atsObtained is not serialized.
        this.attempts += 1;

        this.atsObtained += 1;
    }

    public void AddSuccess()
    {
        this.success += 1;

        this.scsObtained += 1;
    }


    public void RefreshCalculations()
    {
        // With zero attempts the float division yields NaN or infinity rather than throwing.
        // Example: 3 of 4 gives 75.
        rte = ((float)success/ (float)attempts) * 100;
        // A question counts as achieved at a 50 percent rate or above.
        if (rte >= 50f)
            ach = 1;
        else
            ach = 0;
    }

    public int GetAchievement()
    {
        RefreshCalculations();

        return ach;

    }
}
