/*
 * Holds what the matching activity needs for one facial expression: its ID, achievement card ID,
 * face prefab, sound clips, symbol sprite and picture sprites. The constructor sets all of them
 * once and logs the ID.
 */
using UnityEngine;

public class FaceExpressionElement 
{
    public FaceExpression faceID;
    public string acchievementId;
    public GameObject prefab;
    public AudioClip[] clips;
    public Sprite symbolSprite;
    public Sprite[] picturesSprites;

    public FaceExpressionElement(FaceExpression faceID, GameObject prefab, AudioClip[] clips, Sprite symbolSprite, Sprite[] picturesSprites, string acchievementId)
    {
        Debug.Log("face ID: " + faceID);
        this.faceID = faceID;
        this.prefab = prefab;
        this.clips = clips;
        this.symbolSprite = symbolSprite;
        this.picturesSprites = picturesSprites;
        this.acchievementId = acchievementId;
    }
}
