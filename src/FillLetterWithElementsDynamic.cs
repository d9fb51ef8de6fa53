/*
 * Helps a letter-filling activity. It spawns a hint at the densest cluster of drag points after
 * several missed drops. It also refuses a drop when the same element has been dropped too many
 * times in a row. Drag callbacks installed by PrepareDropHintCountdown feed both the miss counter
 * and the static draggedElement flag.
 */
using System;
using System.Linq;
using UnityEngine;

public class FillLetterWithElementsDynamic : MonoBehaviour
{

	public int maxMissedDragToHint = 3;
	public float hintRadius = 3f;
	public int maxDropRepetitionsByElement = 3;
	private GameObject hintPrefab;
	public int difficult;
	int missedDragCounter;
	LetterToFill letterToFill;
	public Action dropSpaceFullAction;
	public static bool draggedElement;

	int lastRepetitions;
	string lastDroppedElementId;


	// Use this for initialization
	void Awake()
	{
		// Loads the hint prefab from the asset bundle manager when it exists, otherwise from
		// Resources.
		hintPrefab = ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<GameObject>("prefabs/2d_red_highlight","HintRadius") : Resources.Load("AssetBundle/Others/HintRadius") as GameObject;
	}

	public void SetLetterToFill(LetterToFill letterToFill)
	{
		this.letterToFill = letterToFill;
		difficult = letterToFill.difficult;
	}

	public void MissedDrag()
	{
		missedDragCounter++;
		// A hint appears only after enough misses and while the letter still has unfilled points;
		// the count then restarts.
		if (missedDragCounter >= maxMissedDragToHint && letterToFill != null && letterToFill.filledPoints < letterToFill.maxPoints)
		{
			missedDragCounter = 0;
			GameObject.Instantiate(hintPrefab, GetBestPositionForHint(), Quaternion.identity);
		}
	}

	/// <summary>
	/// Counts each point's neighbours within hintRadius, itself included, and sums their distances.
	/// From index 1 on, it picks the point with the most neighbours and the smallest sum; index 0
	/// is returned when none qualify.
	/// </summary>
	Vector3 GetBestPositionForHint()
	{
		LetterDraggingPoint[] points = letterToFill.GetPointsColliders();
		int[] neighbors = new int[points.Length];
		float[] neighborsDistances = new float[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			for (int j = points.Length - 1; j >= 0; j--)
			{
				Transform pointA = points[i].transform;
				Transform pointB = points[j].transform;
				float distance = Vector3.Distance(pointA.position, pointB.position);
				if (distance < hintRadius)
				{
					neighbors[i]++;
					neighborsDistances[i] += distance;
				}
			}
		}

		int maxValuePoint = neighbors.Max();
		float minDistance = 1000;
		int minimumIndex = 0;
		if (points.Length > 1)
		{
			for (int i = 1; i < points.Length; i++)
			{
				if (neighbors[i] == maxValuePoint)
				{
					if (minDistance > neighborsDistances[i])
					{
						minDistance = neighborsDistances[i];
						minimumIndex = i;
					}
				}
			}
		}
		return points[minimumIndex].transform.position;
	}

	public void PrepareDropHintCountdown(DragToFillLetter draggingElement)
	{
		// Any drop, hit or miss, sets the static draggedElement flag.
		draggingElement.onMissDrop = () => {
				draggedElement = true;
				MissedDrag();
		};

		draggingElement.onSuccessDrop = () => {
			draggedElement = true;
			ResetHintCounter();
		};

	}

	public void ResetHintCounter()
	{
		missedDragCounter = 0;
	}


	/// <summary>
	/// With max 3, the first three consecutive drops of the same id are allowed and the fourth is
	/// refused; a refusal also resets the hint count.
	/// </summary>
	public bool ValidateRepetitions(string elementToDropId)
	{
		bool canDrop = true;
		if (elementToDropId == lastDroppedElementId)
		{
			if (++lastRepetitions < maxDropRepetitionsByElement)
			{
				lastDroppedElementId = elementToDropId;
			}
			else
			{
				canDrop = false;
				ResetHintCounter();
			}
		}
		else
		{
			ResetLastElementRepetitions();
			lastDroppedElementId = elementToDropId;
		}
		return canDrop;
	}

	public void ResetLastElementRepetitions()
	{
		lastRepetitions = 0;
		lastDroppedElementId = "";
	}

	public void DroppedInFullSpace(){
		if(dropSpaceFullAction != null){
			dropSpaceFullAction();
		}
	}
}
