/*
 * Makes a character call a pet now and then. After SetPetTarget gives it a target, Update restarts
 * a coroutine every 4 to 8 seconds. The coroutine turns the character toward the pet over about a
 * quarter second, triggers the call animation and plays one of three calling clips at random.
 * Movement is disabled during the call and turned back on one second after the clip starts.
 */
using System.Collections;
using UnityEngine;

public class PetMasterController : MonoBehaviour {
  static string EXPRESSION_1_CLIP = "companion_expression_come_puppy";
  static string EXPRESSION_2_CLIP = "companion_expression_come";
  static string EXPRESSION_3_CLIP = "companion_expression_lets_go";

  public Animator animtr;
  public CharacterMovementSimple mvmtScr;

  private bool callPet;
  private bool playingAnimation;
  public Transform pet;
  private float cooldown;
  private Transform t;

  private AudioClip[] callingPetClips;

  private VFS vfs;

  private IEnumerator callingAnimation;

  private void Start() {
    vfs = new VFS();

    // When the bundle manager exists, clips come from asset bundles, looked for in the language
    // folder and then in the root. Otherwise they come from a local path for the language. A
    // missing clip throws.
    if (ABManager.GetInstance() != null) {
      vfs.useAB = true;

      vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("/");
    } else {
      vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
    }

    t = this.transform;

    callingPetClips = new AudioClip[] {
      vfs.Get<AudioClip>(EXPRESSION_1_CLIP, throwException: true),
      vfs.Get<AudioClip>(EXPRESSION_2_CLIP, throwException: true),
      vfs.Get<AudioClip>(EXPRESSION_3_CLIP, throwException: true),
    };
  }

  private void Update() {
    if (callPet) {
      cooldown -= Time.deltaTime;

      if (cooldown < 0) {
        // The first call happens on the first frame after SetPetTarget, because the cooldown
        // starts at zero.
        cooldown = Random.Range(4f, 8f);

        if (callingAnimation != null) {
          StopCoroutine(callingAnimation);
        }

        callingAnimation = PlayCallAnimation();
        StartCoroutine(callingAnimation);
      }
    }
  }

  public void SetPetTarget(Transform pet) {
    this.pet = pet;
    callPet = true;
    enabled = true;
  }

  private IEnumerator PlayCallAnimation() {
    mvmtScr.enabled = false;
    float interpolator = 0;

    while (interpolator < 1) {
      interpolator += Time.deltaTime / 0.25f;

      // The direction is flattened onto the ground plane, so the character only turns about the
      // vertical axis.
      Vector3 target = (pet.position - t.position);
      target.y = 0;

      target = target.normalized;

      Vector3 euler = Quaternion.LookRotation(target).eulerAngles;

      // The start rotation moves each frame while the blend factor grows to 1, so the turn eases
      // in and ends facing the pet exactly.
      t.rotation = Quaternion.Slerp(t.rotation, Quaternion.Euler(euler), interpolator);

      yield return null;
    }

    animtr.SetTrigger("call_pet");

    AudioManager.instance.PlayClip(callingPetClips[Random.Range(0, callingPetClips.Length)]);

    yield return new WaitForSeconds(1);

    mvmtScr.enabled = true;
  }
}
