/*
 * Loads companion voice clips into a list, then plays them alongside banner messages and handles
 * the end-of-activity congratulations and score. PrepareInstructions must run before Message for
 * any audio to play, though Message still shows the banner text when no clip matches. Clips come
 * from the given VFS, or otherwise from ABManager under a language-specific folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Companion_System_Common : MonoBehaviour
{

    [HideInInspector]
    public AudioSource audioSource;

    List<AudioClip> instructionsCompanion = new List<AudioClip>();
    private int totalScore = 0;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PrepareInstructions(string[] audiosToLoad, string path = "", VFS vfs = null)
    {
        foreach (string audio in audiosToLoad)
        {
            // Without ABManager the whole loop stops, even when a VFS is given, so clips added
            // earlier stay and later ones are skipped.
            if (ABManager.GetInstance() == null)
            {
                return;
            }

            AudioClip audioClip = null;
            
            if (vfs != null)
            {
                audioClip = vfs.Get<AudioClip>(audio, true);
            }
            else
            {
                // The folder is path, a slash, then the current language as text.
                audioClip = ABManager.GetInstance().GetAsset<AudioClip>(path + "/" + DataManager.lang.ToString(), audio);
            }

            if (audioClip != null)
            {
                Debug.Log("=== Audio Found : " + audioClip.name);
                instructionsCompanion.Add(audioClip);
            }
            else
            {
                Debug.LogError("=== Audio NOT Found : " + audio);
            }
        }
    }

    public void Message(string audio, int duration = 10)
    {
        // Matching is by clip name, so the first clip with that name wins.
        foreach (AudioClip clip in instructionsCompanion)
        {
            if (clip.name == audio)
            {
                ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audio));
                ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
                PlayAudio(clip);
                

                return;
            }
        }

        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audio));
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
    }

    public void MessageRandom(string[] audios, int duration = 10)
    {
        // Integer Range excludes the upper bound, giving an index from 0 to Length-1; an empty
        // array fails here.
        string audio = audios[UnityEngine.Random.Range(0, audios.Length)];
        Message(audio, duration);
    }

    public void PlayCongratsSound()
    {

        ActivityManager.instance.NextCongrat();

        ActivityManager.instance.audioCompanion.Play();
    }

    void PlayAudio(AudioClip a)
    {
        // Stop also cuts a one-shot still playing on this source, so two messages never overlap.
        audioSource.Stop();
        audioSource.PlayOneShot(a);
    }

    public void ShowCongratsView()
    {
        PlayCongratsSound();
        StartCoroutine(ShowCongratsViewCR());
    }

    IEnumerator ShowCongratsViewCR()
    {
        // Leaves two seconds for the congrats sound before the finish view opens.
        yield return new WaitForSeconds(2);
        ActivityManager.instance.DisplayFinishView();
    }

    public void SaveScore(int score)
    {
        // A score of zero or below leaves the earlier coin value unchanged.
        if (score > 0)
        {
            ActivityManager.instance.coins.coinsWonByPlay = score;
        }
    }


}
