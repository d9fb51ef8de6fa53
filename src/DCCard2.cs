/*
 * One answer card with a two-tap flow. The first click plays its voice through the challenge's
 * PlayVoice and marks the card touched. A later click, once sounds[0] has stopped, shows a check
 * and reports a correct answer, or shows a cross for a wrong one. The card's interactivity follows
 * the challenge's blockInteraction flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCCard2 : MonoBehaviour
{
    public string id;
    public GameObject checkmark;
    public GameObject wrongmark;
    public Image icon;
    public Text tx;
    public bool correct = false;
    public bool touched = false;

    private Button m_button;

    [HideInInspector]
    public string AC;

    void Awake()
    {
        // Hides both marks at start; Invoke also calls this one second after a wrong answer.
        RestoreMarks();

        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(OnClick);
    }

    public void Set(string i, string t, Sprite s, bool c = false, string ac = "")
    {
        id = i;
        icon.sprite = s;
        tx.text = t;
        correct = c;
        AC = ac;
    }

    void FixedUpdate()
    {
        // Polled every physics step, so the button's interactable state tracks blockInteraction.
        m_button.interactable = !Challenge_INTER_NAT_Home_Shower_1.instance.blockInteraction;
    }

    void OnClick()
    {
        if (Challenge_INTER_NAT_Home_Shower_1.instance.blockInteraction)
        {
            return;
        }

        // A card that has already been answered correctly ignores further clicks.
        if (checkmark.activeInHierarchy)
        {
            return;
        }

        if (touched)
        {
            if (!Challenge_INTER_NAT_Home_Shower_1.instance.sounds[0].isPlaying)
            {
                if (correct)
                {
                    checkmark.SetActive(true);
                    Challenge_INTER_NAT_Home_Shower_1.instance.currentAC = AC;
                    Challenge_INTER_NAT_Home_Shower_1.instance.OnTouchCorrectCard(id);
                }
                else
                {
                    wrongmark.SetActive(true);
                    Challenge_INTER_NAT_Home_Shower_1.instance.currentAC = AC;
                    Challenge_INTER_NAT_Home_Shower_1.instance.OnTouchIncorrectCard();
                    // The cross clears after 1 s while touched stays true, so the next click
                    // answers again without replaying the voice.
                    Invoke("RestoreMarks", 1f);
                }
            }
        }
        else
        {
            Challenge_INTER_NAT_Home_Shower_1.instance.PlayVoice(id);
            touched = true;
        }
    }
    void RestoreMarks()
    {
        checkmark.SetActive(false);
        wrongmark.SetActive(false);
    }
}
