using UnityEngine;
using System.Collections.Generic;

public class TileSpeakerDance : MonoBehaviour
{   
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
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
            GameObject lmspda1 = GameObject.Find("LMSPDA1");
            // Without LMSPDA1 in the scene, this speaker stays silent.
            if(lmspda1 != null)
            {
                AudioSource lmspda1AudioSource = lmspda1.GetComponent<AudioSource>();
                audioSource.clip = lmspda1AudioSource.clip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
    }
}
