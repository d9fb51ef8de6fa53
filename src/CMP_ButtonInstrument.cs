/*
 * Lets a palette instrument be dragged out of its container and dropped onto a pattern slot.
 * OnPointerDown takes the icon out of layout and reparents it to the drag area, Update then moves
 * it by the pointer delta, and the 2D trigger callbacks remember the last slot it touched.
 * OnPointerUp asks K5_GME_CMP whether that slot accepts the instrument and places a pattern icon
 * if so, then puts the button back in the instruments container either way.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CMP_ButtonInstrument : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool mouseDown = false;
    Vector3 startMousePos;
    Vector3 startPos;
    Vector3 initialPosition;
    Vector3 patternPosition;
    string patternName;
    private Image iconImage;
    private int sortingOrderInitial;
    private AudioSource audioSourceComp;
    private LayoutElement m_layoutElement;
    void Awake()
    {
        iconImage = GetComponent<Image>();
        audioSourceComp = GetComponent<AudioSource>();
        m_layoutElement = GetComponent<LayoutElement>();
    }

    void Update()
    {
        if (mouseDown)
        {
            // Adds the screen-space pointer delta since pointer down, so the grab offset is kept;
            // e.g. an icon at (100,200) with the pointer moving from (110,210) to (150,260) ends
            // at (140,250).
            transform.position = startPos + (Input.mousePosition - startMousePos);
        }
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (K5_GME_CMP.instance.instructionsMode) { return; }
        mouseDown = true;
        // ignoreLayout removes the icon from its parent's layout calculation, so the layout group
        // does not reposition it while it is dragged.
        m_layoutElement.ignoreLayout = true;

        startPos = transform.position;
        startMousePos = Input.mousePosition;

        // The icon leaves the instruments container for the length of the drag; OnPointerUp
        // parents it back there.
        transform.SetParent(K5_GME_CMP.instance.DragArea);

        K5_GME_CMP.instance.PlaySound(transform.name);
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (K5_GME_CMP.instance.instructionsMode) { return; }

        mouseDown = false;
        // A zero patternPosition means no slot trigger is currently touched, so the drop is only
        // accepted while touching a slot.
        if (K5_GME_CMP.instance.CanPutInPattern(patternName) && patternPosition != Vector3.zero)
        {
            K5_GME_CMP.instance.SetPatternIcon(patternPosition, transform.name, patternName, null);
            audioSourceComp.Play();
            // Only the first successful placement of a play, per the played flag, records the
            // coins and the attempt.
            if(!K5_GME_CMP.played) {
                K5_GME_CMP.played = true;
                ActivityManager.instance.coins.coinsTotalWon = 5;

                // The option key is the fourth underscore-separated segment of the object name, so
                // the name needs at least four segments or the Split index throws.
                ActivityManager.instance.SetOptionInCard(true,K5_GME_CMP.cards.UAC_CCMP.ToString(),transform.name.Split('_')[3],false);
                ActivityManager.instance.AddAttempt(K5_GME_CMP.cards.UAC_CCMP.ToString(),transform.name.Split('_')[3],true);
                Debug.Log(transform.name);
            }
            
        }

        // This runs whether or not the drop was accepted, so the button itself always returns to
        // the container; an accepted drop is handed to SetPatternIcon with a null instrument.
        transform.SetParent(K5_GME_CMP.instance.containerInstruments);
        m_layoutElement.ignoreLayout = false;
        K5_GME_CMP.instance.handHint.HideHand();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Any entered trigger becomes the candidate slot, and the latest entry wins when triggers
        // overlap.
        patternPosition = collision.transform.position;
        patternName = collision.transform.name;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Only leaving the remembered slot clears it, so exiting an older overlapped trigger keeps
        // the newer candidate.
        if (collision.transform.name == patternName)
        {
            patternPosition = Vector3.zero;
            patternName = null;
        }
    }
}
