/*
 * Drives a card's touch feedback through its Animator. A touch while the card is idle sets a
 * correct or incorrect bool, chosen by the stored flag, and Update clears that bool once the
 * animator reaches the matching state. The other methods show or hide a checkmark, play the card's
 * sound, and record the card on PK3_MLN_SN10.
 */
using UnityEngine;

public class CardNumberObject : MonoBehaviour
{
    private Animator anim;
    private int cardIdle = Animator.StringToHash("Card State.card_idle");
    private int cardCorrect = Animator.StringToHash("Card State.card_correct");
    private int cardIncorrect = Animator.StringToHash("Card State.card_incorrect");
    /// <summary>
    /// Refreshed in each Update, so PlayAnimationCardTouched sees the state from the last frame.
    /// </summary>
    private AnimatorStateInfo stateInfoCardState;
    private bool isCorrect = false;
    private bool firstCardTouch = false;
    private string nameObjectInCard;

    public GameObject checkmark;
    public AudioSource audioNumber;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        stateInfoCardState = anim.GetCurrentAnimatorStateInfo(0);
        // The bool is cleared only after the state is entered, so the transition has already
        // fired. firstCardTouch allows one reset per touch.
        if(stateInfoCardState.fullPathHash == cardCorrect && firstCardTouch == true)
        {
            anim.SetBool("touch_correct", false);
            firstCardTouch = false;
        }
        if (stateInfoCardState.fullPathHash == cardIncorrect && firstCardTouch == true)
        {
            anim.SetBool("touch_incorrect", false);
            firstCardTouch = false;
        }
    }

    public void DisplayCheckmark()
    {
        checkmark.SetActive(true);
    }

    public void HideCheckmark()
    {
        checkmark.SetActive(false);
    }

    public void SetIsCorrect(bool resp)
    {
        isCorrect = resp;
    }

    public void SetCardTouched()
    {
        PK3_MLN_SN10.cardTouched = gameObject;
        // In Unity UI, the last sibling draws on top of the others.
        gameObject.transform.SetAsLastSibling();
    }

    public void PlayAnimationCardTouched()
    {
        // Touches outside idle are ignored, so taps during an animation set nothing.
        if (stateInfoCardState.fullPathHash == cardIdle)
        {
            if (isCorrect == true)
            {
                anim.SetBool("touch_correct", true);
            }
            else
            {
                anim.SetBool("touch_incorrect", true);
            }

            if (firstCardTouch == false)
                firstCardTouch = true;
        }
    }

    public void PlayNumberCard()
    {
        audioNumber.Play();
    }
}
