/*
 * On Start, loads prefabs and fills the camera's visible width with random prefabs. The centre
 * child is placed at slot 0, and the rest alternate outward to slots 1, -1, 2, -2 and so on.
 * Children form a linked row: siblingLeft is slot − 1 and siblingRight is slot + 1. leftExtreme
 * holds the highest slot and rightExtreme the lowest. When a child unlinks, the children further
 * out shift one slot inward, and a new child fills the end nearer the centre.
 */
using UnityEngine;

public class FillHorizontalWith3DObjects : MonoBehaviour
{
	public float elementWidth = 1f;
	public float margin = .25f;

	GameObject[] prefabs;

	FillHorizontalChild leftExtreme;
	FillHorizontalChild rightExtreme;

	System.Collections.Generic.List<FillHorizontalChild> fillHorizontalChildren = new System.Collections.Generic.List<FillHorizontalChild>();

	// Use this for initialization
	void Start ()
    {
		LoadResources ();
		FillHorizontalSpace ();
	}

	void LoadResources()
	{
		prefabs = Resources.LoadAll<GameObject> ("AssetBundle/Elements/Prefabs");
	}

	void FillHorizontalSpace()
	{
		float frustrumWidth = ScreenUtils.getFrustrumWidth (-Camera.main.transform.position.z + transform.position.z) ;

		float maxElements = Mathf.FloorToInt(frustrumWidth/elementWidth);
		// An odd count leaves one centre element with equal numbers on each side.
		if (((int)maxElements) % 2 == 0) maxElements--;

		float usedWorldSpace = 0f;
		for (int i = 1; i <= maxElements; i++)
		{
			// The margin is margin·(i / 2) with integer division. For width 5.5, element 1 and
			// margin 0.25, used space goes 1, 2.25, 3.5, 5; the fifth element would need 6.5 and
			// is skipped.
			float currentMargin = margin * Mathf.CeilToInt ((float)(i / 2));

			if (usedWorldSpace + currentMargin + elementWidth < frustrumWidth)
			{
				usedWorldSpace += currentMargin + elementWidth;

				// i = 1, 2, 3, 4, 5 maps to slots 0, 1, -1, 2, -2.
				int indexToImplement = (i % 2 == 0) ? i / 2 : -Mathf.CeilToInt ((float)(i / 2));

				CreateNewChild (indexToImplement);
			}
		}
	}

	public void UnlinkChild (FillHorizontalChild fillHorizontalChild)
	{
		// Disconection
		if (fillHorizontalChild.siblingLeft)
			fillHorizontalChild.siblingLeft.siblingRight = fillHorizontalChild.siblingRight;

		if (fillHorizontalChild.siblingRight)
			fillHorizontalChild.siblingRight.siblingLeft = fillHorizontalChild.siblingLeft;

		// Update Positions
		if (fillHorizontalChild.position >= 0)
		{
			if (fillHorizontalChild.siblingRight)
				UpdateRightPositions (fillHorizontalChild.siblingRight);
			else
				leftExtreme = fillHorizontalChild.siblingLeft;
		}
		else
		{
			if (fillHorizontalChild.siblingLeft)
				UpdateLeftPositions (fillHorizontalChild.siblingLeft);
			else
				rightExtreme = fillHorizontalChild.siblingRight;
		}

		fillHorizontalChildren.Remove (fillHorizontalChild);

		// Destroy
		Destroy (fillHorizontalChild);

		// Create object to fill up the space
		CreateNewChildOnEmptySpace ();
	}

	public void UpdateRightPositions (FillHorizontalChild fillHorizontalChild)
	{
		fillHorizontalChild.position--;
		fillHorizontalChild.transform.position = getPosition(fillHorizontalChild.position);

		if (fillHorizontalChild.siblingRight != null)
			UpdateRightPositions (fillHorizontalChild.siblingRight);
	}

	public void UpdateLeftPositions (FillHorizontalChild fillHorizontalChild)
	{
		fillHorizontalChild.position++;
		fillHorizontalChild.transform.position = getPosition(fillHorizontalChild.position);

		if (fillHorizontalChild.siblingLeft != null)
			UpdateLeftPositions (fillHorizontalChild.siblingLeft);
	}

	public Vector3 getPosition(int inlinePos)
	{
		// x is slot·(1 + margin)·elementWidth; with margin 0.25 and width 1, slot 2 sits at 2.5.
		float neededMargin = margin * inlinePos;
		float xPos = (inlinePos + neededMargin)*elementWidth;

		return new Vector3 (xPos, transform.position.y, transform.position.z);
	}

	public void CreateNewChildOnEmptySpace()
	{
		int leftPos = leftExtreme.position;
		int rightPos = rightExtreme.position;

		// Fills the end nearer the centre: with extremes at 2 and -1, the new child goes to slot
		// -2, and on a tie it goes to the high side.
		int posToImplement = (Mathf.Abs(leftPos) > Mathf.Abs(rightPos)) ? rightPos - 1 : leftPos + 1;

		CreateNewChild (posToImplement);
	}

	public void CreateNewChild(int inlinePos)
	{
		int randomIndex = Random.Range (0, prefabs.Length);

		Vector3 position = getPosition (inlinePos);

		GameObject newChild = Instantiate (prefabs [randomIndex], position, Quaternion.identity, transform);

		FillHorizontalChild fillHorizontalChild = newChild.GetComponent<FillHorizontalChild> ();

		fillHorizontalChildren.Add (fillHorizontalChild);

		fillHorizontalChild.parent = this;
		fillHorizontalChild.position = inlinePos;

		// Slot 0 must be created first, since other slots link onto the existing extremes; the
		// centre child starts as its own left and right sibling.
		if (inlinePos != 0)
		{
			if (inlinePos > 0)
			{
				fillHorizontalChild.siblingLeft = leftExtreme;
				leftExtreme.siblingRight = fillHorizontalChild;

				leftExtreme = fillHorizontalChild;
			}
			else
			{
				fillHorizontalChild.siblingRight = rightExtreme;
				rightExtreme.siblingLeft = fillHorizontalChild;

				rightExtreme = fillHorizontalChild;
			}
		}
		else
		{
			leftExtreme = rightExtreme = fillHorizontalChild;
			fillHorizontalChild.siblingLeft = leftExtreme;
			fillHorizontalChild.siblingRight = rightExtreme;
		}
	}
}
