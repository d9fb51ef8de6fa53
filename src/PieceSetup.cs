using UnityEngine;

/// <summary>
/// Holds no logic; it has only empty Start and Update methods.
/// </summary>
public class PieceSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
