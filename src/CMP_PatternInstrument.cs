/*
 * Handles an instrument icon already placed on a pattern slot, which can be dragged to another
 * slot, back to where it was, or onto the recycle bin. OnPointerDown releases its slot through
 * K5_GME_CMP and shows the bin. Update follows the pointer and pulses the bin while the icon is
 * over it, and the trigger callbacks track the slot or bin underneath. OnPointerUp destroys the
 * icon over the bin. Otherwise it re-registers the icon with SetPatternIcon at the new slot if
 * CanPutInPattern allows, or else at lastPosition and lastPatternName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CMP_PatternInstrument : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool mouseDown = false;
    Vector3 startMousePos;
    Vector3 startPos;

    Vector3 lastPosition;
    Vector3 patternPosition;
    string patternName;
    string lastPatternName;
    private int sortingOrderInitial;
    private bool droppedIntoRecicleBin = false;

    private Image iconImage;
    private Animation anima;

    /// <summary>
    /// Uses iconImage, which Awake fetches, so this must run after Awake; initPatternName becomes
    /// the fallback slot if the first drag is rejected.
    /// </summary>
    public void Init(Sprite instrumentSprite, Vector3 pos, string initPatternName)
    {
        iconImage.sprite = instrumentSprite;
        iconImage.preserveAspect = true;
        // z is set to -1 here and on every accepted drop, so placed icons share one depth.
        pos.z = -1;
        transform.position = pos;
        lastPosition = pos;
        lastPatternName = initPatternName;

        RectTransform m_rectTransform = iconImage.GetComponent<RectTransform>();

        // Landscape moves each edge of the image 5 units out from its anchors and portrait moves
        // each edge 5 units in, making the image 10 units larger or smaller per axis.
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
        {
            m_rectTransform.offsetMin = new Vector2(-5, m_rectTransform.offsetMin.y);
            m_rectTransform.offsetMax = new Vector2(5, m_rectTransform.offsetMax.y);

            m_rectTransform.offsetMax = new Vector2(m_rectTransform.offsetMax.x, 5);
            m_rectTransform.offsetMin = new Vector2(m_rectTransform.offsetMin.x, -5);
        }
        else
        {
            m_rectTransform.offsetMin = new Vector2(5, m_rectTransform.offsetMin.y);
            m_rectTransform.offsetMax = new Vector2(-5, m_rectTransform.offsetMax.y);

            m_rectTransform.offsetMax = new Vector2(m_rectTransform.offsetMax.x, -5);
            m_rectTransform.offsetMin = new Vector2(m_rectTransform.offsetMin.x, 5);
        }
    }

    void Awake()
    {
        iconImage = transform.GetChild(0).GetComponent<Image>();
        anima = transform.GetChild(0).GetComponent<Animation>();
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (K5_GME_CMP.instance.instructionsMode) { return; }
        AnimationEffect();

        mouseDown = true;

        startPos = transform.position;
        startMousePos = Input.mousePosition;

        // Releases the current slot at drag start; a rejected drop registers the icon again at
        // lastPatternName, so the slot is taken back.
        K5_GME_CMP.instance.ClearPatternIcon(patternName);

        K5_GME_CMP.instance.recicleBin.SetActive(true);

        // The icon is at unit scale while dragged, and OnPointerUp applies scaleOnDrop once it
        // lands.
        transform.localScale = Vector2.one;
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (K5_GME_CMP.instance.instructionsMode) { return; }
        K5_GME_CMP.instance.recicleBin.SetActive(false);

        if (droppedIntoRecicleBin)
        {
            // Stops the pulse that Update started and restores the bin scale before destroying the
            // icon, because this object's Update will not run again to undo it.
            iTween.Stop(K5_GME_CMP.instance.recicleBin);
            K5_GME_CMP.instance.recicleBin.transform.localScale = Vector3.one;
            K5_GME_CMP.instance.audioSource.PlayOneShot(K5_GME_CMP.instance.binDrop);
            Destroy(gameObject);
        }
        else
        {
            // mouseDown is cleared only on this branch; on the bin branch the object is destroyed
            // instead.
            mouseDown = false;
            if (K5_GME_CMP.instance.CanPutInPattern(patternName))
            {
                patternPosition.z = -1;
                transform.position = patternPosition;
                lastPosition = patternPosition;
                lastPatternName = patternName;

                K5_GME_CMP.instance.SetPatternIcon(patternPosition, transform.name, patternName, this);
            }
            else
            {
                // On a rejected drop the icon goes back to its last accepted slot, and patternName
                // is restored so that the next OnPointerDown releases that slot.
                transform.position = lastPosition;
                patternName = lastPatternName;
                K5_GME_CMP.instance.SetPatternIcon(lastPosition, transform.name, lastPatternName, this);
            }
            transform.localScale = K5_GME_CMP.instance.scaleOnDrop;
        }
    }

    void Update()
    {
        if (mouseDown)
        {
            transform.position = startPos + (Input.mousePosition - startMousePos);
            // Alpha drops to 150 of 255 while the icon is over the bin.
            iconImage.color = droppedIntoRecicleBin ? new Color32(255, 255, 255, 150) : new Color32(255, 255, 255, 255);
        }
        else
        {
            iconImage.color = Color.white;
        }

        if (droppedIntoRecicleBin)
        {
            // animatedBin starts the pulse and sound once per hover rather than every frame;
            // leaving the bin stops the tween and resets the scale to 1.
            if (!animatedBin)
            {
                animatedBin = true;

                // The pingpong loop scales the bin by 1.5 and back, with 0.5 s for each leg.
                iTween.ScaleBy(K5_GME_CMP.instance.recicleBin, iTween.Hash("amount", Vector3.one * 1.5f, "time", 0.5f, "easetype", "easeOutSine", "looptype", "pingpong"));
                K5_GME_CMP.instance.audioSource.PlayOneShot(K5_GME_CMP.instance.binOver);
            }
        }
        else
        {
            if (animatedBin)
            {
                animatedBin = false;
                iTween.Stop(K5_GME_CMP.instance.recicleBin);
                K5_GME_CMP.instance.recicleBin.transform.localScale = Vector3.one;
            }
        }
    }

    private bool animatedBin = false;

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Every trigger entry resets the bin flag to whether this collider is the bin, so entering
        // a slot after the bin clears the bin state.
        droppedIntoRecicleBin = collision.name == "RecicleBin";
        patternPosition = collision.transform.position;
        patternName = collision.transform.name;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "RecicleBin")
        {
            droppedIntoRecicleBin = false;
        }
        else if (collision.transform.name == patternName)
        {
            // Clearing the name makes OnPointerUp pass null to CanPutInPattern, which then decides
            // whether a drop outside any slot is accepted.
            patternName = null;
        }
    }

    public void AnimationEffect(){
        anima.Play();
    }
}
