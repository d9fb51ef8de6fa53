/*
 * A round audio button that fades in and out through FadingUI and plays a short random piece of
 * its clip. SetAudioButton gives it the clip and the sample length in seconds. Clicking starts a
 * pulsing scale animation with radiance circles and plays the sample, and after that time the
 * volume fades out. Press and release scale the button up and back down. Clicks are ignored while
 * a sample plays, and the pulse turns off raycasts until it ends, restoring them only when
 * EnableClick was called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.EventSystems;

[RequireComponent(typeof(FadingUI))]
[RequireComponent(typeof(AudioSource))]
public class AudioButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public RadianceCircles radianceCircles;

    private AudioSource audioSource;
    private FadingUI fadingScr;
    private AudioClip clip;
    /// <summary>
    /// Pulse bounds: the button swings between 1× and 1.1× its scale.
    /// </summary>
    private static Vector2 MAX_SCALE = new Vector2(1.1f, 1.1f);
    private static Vector2 MIN_SCALE = new Vector2(1f, 1f);
    private float volume;
    private Transform t;
    private ProceduralImage proceduralImage;
    /// <summary>
    /// Static, so one handle is shared by every AudioButton, and each new scale animation replaces
    /// it.
    /// </summary>
    private static IEnumerator scaleAnimation;
    /// <summary>
    /// Set by Start, so the public setters can run Start themselves if called before Unity does.
    /// </summary>
    private bool initialized;
    private float fadeOutVolumeDuration = 1f;
    /// <summary>
    /// Length of the played sample in seconds, and also how long the pulse lasts.
    /// </summary>
    private int sampleDuration;
    private IEnumerator playingAudioCrt;

    private void Start()
    {
        proceduralImage = GetComponent<ProceduralImage>();
        fadingScr = GetComponent<FadingUI>();
        audioSource = GetComponent<AudioSource>();
        volume = audioSource.volume;
        t = transform;
        initialized = true;
    }

    public void SetAudioButton(AudioClip clip, int duration)
    {
        // Lets callers set the button up before Unity has run Start.
        if (initialized == false)
            Start();
        this.clip = clip;
        sampleDuration = duration;
    }


    /// <summary>
    /// Fades the component in the audio
    /// </summary>
    public void ShowAudioButton()
    {
        gameObject.SetActive(true);
        // Alpha is forced to zero first so the fade always starts from invisible.
        fadingScr.AlphaZero();
        fadingScr.FadeInGroup();
    }

    public void StartPlayingAnimation()
    {
        if (scaleAnimation != null)
            StopCoroutine(scaleAnimation);
        scaleAnimation = AnimateScale();
        StartCoroutine(scaleAnimation);
    }

    public void PlayAudioClip(bool random = false)
    {
        if (playingAudioCrt != null)
            StopCoroutine(playingAudioCrt);
        playingAudioCrt = PlayAudioForSeconds(random);
        StartCoroutine(playingAudioCrt);
    }


    /// <summary>
    /// Fades the component out the audio
    /// </summary>
    public void HideAudioButton()
    {
        fadingScr.AlphaOne();
        fadingScr.FadeOutGroup();
        audioSource.Stop();
    }


    /// <summary>
    /// Set for the length of the sample plus its fade-out, so clicks during that time are ignored.
    /// </summary>
    private bool playingClip = false;
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if(!playingClip)
        {
            StartPlayingAnimation();
            PlayAudioClip(true);
        }
    }

    public IEnumerator PlayAudioForSeconds(bool random = false)
    {
        playingClip = true;

        audioSource.volume = volume;
        audioSource.clip = clip;
        // Chooses a random start so that a full sample fits, for example any point from 0 to 7 s
        // for a 10 s clip and a 3 s sample; a clip shorter than the sample starts at 0.
        audioSource.time = Random.Range(0f, audioSource.clip.length > sampleDuration ? audioSource.clip.length - sampleDuration : 0f);
        audioSource.Play();

        yield return new WaitForSeconds(sampleDuration);

        // The volume falls by one unit per fadeOutVolumeDuration, so a full volume of 1 fades out
        // in about 1 s.
        while(audioSource.volume > 0f)
        {
            audioSource.volume -= (Time.deltaTime / fadeOutVolumeDuration); 
            yield return null;
        }

        playingClip = false;
    }

    private IEnumerator AnimateScale()
    {
        Vector2 toScale = MAX_SCALE;
        bool scaleUp = true;
        float interpolator = 0;
        float timming = 0.5f;
		Vector2 initialScale = t.localScale;
        // Clicks are turned off while pulsing.
        proceduralImage.raycastTarget = false;
        float animationDuration = sampleDuration;
        radianceCircles.ShowCircles();

        while (animationDuration > 0)
        {
            // Each half-swing takes 0.5 s because the interpolator grows by deltaTime/0.5.
            interpolator += Time.deltaTime / (timming);
            t.localScale = Vector2.Lerp(initialScale, toScale, interpolator);
            // Lerp stops changing once the interpolator reaches 1, so the exact match happens and
            // the pulse direction flips.
            if (Vector2.Distance(t.localScale, toScale).Equals(0))
            {
                scaleUp = !scaleUp;
                toScale = scaleUp ? MAX_SCALE : MIN_SCALE;
                initialScale = t.localScale;
                interpolator = 0;
            }
            animationDuration -= Time.deltaTime;
            yield return null;
        }
        // After the pulse time has passed, the button eases back to 1× over about 1 s.
        toScale = MIN_SCALE;
        interpolator = 0;
		initialScale = t.localScale;
        timming = 1f;
        while (!Vector2.Distance(t.localScale, toScale).Equals(0))
        {
            interpolator += Time.deltaTime / (timming);
            t.localScale = Vector2.Lerp(initialScale, toScale, interpolator);
            yield return null;
        }
        // Clicks come back only if EnableClick was the last of the two click calls.
        if(clickEnabled)
            proceduralImage.raycastTarget = true;
        radianceCircles.StopCircles();
    }

    bool clickEnabled = false;
    public void EnableClick()
    {
        if (initialized == false)
            Start();
        proceduralImage.raycastTarget = true;
        clickEnabled = true;
    }

    public void DisableClick()
    {
        if (initialized == false)
            Start();
        proceduralImage.raycastTarget = false;
        clickEnabled = false;
    }
    private IEnumerator ScaleUp()
    {
        Vector2 toScale = MAX_SCALE;
        float interpolator = 0;
        // Quarter-second grow while pressed, twice as slow as the 0.125 s shrink on release.
        float timming = 0.25f;
        Vector2 initialScale = t.localScale;
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / (timming);
            t.localScale = Vector2.Lerp(initialScale, toScale, interpolator);
            yield return null;
        }
    }

    private IEnumerator ScaleDown()
    {
        Vector2 toScale = MIN_SCALE;
        float interpolator = 0;
        float timming = 0.125f;
        Vector2 initialScale = t.localScale;
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / (timming);
            t.localScale = Vector2.Lerp(initialScale, toScale, interpolator);
            yield return null;
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if(scaleAnimation!=null)
            StopCoroutine(scaleAnimation);
        scaleAnimation = ScaleUp();
        StartCoroutine(scaleAnimation);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (scaleAnimation != null)
            StopCoroutine(scaleAnimation);
        scaleAnimation = ScaleDown();
        StartCoroutine(scaleAnimation);
    }
}
