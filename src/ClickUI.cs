/*
 * Handles UI pointer events: press plays pickClip and release plays dropClip on a sibling
 * AudioSource, press can also ask AudioManager to play audioClip, and a full click calls
 * actionOnClick with this component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public string buttonId;
    public Image image;
    [HideInInspector]
    public Action<ClickUI> actionOnClick;
    public AudioClip pickClip;
    public AudioClip dropClip;
    [HideInInspector]
    public AudioClip audioClip;
    AudioSource audioSource;

    public bool playButtonNameOnClick = false;

    // Start is called before the first frame update
    void Start() {
        // Without an AudioSource on this object, pick and drop sounds are skipped.
        audioSource = GetComponent<AudioSource>();
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (pickClip != null && audioSource != null) {
            audioSource.clip = pickClip;
            audioSource.Play();
        }

        if (playButtonNameOnClick && audioClip != null) {
            // Plays only when the flag is on and audioClip is set, and needs AudioManager.instance
            // to exist.
            AudioManager.instance.PlayClip(audioClip);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (dropClip != null && audioSource != null) {
            audioSource.clip = dropClip;
            audioSource.Play();
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // Unity raises a click only when press and release hit the same object, so pick and drop
        // sounds can play without this callback.
        if(actionOnClick!=null) {
            actionOnClick(this);
        }  
    }
}
