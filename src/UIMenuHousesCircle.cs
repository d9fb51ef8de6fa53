/*
 * Highlights a house circle: showing it drives both white scale animators to their target and sets
 * the center to the green material, and hiding it sends them back to their origin and sets the
 * transparent material.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuHousesCircle : MonoBehaviour
{
	public Renderer circleCenter;
	public AnimateScaleUpDown animCircleWhite;
	public AnimateScaleUpDown animCircleWhiteTrans;
	public Material greenState;
	public Material transparentState;

	public void DisplayCircles ()
	{
		animCircleWhite.SetAnimToTarget ();
		animCircleWhiteTrans.SetAnimToTarget ();
		SetGreenState ();
	}

	public void HideCircles ()
	{
		animCircleWhite.SetAnimToOrigin ();
		animCircleWhiteTrans.SetAnimToOrigin ();
		SetTransparentState ();
	}

	public void SetGreenState ()
	{
		circleCenter.GetComponent<Renderer> ().material = greenState;
	}

	public void SetTransparentState ()
	{
		circleCenter.GetComponent<Renderer> ().material = transparentState;
	}
}
