using UnityEngine;

/// <summary>
/// Holds only unused raycast fields and empty callbacks.
/// </summary>
public class CompanionCloudTracker : MonoBehaviour {


    RaycastHit hit;
    Ray ray;

    // Use this for initialization
    void Awake () {
		
	}

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
	}



}
