/*
 * Base component for a named sea character, holding its audio sources, clips and Animator. It lets
 * derived classes pick random animations without playing the same one twice in a row. Start is
 * virtual and empty so subclasses can override it. AddAudioSources attaches a number of new
 * AudioSources that do not play on awake. The last animation chosen is kept in lastNumAnimation.
 */
using UnityEngine;

public class WelveLorCharacter : MonoBehaviour
{

    public enum CharacterId
    {
        crab,
        fish,
        octopus,
        shark,
        turtle
    }

    [Header("CHARACTER IDENTIFICATION")]
    public CharacterId id;

    [Header("AUDIO (WelveLorCharacter.cs)")]
    public AudioClip[] clips;
    public AudioSource audioEnv;
    public AudioSource[] sounds;

    
    [Header("ANIMATION (WelveLorCharacter.cs)")]
    public Animator anim;
    public AnimatorStateInfo stateInfo;

    //PRIVATE PARAMS
    int lastNumAnimation = -1;

    protected virtual void Start()
    {

    }

    /// <summary>
    /// Sources are added to obj, not to this character, and are not stored in sounds or anywhere
    /// else.
    /// </summary>
    public void AddAudioSources(GameObject obj, int num)
    {
        for (int i = 0; i < num; i++)
        {
            AudioSource newAudioSource = obj.AddComponent<AudioSource>();
            newAudioSource.playOnAwake = false;
        }
    }

    private void PlayEnvironmentSound()
    {
        if (this.audioEnv != null)
        {
            if (this.audioEnv.clip != null)
            {
                this.audioEnv.Play();
            }
        }

    }

    /// <summary>
    /// When numAnim is 1 or less, returns 0 and records it. Otherwise it rerolls until the result
    /// differs from the previous pick; for example, with numAnim 3 and a previous pick of 1, only 0
    /// or 2 are accepted.
    /// </summary>
    public int GetRandomAnimation(int numAnim)
    {
        if (numAnim <= 1)
        {
            this.lastNumAnimation = 0;
            return 0;
        }

        bool randomNumberIsValid = false;
        int newRandomAnimation = -1;
        while (!randomNumberIsValid)
        {
            // Random.Range with int bounds excludes the upper bound, so results run from 0 to
            // numAnim - 1.
            newRandomAnimation = Random.Range(0, numAnim);

            if (this.lastNumAnimation != newRandomAnimation)
            {
                this.lastNumAnimation = newRandomAnimation;
                randomNumberIsValid = true;
            }
        }

        return newRandomAnimation;
    }



}
