/*
 * A serializable pair of a point kind and its transform, so arrays of it can be set in the Unity
 * inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class PetRealisticPoint
{
	public PetRealisticDragPoints.Point point;
	public Transform pointTransform;
}
