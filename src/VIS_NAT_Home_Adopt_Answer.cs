/*
 * A button for one answer in the adopt challenge. Set gives it a question, icon and optional
 * special marker, and a click passes it to the challenge's OnTouchAnswer until Complete shows its
 * check mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIS_NAT_Home_Adopt_Answer : MonoBehaviour
{
    public Image icon;
    public GameObject checkMark;
    public GameObject special;

    private Button m_button;
    public Challenge_VIS_NAT_Home_Adopt_1.LostPetQuestion lostPetQuestion;

    private void Awake()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(OnClick);
    }

    public void Set(Challenge_VIS_NAT_Home_Adopt_1.LostPetQuestion lpq, float blockSize, Sprite spr, bool isSpecial = false)
    {
        lostPetQuestion = lpq;
        checkMark.SetActive(false);
        icon.sprite = spr;

        // The marker is a square a fifth of blockSize, so 180 gives 36 x 36.
        special.GetComponent<RectTransform>().sizeDelta = Vector2.one * blockSize / 5;
        special.SetActive(isSpecial);
    }

    public void Complete()
    {
        checkMark.SetActive(true);
    }

    private void OnClick()
    {
        // A completed answer ignores further clicks.
        if (checkMark.activeInHierarchy)
        {
            return;
        }

        Challenge_VIS_NAT_Home_Adopt_1.instance.OnTouchAnswer(this);
    }
}
