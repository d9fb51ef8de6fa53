using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileSpeakerDance : MonoBehaviour
{   
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    IEnumerator Start()
    {
        List<AudioClip> audioList;

        // Only the speaker named LMSPDA1 chooses a random track; every other speaker copies its
        // clip so they all loop the same music.
        if(transform.name.Equals("LMSPDA1"))
        {
            audioList = ABManager.GetInstance().GetList<AudioClip>("sounds/bgm");
            audioSource.clip = audioList[Random.Range(0,audioList.Count)];
            audioSource.loop = true;
            audioSource.Play();
        }
        else
        {
            // Waits one frame, so the Start of LMSPDA1, which may run after this one, has chosen
            // the track before it is copied.
            yield return null;
            GameObject lmspda1 = GameObject.Find("LMSPDA1");
            // Without LMSPDA1 in the scene, this speaker stays silent.
            if(lmspda1 != null)
            {
                audioSource.clip = lmspda1.GetComponent<AudioSource>().clip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
    }
}
