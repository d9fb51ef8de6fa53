using UnityEngine;

/// <summary>
/// Lays the children out in a fixed grid of about as many columns as rows, each child at the centre of its
/// cell, row 0 at the top, with the cell maths of ControlledLayout.Arrange.
/// </summary>
public class StaticGridLayout : MonoBehaviour {

	public void Arrange () {
		var rect = GetComponent<RectTransform> ().rect;
		int count = transform.childCount;
		if (count == 0)
			return;
		int columns = Mathf.CeilToInt (Mathf.Sqrt (count));
		int rows = Mathf.CeilToInt ((float)count / columns);
		for (int n = 0; n < count; n++) {
			int i = n / columns, j = n % columns;
			int inRow = Mathf.Min (columns, count - i * columns);
			var y = rect.y + rect.height * (rows - i - 1 + 0.5f) / rows;
			var x = rect.x + rect.width * (j + 0.5f) / inRow;
			transform.GetChild (n).localPosition = new Vector3 (x, y, 0);
		}
	}
}
