/*
 * Tracks how many points of a letter have been filled. Start collects the child CircleCollider2D
 * points, splits each in two at difficulty 2, sets the completion threshold, and fades the outline
 * in. Once enough points are filled, EndFilling adds a filled copy of the letter sprite. It then
 * cross-fades from the outline to that copy and invokes onEndFilling. Fading2D.instance must
 * already exist.
 */
using UnityEngine;
using System;
using System.Linq; 

public class LetterToFill : MonoBehaviour
{
	public int filledPoints;
	public int maxPoints;
	public int minPointsToComplete;

    public int difficult = 1;

    public SpriteRenderer outline;
    private SpriteRenderer letterShape;

	public Action onEndFilling;

	private CircleCollider2D[] pointsColliders;

	public int[] percetageToFillByLevel;

    void Start()
    {
        pointsColliders = GetComponentsInChildren<CircleCollider2D>();
        maxPoints = pointsColliders.Length;
        letterShape = GetComponent<SpriteRenderer>();

        SetDifficult();

        SetMinPointsToComplete();

        Fading2D.AlphaZero(outline);
        Fading2D.instance.FadeIn(outline, 1000);

    }

    public void AddFilledPoint()
    {
        filledPoints++;

		// The equality test runs EndFilling once, as the count reaches the threshold, and not
		// again for later points.
		if (filledPoints == minPointsToComplete){
			EndFilling ();
		}
    }

	public void EndFilling()
	{
		GameObject newSpriteShape = new GameObject("Filled BG");
		newSpriteShape.transform.SetParent(transform);
		newSpriteShape.transform.localPosition = new Vector3(0, 0, 5);
		newSpriteShape.transform.localScale = Vector3.one;
		SpriteRenderer spriteShape = newSpriteShape.AddComponent<SpriteRenderer>();
		spriteShape.sprite = letterShape.sprite;
        spriteShape.color = new Color(outline.color.r, outline.color.g, outline.color.b, 0);
	

        Fading2D.instance.FadeOut(outline, 1000);
        Fading2D.instance.FadeIn(spriteShape, 1000);

        if (onEndFilling != null)
			onEndFilling ();
	}
        
    void SetDifficult()
	{
		switch(difficult)
		{
		case 1: 
			break;
		case 2:
			DuplicateColliders ();
			break;
		}
	}

	/// <summary>
	/// Halves each point's width and moves it left by half its scale; for example, a point at x 0
	/// with scale 1 becomes 0.5 wide at −0.5. The copy is cloned after shrinking, so it is also 0.5
	/// wide, placed at +0.5.
	/// </summary>
	void DuplicateColliders()
	{
		foreach (CircleCollider2D colliderPoint in pointsColliders)
		{
			GameObject pointGo = colliderPoint.gameObject;
			Transform pointTrans = colliderPoint.transform;

			Vector3 localScale = pointTrans.localScale;
			Vector3 leftPos = pointTrans.position;
			leftPos.x -= localScale.x / 2f;
			Vector3 rightPos = pointTrans.position;
			rightPos.x += localScale.x / 2f;

			Vector3 reducedScale = localScale;
			reducedScale.x /= 2f;

			pointTrans.position = leftPos;
			pointTrans.localScale = reducedScale;

			GameObject.Instantiate (pointGo, rightPos, Quaternion.identity, pointTrans.parent);
		}

		maxPoints *= 2;
	}

	void SetMinPointsToComplete()
	{
		// difficult indexes the percentages from 1, and integer division rounds down: 20 points at
		// 75 percent need 15.
		minPointsToComplete = (maxPoints * percetageToFillByLevel [difficult - 1]) / 100;
	}

	public LetterDraggingPoint[] GetPointsColliders()
	{
		return GetComponentsInChildren<LetterDraggingPoint> ().Where (col => col.GetComponent<LetterDraggingPoint> ().inUse == false).ToArray ();
	}

}
