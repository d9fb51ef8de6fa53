/*
 * Makes the object cry while the companion is near, using the nearness flag that LookAtObject on
 * the same object refreshes each frame. While the companion is near, both particle systems emit
 * and a crying clip plays in three-second turns; when it is away, emission stops. The clip is
 * chosen once in Start, so every turn for this instance uses the same one of the five clips.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class IntraEmotionCry : MonoBehaviour
{
    public AudioClip audioClip01;
    public AudioClip audioClip02;
    public AudioClip audioClip03;
    public AudioClip audioClip04;
    public AudioClip audioClip05;
    public ParticleSystem cryParticles01;
    public ParticleSystem cryParticles02;
    AudioSource audioSource;
    bool isCompanionNear;
    bool isCrying;

    int randomNum;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Integer Random.Range excludes the upper bound, so randomNum is 0 to 4, matching one case
        // below per clip.
        randomNum = Random.Range(0, 5);
        audioSource.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        isCompanionNear = GetComponent<LookAtObject>().companionLookAt;
        if (isCompanionNear)
        {
            print("Its near!");
            cryParticles01.enableEmission = true;
            cryParticles02.enableEmission = true;
            // Runs every frame while near, starting a new PlaySound coroutine only once the previous one has finished.
            if (!isCrying)
            switch (randomNum)
            {
                case 0:
                    StartCoroutine(PlaySound(audioClip01));
                    break;
                case 1:
                    StartCoroutine(PlaySound(audioClip02));
                    break;
                case 2:
                    StartCoroutine(PlaySound(audioClip03));
                    break;
                case 3:
                    StartCoroutine(PlaySound(audioClip04));
                    break;
                case 4:
                    StartCoroutine(PlaySound(audioClip05));
                    break;
            }
        }
        else
        {
            cryParticles01.enableEmission = false;
            cryParticles02.enableEmission = false;
        }
    }


    void OnDisable()
    {
        // Stopping the coroutine during its wait would leave isCrying true and block all later
        // turns, so it is reset here.
        StopAllCoroutines();
        isCrying = false;
    }

    IEnumerator PlaySound(AudioClip sound)
    {
        // Set before the wait so that Update starts no second coroutine during the three seconds;
        // it is cleared only after the clip is stopped.
        isCrying = true;
        audioSource.clip = sound;
        audioSource.Stop();
        audioSource.PlayOneShot(sound);
        yield return new WaitForSeconds(3f);
        audioSource.Stop();
        isCrying = false;
    }
}
