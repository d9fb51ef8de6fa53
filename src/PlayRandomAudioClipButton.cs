/*
 * Plays clips one at a time, passing the array to ActivityManager.DisorderOptions at the start of
 * each pass, and sets an animator highlight for as long as each clip lasts.
 */
using System.Collections;
using UnityEngine;

public class PlayRandomAudioClipButton : MonoBehaviour {
    public AudioClip[] clips;
    private bool disordered;
    private int currentIndex = -1;
    public Animator animator;
    private AudioClip lastPlayedClip;
    public void PlayRandomClip() {
        // A currentIndex of -1 marks the first call, so that call also starts a pass, the same as
        // running past the end of the array.
        if (currentIndex >= clips.Length || currentIndex == -1) {
            currentIndex = 0;
            ActivityManager.DisorderOptions<AudioClip>(clips);
        }
        lastPlayedClip = clips[currentIndex];
        AudioManager.instance.PlayDiscreteClip(clips[currentIndex++]);
        StartCoroutine(AnimateButtonPlayingScale());
    }
    private IEnumerator AnimateButtonPlayingScale() {
        if(animator != null) {
            animator.SetBool("ScaleHighlight", true);
            yield return new WaitForSeconds(lastPlayedClip.length);
            animator.SetBool("ScaleHighlight", false);
        }
    }
}
