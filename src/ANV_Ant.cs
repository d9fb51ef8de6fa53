/*
 * Moves an ant along a waypoint path with iTween, keeps its leaf floating just above it, and
 * pauses the walk, the animation and the footstep sound while the leaf is held. Init must run
 * before Walk, because Walk and Tween use the path and speed that Init sets. Touching the collider
 * named Goal scores the leaf: a good leaf adds a point, and a bad leaf that was never dragged off
 * removes one.
 */
using UnityEngine;

public class ANV_Ant : MonoBehaviour {
  private Transform[] path;
  private Animator anim;
  public float speed;

  public ANV_Leaf leaf;

  private AudioSource audioSource;
  private AudioClip audioWalk;
  private AudioClip audioStop;

  void Awake () {
    // The leaf is unparented below, so it no longer follows the ant's transform; Update instead
    // copies the ant's position onto it every frame.
    anim = GetComponent<Animator>();
    audioSource = GetComponent<AudioSource>();

    // Sound
    leaf.transform.SetParent(null);
    audioSource.volume = 0.3f;

    foreach(AudioClip audioClip in S1G7_LIE_ANV.instance.audioListGame){
      if(audioClip.name=="ant_move"){
        audioWalk = audioClip;
      }
      else if(audioClip.name=="ant_stand"){
        audioStop = audioClip;
      }
    }
  }

  // Update is called once per frame
  void Update () {
    // Pausing the ant
    if(!leaf.touched){
      // Offset example: an ant at (2, 0, 5) puts the leaf at (2, 1, 4); while the leaf is held,
      // its own drag code positions it instead.
      Vector3 tempPos = transform.position;
      tempPos.y += 1f;
      tempPos.z -= 1f;
      leaf.transform.position = tempPos;
      iTween.Resume(this.gameObject);
      audioSource.clip = audioWalk;
    }
    else{
      iTween.Pause(this.gameObject);
      audioSource.clip = audioStop;
    }
    // If MissAction end Audio
    if(leaf.completed){
      audioSource.Stop();
    }
    else if(!audioSource.isPlaying){
      audioSource.Play();
    }
    anim.SetBool("paused", leaf.touched);
	}

  public void Init(){
    path = S1G7_LIE_ANV.instance.anvPaths.GetPath();
    speed = S1G7_LIE_ANV.instance.antSpeed;
    leaf.Init();
    audioSource.pitch = Random.Range(0.5f,1f);
  }

  public void Walk(){
    anim.SetFloat("speed", speed);
    transform.position = path[0].transform.position;
    Tween();
  }

  void Tween(){
    iTween.MoveTo(this.gameObject, iTween.Hash(
      "path", path,
      "speed", speed,
      "orienttopath", true,
      "looktime", 2.0,
      "easetype", "easeInOutSine",
      "oncomplete", "Complete"
    ));
  }

  /// <summary>
  /// iTween sends the oncomplete message at the path end. An ant whose leaf was not taken is
  /// hidden, and one whose leaf was taken stays active with zero speed.
  /// </summary>
  void Complete() {
    if(!leaf.completed){
      this.gameObject.SetActive(false);
    }
    else{
      speed = 0;
    }
  }

  void OnDrawGizmos() {
		if (path != null) {
			iTween.DrawPath(path);
		}
	}

  void OnTriggerEnter(Collider other) {
    if(other.name == "Goal"){
      if(leaf.isBad){
        // A bad leaf that was already dragged off scores nothing at the goal.
        if(!leaf.completed){
          S1G7_LIE_ANV.instance.antSlider.value -= 1;
          S1G7_LIE_ANV.instance.wrongSound.Play();
          S1G7_LIE_ANV.instance.anvPaths.AntGoal(false);
          S1G7_LIE_ANV.instance.DoFaceSad();

          ActivityManager.instance.SetOptionInCard(false, S1G7_LIE_ANV.cards.UAC_IEVN.ToString(), leaf.idWord, false);
          ActivityManager.instance.AddAttempt(S1G7_LIE_ANV.cards.UAC_IEVN.ToString(), leaf.idWord, false);
        }
      }
      else{
        Debug.Log("- GOAL");
        S1G7_LIE_ANV.instance.antSlider.value += 1;
        S1G7_LIE_ANV.instance.anvPaths.AntGoal();
        S1G7_LIE_ANV.instance.anvPleIQ.PlayCongratsSound();
        S1G7_LIE_ANV.instance.DoFaceHappy();

        ActivityManager.instance.SetOptionInCard(true, S1G7_LIE_ANV.cards.UAC_IEVP.ToString(), leaf.idWord, false);
        ActivityManager.instance.AddAttempt(S1G7_LIE_ANV.cards.UAC_IEVP.ToString(), leaf.idWord, true);
      }
    }
  }
}
