/*
 * One entry in the melody list, with its fields filled by K5_LML_RMN. A tap plays the melody's
 * spoken name, then hands control back through EnableUIMelodyToBegin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMelodyOption : MonoBehaviour
{
	[Header("UI")]
	public Text textNameMelody;
	public Text textAC;
	public Image imageIcon;

	[HideInInspector]
	public string id;
	
	[HideInInspector]
	public K5_LML_RMN mainScript;

	//Sounds
	[HideInInspector]
	public AudioClip clipNameMelody;

    /// <summary>
    /// Static id of the last tapped option, read by K5_LML_RMN once the listen instruction ends.
    /// </summary>
    public static string lastOptionSelected;

	void Start () {
		
	}
	
	public void Touch()
    {
		Debug.Log(" - Touch");
        mainScript.handHint.HideHand();
        mainScript.DisableOptionsInList();

        StartCoroutine(PlayNameAndContinue());



        // Runs after the coroutine's first wait has begun, well before the activity reads the id.
        lastOptionSelected = id;
	}

	public void PlayNameSound()
    {

	}

    /// <summary>
    /// Stops any name clip still playing, plays this one and waits its length plus half a second
    /// before continuing.
    /// </summary>
    IEnumerator PlayNameAndContinue () {
        if (mainScript.audioNamesMelodies.isPlaying)
        {
            mainScript.audioNamesMelodies.Stop();
        }
        mainScript.audioNamesMelodies.clip = clipNameMelody;
        mainScript.audioNamesMelodies.Play();

        yield return new WaitForSeconds(mainScript.audioNamesMelodies.clip.length + 0.5f);

        mainScript.EnableUIMelodyToBegin();
        yield return null;
    }
}
