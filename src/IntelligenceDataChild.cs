/*
 * Data shapes for a child's intelligence progress and learning activities, read and written by
 * JsonUtility. IntelligenceDataChild gathers them and merges repeated intelligences by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Intelligence
{
    public int intelligenceId;
    public string name;
    public string slug;
    public Language language;
    public float completeness;
    public float performance;
    public int learningActivityCount;
    public int timePlayed;

}


//protótipo de dados (objeto envio)
[System.Serializable]
public class IntelligenceDataChild
{
    public List<Intelligence> intelligences;

    public List<LearningActivityData> learningActivities;

    /// <summary>
    /// Merges by intelligenceId: the first entry with the same id has completeness and performance
    /// added to it, so 0.5 plus 0.25 gives 0.75. An unseen id is added as the passed object itself,
    /// and a null list is created first.
    /// </summary>
    public void AddSameIntelligence(Intelligence inte)
    {
        if (intelligences == null)
        {
            intelligences = new List<Intelligence>();
        }

        bool found = false;
        foreach (Intelligence intelligence in intelligences)
        {
            if (intelligence.intelligenceId == inte.intelligenceId)
            {
                intelligence.completeness += inte.completeness;
                intelligence.performance += inte.performance;
                found = true;
                break;
            }
        }

        if (!found)
        {
            intelligences.Add(inte);
        }
    }

}

[System.Serializable]
public class LearningActivityData
{
    public int learningActivityId;
    public string slug;
    public IntelligenceLower intelligence;
    public float performance;
    public float completeness;
    public int timePlayed;
    public int completed;

}

[System.Serializable]
public class IntelligenceLower
{
    public int intelligenceId;
    public string slug;
}

[System.Serializable]
public class IntelligenceDTO
{
    [SerializeField]
    public int intelligenceId;
}
