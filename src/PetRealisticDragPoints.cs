/*
 * Holds five serialized pet points and hands them out in shuffled order. DrawLines links each
 * point's transform to the destination child whose name matches the point's enum value. Once the
 * lines exist, Update moves their endpoints every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetRealisticDragPoints : MonoBehaviour
{
	/// <summary>
	/// Child names are compared with these values through ToString, so they must match exactly, for
	/// example "Ears".
	/// </summary>
	public enum Point { Ears, Eyes, Mouth, Paws, Fur };
	public PetRealisticPoint[] petPoints;
	/// <summary>
	/// GetPoint draws from this array, while GetPointsShuffled fills the separate array below.
	/// Asking for options therefore never changes the GetPoint sequence.
	/// </summary>
	private PetRealisticPoint[] pickedPointsRnd;
	private PetRealisticPoint[] pickedPointsRndForOptions;
	/// <summary>
	/// Advances once per GetPoint and is not reset by ShufflePoints, so the shuffled points come
	/// out in order across calls.
	/// </summary>
	private int internalIndex;

	// lines
	public bool linesCreated = false;
	List<LineRendererPetUpdate> lrs = new List<LineRendererPetUpdate>();

	public void ShufflePoints()
	{
		// Copies only the first five entries, so petPoints needs at least five. Only the copy is
		// passed to MathUtils.Shuffle, so petPoints keeps its own order.
		this.pickedPointsRnd = new PetRealisticPoint [] { petPoints [0], petPoints [1], petPoints [2], petPoints [3], petPoints [4] };
		MathUtils.Shuffle(this.pickedPointsRnd);
	}

	public PetRealisticPoint GetPoint()
	{
		// The first call shuffles if ShufflePoints hasn't been called.
		if(pickedPointsRnd == null)
		{
			ShufflePoints();
		}
		PetRealisticPoint p = pickedPointsRnd[internalIndex];
		internalIndex++;
		return p;
	}

	public PetRealisticPoint[] GetPointsShuffled()
	{
		// A new array is built on each call, so arrays returned earlier are not changed by later
		// calls.
		pickedPointsRndForOptions = new PetRealisticPoint [] { petPoints [0], petPoints [1], petPoints [2], petPoints [3], petPoints [4] };
		MathUtils.Shuffle(this.pickedPointsRndForOptions);
		return pickedPointsRndForOptions;
	}

	/// <summary>
	/// Returns the field itself, so callers share the live array.
	/// </summary>
	public PetRealisticPoint[] GetPoints()
	{
		return petPoints;
	}

	public void DrawLines(Transform destinationTransform, Material lineMaterial)
	{
		for (int i = 0; i < this.petPoints.Length; i++)
		{		
			for (int y = 0; y < destinationTransform.childCount; y++)
			{					
				if(destinationTransform.GetChild(y).name == petPoints[i].point.ToString()) // We get the point in the array of points, and connect it to its halo point with the same name
				{
					LineRenderer lineRenderer = petPoints[i].pointTransform.gameObject.AddComponent<LineRenderer>();
					lineRenderer.gameObject.layer = 14;
					// These are the starting endpoints; Update keeps them current as either end
					// moves.
					lineRenderer.SetPosition(0, petPoints[i].pointTransform.position);
					lineRenderer.SetPosition(1, destinationTransform.GetChild(y).position);
					lineRenderer.startWidth = 0.005f;
					lineRenderer.endWidth = 0.004f;
					lineRenderer.material = lineMaterial;

					lrs.Add(new LineRendererPetUpdate(lineRenderer, petPoints[i].pointTransform, destinationTransform.GetChild(y)));
				}
			}
		}
		this.linesCreated = true;
	}

	// Show or hide the pet points
	public void ShowLines(bool show)
	{
		// The line renderers sit on these point objects, so toggling the points also shows or
		// hides their lines.
		for(int i = 0; i < this.petPoints.Length; i++)
		{
			this.petPoints[i].pointTransform.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Pairs a renderer with its two end transforms. Its Update is a plain method that the owning
	/// component calls each frame.
	/// </summary>
	public class LineRendererPetUpdate
	{
		public LineRenderer lr;
		public Transform from, to;
		public LineRendererPetUpdate(LineRenderer l, Transform f, Transform t)
		{
			lr = l;
			from = f;
			to = t;
		}

		public void Update()
		{
			lr.SetPosition(0, from.position);
			lr.SetPosition(1, to.position);
		}
	}

	/// <summary>
	/// Does nothing until DrawLines has set linesCreated.
	/// </summary>
	void Update()
	{
		// Check for updates
		if (linesCreated)
		{
			foreach (LineRendererPetUpdate lru in lrs)
			{
				lru.Update();
			}
		}

	}
}
