/*
 * Serializable wrapper that exposes the typed card lists under a single cards field.
 */
using UnityEngine;


[System.Serializable]
public class AchievementCardContainer
{
    public AchievementeCardTypes cards;
}
