/*
 * Shows a hint panel by fading its canvas group in over one second and fades it out again after
 * timeDisplay seconds. On desktop the hint image is swapped for a mouse icon loaded from
 * Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHintVR : MonoBehaviour {

    public CanvasGroup canvasGroup;
    public float timeDisplay;
    public bool showWhenIsSet;
    public static bool enabledVR;
    public Image imgHint;
    
    void Start () {
        if (ViewManager.instance.IsDesktop ()) {
            imgHint.sprite = Resources.Load<Sprite> ("UI/icon_mouse");
        }
    }

    public void Hide(){
        StartCoroutine (ViewManager.instance.FadeOutCanvasGroup (canvasGroup, 1f));
    }

    public void Show(){
        Debug.Log ("<ui><hint> - Show UIHintVR " + timeDisplay);
        StartCoroutine (ViewManager.instance.FadeInCanvasGroup (canvasGroup, 1f));
        StartCoroutine (RunDisplay ());
    }

    /// <summary>
    /// The wait starts with the fade-in, so the panel begins fading out timeDisplay seconds after
    /// Show is called.
    /// </summary>
    IEnumerator RunDisplay(){
        yield return new WaitForSeconds (timeDisplay);
        Hide ();
    }
}
