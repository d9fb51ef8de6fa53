/*
 * Moves the object toward a new random destination each time the previous leg completes, easing
 * with LerpUtils.Lerp over a random duration. The destination is either a world point inside the
 * minRange to maxRange box or, with keepOnPoint, a point randomly offset from target.
 * targetPositioner is moved there so a RotateTowards on this object can face it. An Animator float
 * can also be driven from maxSpeed down to minSpeed over each leg.
 */
using UnityEngine;

public class RandomMovement : MonoBehaviour {
	public bool localMovement = true;

	private Transform t;

	[Header("Movement")]
	public LERP_TYPE movementType;
	public Vector3 minRange, maxRange;
	public float minDuration, maxDuration;
	private float duration;

	/// <summary>
	/// Starts at 1 so the first Update picks a destination; Reset sets it back to 1 to force a new
	/// leg.
	/// </summary>
	float interpolator = 1;
	private Vector3 currentPos, toPos;

	private float curve;

	[Header("Keep on specific point?")]
	public bool keepOnPoint;
	[ConditionalHide("keepOnPoint", true)]
	public Transform target;
	public Transform targetPositioner;

	[Header("Animations")]
	public bool animateSpeed;
	[ConditionalHide("animateSpeed", true)]
	public Animator animator;
	[ConditionalHide("animateSpeed", true)]
	public float minSpeed, maxSpeed;
	[ConditionalHide("animateSpeed", true)]
	public string parameterName;
	private float currentSpeed;
	private float speedDiff;

	[Header("Rotation")]
	public bool rotates;
	[HideInInspector]
	public RotateTowards rotateScr;

	void Awake () {
		t = transform;
	}

	void Start () {
		if (animateSpeed) {
			speedDiff = maxSpeed - minSpeed;
		}
		if (rotates) {
			rotateScr = GetComponent<RotateTowards>();
			if (targetPositioner == null) {
				Transform go = new GameObject() { name = gameObject.name + " - Movement Target" }.transform;
				go.SetParent(t.parent);
				targetPositioner = go;
			}
			rotateScr.target = targetPositioner;
		}
	}

	void Update () {
		if (interpolator >= 1) {
			if (keepOnPoint) {
				Vector3 vec = new Vector3(Random.Range(minRange.x, maxRange.x), Random.Range(minRange.y, maxRange.y), Random.Range(minRange.z, maxRange.z));
				targetPositioner.position = target.position;
				// The offset is applied in the positioner's parent space, so a rotated or scaled
				// parent also turns and stretches the random box.
				targetPositioner.localPosition += vec;
				toPos = targetPositioner.position;
			} else {
				toPos = new Vector3(Random.Range(minRange.x, maxRange.x), Random.Range(minRange.y, maxRange.y), Random.Range(minRange.z, maxRange.z));
			}
			targetPositioner.position = toPos;
			currentPos = t.position;
			interpolator = 0;
			duration = Random.Range(minDuration, maxDuration);
		}

		// For example, a duration of 2 at 60 frames per second adds about 0.0083 each frame, so a
		// leg lasts about 120 frames.
		interpolator += Time.deltaTime / duration;

		curve = LerpUtils.Lerp(interpolator, movementType);

		t.position = Vector3.Lerp(currentPos, toPos, curve);
		if (animateSpeed) {
			// A curve of 0 gives maxSpeed and a curve of 1 gives minSpeed; with 1 and 3, a curve
			// of 0.25 gives 3 - 2 * 0.25 = 2.5.
			currentSpeed = maxSpeed - speedDiff * curve;
			animator.SetFloat(parameterName, currentSpeed);
		}
	}

	public void Reset()
	{
		interpolator = 1;
		if (rotateScr != null) rotateScr.target = targetPositioner;
	}
}
