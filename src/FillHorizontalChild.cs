/*
 * A link in the row kept by FillHorizontalWith3DObjects, holding its neighbouring children and its
 * signed slot index.
 */
using UnityEngine;

public class FillHorizontalChild : MonoBehaviour
{
	public FillHorizontalWith3DObjects parent;
	public FillHorizontalChild siblingLeft;
	public FillHorizontalChild siblingRight;
	public int position;

	public void UnlinkOfParent()
	{
		parent.UnlinkChild (this);
	}
}
