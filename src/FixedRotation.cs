using UnityEngine;

//The word "transform" is used to describe the position, rotation and scaling of an object

public class FixedRotation : MonoBehaviour

{
	// "t" is the variable you will use to call on the transform component of the object
	Transform t;

	//store the input rotation as vector3 and as quaternion

	public Vector3 rotationEuler;

	private Quaternion rotation;

	public bool isLocal;

	public bool animated;

	[ConditionalHideAttribute("animated",true)]

	public float animationDuration;

	// The step 0 is to initialize the variable "t"
	void Awake()
	{
		t = transform;
		rotation = Quaternion.Euler (rotationEuler);
	}

	// The step 1 is always checking if we'll use local or world rotation, animated or not
	void LateUpdate()
	{

		if (isLocal) {

			if (animated) {
				// Slerp with deltaTime over duration approaches the target exponentially and never
				// reaches it exactly. A duration of zero snaps at once.
				t.localRotation = Quaternion.Slerp (t.localRotation, rotation, Time.deltaTime / animationDuration);

			} else {
				t.localRotation = rotation;
			}

		} else {

			if (animated) {
				t.rotation = Quaternion.Slerp (t.rotation, rotation, Time.deltaTime / animationDuration);				

			} else {

				t.rotation = rotation;
			}
		}
	}
}
