using UnityEngine;
using System;

[Serializable]
public class AchievementCard
{

    //
    //DATA
    //

    public string id;           //ID of the Card
    
    /// <summary>
    /// Not serialized, so it is recomputed at runtime rather than saved with the card.
    /// </summary>
    [NonSerialized]
    public float achievementPercentage;  
                                //Average of the ratio between the correct answer and the number of attempts

    //
    // END DATA
    //
}
