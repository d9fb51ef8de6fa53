using UnityEngine;

/// <summary>
/// RotateBy y of 1 is one full turn, taking 3 seconds per loop; MoveBy bobs 0.5 units up and back.
/// </summary>
public class PowerupAnimation : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        iTween.RotateBy(gameObject, iTween.Hash("y", 1f, "time", 3, "easetype", "linear", "looptype", iTween.LoopType.loop));

        iTween.MoveBy(gameObject, iTween.Hash("y", 0.5f, "easeType", "easeInOutSine", "loopType", "pingPong"));
    }
}
