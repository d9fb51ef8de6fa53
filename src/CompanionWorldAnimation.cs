/*
 * Maps animation names to companion actions reached through the CompanionWorldCore singleton,
 * which must be set up before Start reads the legs transform. Most names call CompanionBehavior
 * methods. Sit, stand, row and unrow rotate the leg or arm transforms directly, and the parachute
 * names also scale the parachute and play sounds.
 */
using UnityEngine;

public class CompanionWorldAnimation : MonoBehaviour {

	/// <summary>
	/// Captured in Start so that "stand" can undo "sit".
	/// </summary>
	Quaternion initialRotationLeg;

	void Start(){
		initialRotationLeg = CompanionWorldCore.instance.m_avatarBodyParts.legs.localRotation;
	}

	public void Animate(string animationName, bool clearStates = false){
		if (clearStates) {
			// With clearStates set, the animation runs only if ClearStates returns true, and only
			// after animator playback is stopped.
			if (CompanionWorldCore.instance.m_companionBehavior.ClearStates ()) {
				CompanionWorldCore.instance.m_companionBehavior.GetAnimator ().StopPlayback ();
				AnimateHandler (animationName);
			}
		} else {
			AnimateHandler (animationName);
		}
	}

	string lastAnimation = "";

	private void AnimateHandler(string animationName){
		switch (animationName){
		case "idle": CompanionWorldCore.instance.m_companionBehavior.SetIdle();
			break;
		case "walk": CompanionWorldCore.instance.m_companionBehavior.Walk(Vector3.zero);
			break;
		case "celebrate": CompanionWorldCore.instance.m_companionBehavior.Celebrate();
			break;
		case "spiral": CompanionWorldCore.instance.m_companionBehavior.AnimateTransform();
			break;
		case "salute": CompanionWorldCore.instance.m_companionBehavior.SayHello();
			break;
		case "sit": CompanionWorldCore.instance.m_avatarBodyParts.legs.localRotation = Quaternion.Euler (-70f, 0, 0);
			break;
		case "stand": CompanionWorldCore.instance.m_avatarBodyParts.legs.localRotation = initialRotationLeg;
			break;
		case "row": CompanionWorldCore.instance.m_avatarBodyParts.arms.localRotation = Quaternion.Euler(-40f, 0, 0);
			break;
		case "unrow": CompanionWorldCore.instance.m_avatarBodyParts.arms.localRotation = Quaternion.Euler(0f, 0, 0);
			break;
		case "run": CompanionWorldCore.instance.m_companionBehavior.Run();
			break;
		case "floating": CompanionWorldCore.instance.m_companionBehavior.Floating();
			break;
		case "parachute_on":
			CompanionWorldCore.instance.prefabParachute.localScale = Vector3.one;
			CompanionWorldCore.instance.prefabParachute.gameObject.SetActive (true);
			CompanionWorldCore.instance.m_companionBehavior.Parachute (true);
			CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio ("effect_weee");
			break;
		case "parachute_off":
			CompanionWorldCore.instance.m_companionBehavior.Parachute (false);
			// ScaleBy multiplies the scale, so an amount of zero shrinks the parachute to nothing
			// over 1.5 s; parachute_on sets it back to one.
			iTween.ScaleBy (CompanionWorldCore.instance.prefabParachute.gameObject, iTween.Hash("amount", Vector3.zero, "time", 1.5f,"easetype", "easeOutSine"));
			CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio ("effect_parachute_close");
			break;
		// Unknown names fall back to idle.
		default: CompanionWorldCore.instance.m_companionBehavior.SetIdle();
			break;
		}
	}
} 
