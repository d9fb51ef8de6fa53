/*
 * Plays a button sound on ViewManager's shared AudioSource when touched and can give the button a
 * short scale pulse. With openAndClose set, successive touches alternate between the first and
 * second clips in buttonSounds; otherwise the first clip plays each time.
 */
using System.Collections;
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    [Tooltip("Will be play open and close sound or only open.")]
    public bool openAndClose = false;
    
    private bool openButton = false;
    private AudioSource audioSource;
    public bool scaleInTouch = true;
    private RectTransform rect;

    private Vector3 velocityStart;
    private bool start = false;
    private void Start() 
    {
        rect = GetComponent<RectTransform>();
    }

    private void SetAudioSourceInMoment()
    {
        audioSource = ViewManager.instance.soundUIButton;
    }
    // ##### ANIMATIONS
    private void StarAnimation()
    {
      // Coroutines are started only on an active, enabled object; start is set by
      // PlaySoundTouchButton.
      if(start && this.isActiveAndEnabled)
      {
        StartCoroutine(scaleInObject());
        StartCoroutine(scaleOutObject());        
      }
    }
    public void PlaySoundTouchButton() 
    {  
      start = true;
      SetAudioSourceInMoment();
      if(scaleInTouch)
      {
        StarAnimation();
      }
      if(openAndClose)
      {
        // openButton records which clip played last, so the next touch picks the other one.
        if(openButton)
        {
            if(audioSource)
            {
              audioSource.clip = ViewManager.instance.buttonSounds[1];
              openButton = false;
            }
        }else if(audioSource)
        {           
            audioSource.clip = ViewManager.instance.buttonSounds[0];
            openButton = true;
        }
      }else
      {
        audioSource.clip = ViewManager.instance.buttonSounds[0];
      }         
      audioSource.Play();

    }

    /// <summary>
    /// Takes a single step toward scale 1.3, covering 3 × deltaTime of the gap, then ends without
    /// looping.
    /// </summary>
    public IEnumerator scaleInObject()
    {  
      Vector3 scale = new Vector3(1.3f, 1.3f, 1.3f);   
      rect.localScale = Vector3.Lerp(rect.localScale, scale, 3 * Time.deltaTime);
      
      yield return new WaitForSeconds(0);      
    }

    public IEnumerator scaleOutObject()
    {        
      // After 0.2 seconds, takes one spring step toward unit scale, carrying velocityStart between
      // calls, and clears start.
      yield return new WaitForSeconds(0.2f);      
      Vector3 scale = new Vector3(1f, 1f, 1f);   
      rect.localScale = MotionEffects.LerpSpring(rect.localScale, scale, ref velocityStart, 0.7f, 0.3f);
      start = false;
      yield return new WaitForSeconds(0);      
    }

}
