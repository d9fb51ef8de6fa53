/*
 * Spins the object about the chosen axis at a rate proportional to the Rigidbody's z velocity.
 * Once SetToManualVelocity has supplied a CharacterMovementSimple, it uses that mover's negated
 * current speed instead, and only while the mover is moving. The rate is multiplied by
 * revolutionsPerVelocity and applied as degrees per second.
 */
using UnityEngine;

public class RotationByVelocity : MonoBehaviour {

	public Rigidbody rb;
	public Axis axis;

	private Transform t;
	private Vector3 rot;

	public float revolutionsPerVelocity;

	public bool manualVelocity;
	private CharacterMovementSimple manualVelocityModifier;

	// Use this for initialization
	void Start () {
		t = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (!manualVelocity) {
			switch (axis) {
			case Axis.X:
				rot = new Vector3(rb.velocity.z, 0, 0);
				break;
			case Axis.Y:
				rot = new Vector3(0, rb.velocity.z, 0);
				break;
			case Axis.Z:
				rot = new Vector3(0, 0, rb.velocity.z);
				break;
			}
			t.Rotate(rot * Time.deltaTime * revolutionsPerVelocity);
		} else {
			if (manualVelocityModifier.isMoving ()) {
				switch (axis) {
				case Axis.X:
					rot = new Vector3(-manualVelocityModifier.GetCurrentSpeed(), 0, 0);
					break;
				case Axis.Y:
					rot = new Vector3(0, -manualVelocityModifier.GetCurrentSpeed(), 0);
					break;
				case Axis.Z:
					rot = new Vector3(0, 0, -manualVelocityModifier.GetCurrentSpeed());
					break;
				}
				t.Rotate(rot * Time.deltaTime * revolutionsPerVelocity);
			}
		}
	}

	/// <summary>
	/// Switches to manual mode and stores the mover that every later Update reads.
	/// </summary>
	public void SetToManualVelocity(CharacterMovementSimple manualVelocityModifier) {
		this.manualVelocityModifier = manualVelocityModifier;
		manualVelocity = true;
	}
}
