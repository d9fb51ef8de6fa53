/*
 * Drives a creature's animation and voice. Init loads its clips through the VFS, starts the
 * looping idle sound and turns on the update flag. Update then fires a random burp or hungry
 * reaction every 7 to 19 seconds, unless the eating state is playing. Eat, Angry, Burp and Hungry
 * are coroutines that share one pattern: clear update to pause random reactions, stop the idle
 * loop, set an animator trigger, play one-shot clips, wait, then resume the idle loop and set
 * update again. The reactions use clip arrays that only Init fills.
 */
using System.Collections;
using UnityEngine;

public class MonsterOfCookies : MonoBehaviour {
  private Animator animtr;
  private float triggerRandomAnimation;
  private AudioClip[] eatingClips;
  private AudioClip[] angryClips;
  private AudioClip[] hungryClips;
  private AudioClip[] burpClips;
  private AudioClip idleClip;
  private AudioSource audioSource;

  private AudioClip[] happyPhraseClips;
  private AudioClip[] angryPhraseClips;

  private bool update;

  private void Awake() {
    animtr = GetComponent<Animator>();
    audioSource = GetComponent<AudioSource>();

    // The int overload of Random.Range leaves out the upper bound, so this is a whole number of
    // seconds from 7 to 19.
    triggerRandomAnimation = Random.Range(7, 20);
  }

  private void Update() {
    if (update) {
      triggerRandomAnimation -= Time.deltaTime;

      if (triggerRandomAnimation < 0) {
        triggerRandomAnimation = Random.Range(7, 20);

        // Skips the random reaction but still resets the timer while layer 0 is in the eating
        // state.
        if (!animtr.GetCurrentAnimatorStateInfo(0).IsName("monster_of_letters_eating")) {
          // Range(0, 2) yields 0 or 1, so each reaction has an even chance.
          switch (Random.Range(0, 2)) {
            case 0:
              StartCoroutine(Burp());
              break;
            case 1:
              StartCoroutine(Hungry());
              break;
          } // switch
        }
      }
    }
  }

  /// <summary>
  /// Every lookup throws if its clip is missing. Phrase clips come from a folder named after the
  /// current language.
  /// </summary>
  public void Init(VFS vfs) {
    eatingClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/monster_eating_01", throwException: true),
    };

    angryClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/monster_angry_01", throwException: true),
    };

    hungryClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/monster_hungry_01", throwException: true),
    };

    burpClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/monster_burp_01", throwException: true),
    };

    idleClip = vfs.Get<AudioClip>("Sounds/monster_idle_01", throwException: true);

    happyPhraseClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/monster_oh_i_like_this", throwException: true),
      vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/monster_wonderful", throwException: true),
      vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/monster_yum_so_tasty", throwException: true),
    };

    angryPhraseClips = new AudioClip[] {
      vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/monster_argh_i_dont_like_this", throwException: true),
    };

    PlayIdleSound();
    update = true;
  }

  public IEnumerator Eat() {
    update = false;
    // The timer does not count down while update is false, so these 3 seconds push the next random
    // reaction further past the moment the reaction ends.
    triggerRandomAnimation += 3;

    audioSource.Stop();

    animtr.SetTrigger("eat");

    // The eating sound starts one second after the trigger. The happy phrase follows once the
    // eating clip has finished.
    yield return new WaitForSeconds(1);

    AudioClip clip = eatingClips[Random.Range(0, eatingClips.Length)];
    audioSource.PlayOneShot(clip);

    yield return new WaitForSeconds(clip.length);

    AudioClip clip2 = happyPhraseClips[Random.Range(0, happyPhraseClips.Length)];
    audioSource.PlayOneShot(clip2);

    yield return new WaitForSeconds(clip2.length);

    // Play resumes the idle clip, which PlayIdleSound left assigned to the source; PlayOneShot
    // does not replace it.
    audioSource.Play();

    update = true;
  }

  public IEnumerator Burp() {
    update = false;
    audioSource.Stop();

    animtr.SetTrigger("burp");

    AudioClip clip = burpClips[Random.Range(0, burpClips.Length)];
    audioSource.PlayOneShot(clip);

    yield return new WaitForSeconds(clip.length);

    audioSource.Play();
    update = true;
  }

  public IEnumerator Angry() {
    update = false;
    triggerRandomAnimation += 3;
    audioSource.Stop();

    animtr.SetTrigger("angry");

    AudioClip clip = angryClips[Random.Range(0, angryClips.Length)];
    audioSource.PlayOneShot(clip);

    // The growl and the phrase start together, but the wait below uses only the growl clip's
    // length.
    AudioClip phrase = angryPhraseClips[Random.Range(0, angryPhraseClips.Length)];
    audioSource.PlayOneShot(phrase);

    yield return new WaitForSeconds(clip.length);

    audioSource.Play();

    update = true;
  }

  public IEnumerator Hungry() {
    update = false;
    audioSource.Stop();

    animtr.SetTrigger("hungry");

    AudioClip clip = hungryClips[Random.Range(0, hungryClips.Length)];
    audioSource.PlayOneShot(clip);

    yield return new WaitForSeconds(clip.length);

    audioSource.Play();
    update = true;
  }

  /// <summary>
  /// Sets the idle clip as the source's looping clip; the reactions rely on it to resume.
  /// </summary>
  public void PlayIdleSound() {
    audioSource.clip = idleClip;
    audioSource.loop = true;
    audioSource.Play();
  }

  /// <summary>
  /// Volume is set on the shared source, so it affects the idle loop and the one-shot clips alike.
  /// </summary>
  public void SetSoftVolume() {
    audioSource.volume = 0.15f;
  }

  public void SetNormalVolume() {
    audioSource.volume = 1;
  }
}
