/*
 * Gives each leaf a random good or bad word and lets the player drag it off its ant. Dragging a
 * bad leaf more than one world unit counts as a correct pick and hides the leaf; doing so with a
 * good leaf counts as a wrong pick and releases it. ANV_Ant reads the public touched flag each
 * frame to pause the ant, and reads completed to stop its sound. Awake picks the word once, while
 * Init only resets the position, tilt and flags so the leaf can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ANV_Leaf : MonoBehaviour
{
	public TextMesh textMesh;
	public Texture goodWordLeaf;
	public Texture badWordLeaf;

	private MeshRenderer mesh;

	public bool isBad;
	public bool touched;
	private Vector3 startMousePos;
	private Vector3 startPos;
	public bool completed;

	[Header("Anim Scale")]
	public AnimateScaleUpDown animLeaf;

	[HideInInspector]
	public string idWord;

  /// <summary>
  /// Each entry is a text key for DataManager.GetTextWords, and with the value_ prefix removed it
  /// also names the audio passed to PlayAudio.
  /// </summary>
  string[] goodWords = new string[] {
    "value_give",
    "value_help",
    "value_empathy",
    "value_friends",
    "value_effort",
    "value_will",
    "value_fun",
    "value_cheer_up",
    "value_friendly",
    "value_love",
    "value_mercy",
    "value_compassionate",
    "value_educated",
    "value_honest",
    "value_democratic",
    "value_optimism",
    "value_collaboration"
  };

  string[] badWords = new string[] {
    "value_hate",
    "value_envy",
    "value_selfishness",
    "value_advantage",
    "value_destroy",
    "value_violence",
    "value_opportunism",
    "value_confrontation",
    "value_disrespectful",
    "value_insensitive",
    "value_gossip",
    "value_intrigue",
    "value_annoying",
    "value_dishonest",
    "value_dictatorship",
    "value_pessimist"
  };

  public void Init(){
    touched = false;
    animLeaf.SetAnimToOrigin();
    transform.position = new Vector3(0f, 100, 0f); // Out of screen
    // Integer Random.Range returns 0 to 99, so the values 51 to 99 (49 in 100) pick -20 degrees
    // and the rest pick -60.
    if(Random.Range(0, 100)>50){
      transform.rotation = Quaternion.Euler(0,0,-20);
    }
    else{
      transform.rotation = Quaternion.Euler(0,0,-60);
    }
    completed = false;
    gameObject.SetActive(true);
  }

	void Awake()
	{
		mesh = GetComponent<MeshRenderer>();
		string myText = "";

    // Uses the same 49-to-51 split as Init, here choosing between a good word and a bad word.
    if(Random.Range(0, 100)>50){
      mesh.material.mainTexture = goodWordLeaf;
      idWord = goodWords[Random.Range(0,goodWords.Length)];
      myText = DataManager.instance.GetTextWords(idWord);
    }
    else{
      isBad = true;
      mesh.material.mainTexture = badWordLeaf;
      idWord = badWords[Random.Range(0,badWords.Length)];
      myText = DataManager.instance.GetTextWords(idWord);
    }
    textMesh.text = myText;
}

  void OnMouseDown()
  {
    // For example, value_cheer_up becomes cheer_up.
    string aux = idWord.Replace("value_","");
    S1G7_LIE_ANV.instance.PlayAudio(aux);
		touched = true;
		animLeaf.SetAnimToTarget();
		startPos = transform.position;
		startMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	void OnMouseUp()
	{
		touched = false;
		animLeaf.SetAnimToOrigin();
	}

  void Update()
  {
    if (touched)
    {
      // The delta is measured from the press point; for example, moving from (0, 0) to (0.8, 0.7)
      // gives about 1.06, which passes the one-unit threshold.
      Vector3 cursorDelta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - startMousePos;
      transform.position = startPos + cursorDelta;
      if(cursorDelta.magnitude>1f){
        if(!isBad){
          S1G7_LIE_ANV.instance.wrongSound.Play();
          // NOT GOOD LEAF
          S1G7_LIE_ANV.instance.anvPleIQ.Message("companion_wrong_pick_ants", 3);
          // Clearing touched lets ANV_Ant snap the leaf back above the ant and resume walking.
          touched = false;

          ActivityManager.instance.SetOptionInCard(false, S1G7_LIE_ANV.cards.UAC_IEVP.ToString(), idWord, false);
          ActivityManager.instance.AddAttempt(S1G7_LIE_ANV.cards.UAC_IEVP.ToString(), idWord, false);
        }
        else{
          S1G7_LIE_ANV.instance.correctSound.Play();
          S1G7_LIE_ANV.instance.anvPleIQ.PlayCongratsSound();
          touched = false;
          completed = true;

          ActivityManager.instance.SetOptionInCard(true, S1G7_LIE_ANV.cards.UAC_IEVN.ToString(), idWord, false);
          ActivityManager.instance.AddAttempt(S1G7_LIE_ANV.cards.UAC_IEVN.ToString(), idWord, true);

          gameObject.SetActive(false);
        }
      }
    }
  }
}
