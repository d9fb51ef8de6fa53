using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour of its own; it serves only as a component marker.
/// </summary>
public class Arrow2D : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
