using UnityEngine;

/// <summary>
/// One particle; tail and attatch name the bones it is linked to, and index is assigned by
/// MultiJiggleBones.
/// </summary>
public class MultiJiggleBone : MonoBehaviour {
	public MultiJiggleBone tail;
	public MultiJiggleBone[] attatch;
	internal int index;
	internal float k;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
