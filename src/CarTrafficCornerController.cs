/*
 * Holds a traffic corner's links to the next corner, its route corners, its speed controls and its
 * lightpost objects, all set in the Inspector.
 */
using UnityEngine;

public class CarTrafficCornerController : MonoBehaviour {
    private CarTrafficCornerControllerType type;
    public CarTrafficCornerController nextCorner;
    public CarTrafficCornerController[] routeCorners;
    public CarTrafficSpeedControl[] speedControls;
    public GameObject[] routeLightpostValidator;
    public GameObject[] routeLightpostInvalidator;

    /// <summary>
    /// This field hides the inherited transform and stays null until Start fills it.
    /// </summary>
    [HideInInspector]
    public Transform transform;

    public void Start() {
        transform = GetComponent<Transform>();
    }
}
