/*
 * Lays out a centered row of circular buttons inside this RectTransform and manages how they
 * appear. CreateButtons destroys any earlier buttons and works out button size and spacing from
 * the container height. It widens the container to fit, then places clones of buttonPrefab
 * symmetrically around the center. ActivateChildren shows the buttons either all at once or one at
 * a time. In the one-at-a-time mode, each button's name clip plays through AudioManager and the
 * wait lasts the companion's clip length. AnimateChildWithCheckmark marks one button with a
 * faded-in copy of the checkmark and dims the others. Disabling this object restores every
 * button's alpha through ResetAllButtons. CreateButtons must run before the other methods, because
 * they iterate childrenButtons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WelvelorMultipleCircleButtons : MonoBehaviour
{
    private List<WelvelorUIButton> childrenButtons;

    public GameObject checkmark;
    private Image checkmarkImage;

    public bool playButtonName = true;
    public GameObject buttonPrefab;

    private RectTransform rectTransform;

    void Awake()
    {
        // Awake caches these, so CreateButtons depends on Awake having run first.
        rectTransform = this.transform as RectTransform;
        checkmarkImage = checkmark.GetComponent<Image>();
    }

    public List<WelvelorUIButton> CreateButtons(int quantity)
    {
        if(this.childrenButtons != null)
        {
            foreach (WelvelorUIButton child in childrenButtons)
            {
                Destroy(child.gameObject);
            }
        }

        childrenButtons = new List<WelvelorUIButton>();

        Debug.Log("Rect height: " + rectTransform.rect.height);
        Debug.Log("Size Delta: " + rectTransform.sizeDelta.y);
        // For example, a height of 200 gives a value of 100 here and a space of 4. The value then
        // drops to 90.6 after subtracting two spaces and 1.4, and the spacing becomes 18.12.
        float buttonDiameter = rectTransform.rect.height / 2;
        float space = buttonDiameter * 0.04f;

        buttonDiameter = buttonDiameter - space * 2 - 1.4f;
        float buttonSpacing = buttonDiameter * 0.2f;

        // Gaps sit only between neighbouring buttons, so there is one fewer gap than buttons.
        float totalSpace = buttonSpacing * (quantity - 1);

        float buttonsX = (buttonDiameter * quantity) + (space * 2) + totalSpace;

        // Pushes both horizontal edges out by buttonsX from the anchors, so the container grows by
        // twice buttonsX. With 3 buttons of the example size, buttonsX is 316.04.
        rectTransform.offsetMax = new Vector2(buttonsX, 0);
        rectTransform.offsetMin = new Vector2(-buttonsX, 0);

        float buttonsPlace;
        // Odd and even counts use different start points so the row stays centered. With 3 buttons
        // of the example size, the middle one lands at 0 and the outer ones at ±207.32. With 2
        // buttons, they land at ±115.66.
        if(quantity % 2 == 0)
        {
            buttonsPlace = -(buttonsX / 2 + space + buttonDiameter * (quantity - 2) / 2);
        }
        else
        {
            buttonsPlace = -(buttonsX / 2 + space + buttonDiameter / 2);
        }
        RectTransform rect;

        for (int i = 0; i < quantity; i++)
        {
            float buttonPosition;
            if(quantity % 2 == 0)
            {
                // Centers step by twice buttonDiameter plus the spacing, because each button spans
                // buttonDiameter to either side of its center.
                buttonPosition = buttonsPlace + (buttonDiameter * 2 + buttonSpacing) * i + space * 2;
                if (i == 0)
                {
                    // The outer buttons are pushed out further than the inner ones, and the left
                    // and right halves move by equal amounts in opposite directions, so the row
                    // stays symmetric.
                    buttonPosition -= space * 4;
                }
                else if (i == quantity - 1)
                {
                    buttonPosition += space * 4;
                }
                else if (i < quantity / 2)
                {
                    buttonPosition -= space * 1.5f;
                }
                else
                {
                    buttonPosition += space * 1.5f;
                }
            } else
            {
                buttonPosition = buttonsPlace + (buttonDiameter * 2 + buttonSpacing) * i + space * 2;
                if (i == 0)
                {
                    buttonPosition -= space * 2;
                }
                else if (i == quantity - 1)
                {
                    buttonPosition += space * 2;
                }
            }

            GameObject button = Instantiate(buttonPrefab, Vector2.zero, Quaternion.identity, this.transform);
            rect = button.GetComponent<RectTransform>();

            // Each button is horizontally centered and stretched to the full container height,
            // with a 1.4 inset at the bottom.
            rect.anchorMax = new Vector2(0.5f, 1);
            rect.anchorMin = new Vector2(0.5f, 0);

            // Width is twice buttonDiameter, centered on buttonPosition.
            rect.offsetMax = new Vector2(buttonDiameter + buttonPosition, 0);
            rect.offsetMin = new Vector2(-buttonDiameter + buttonPosition, 1.4f);

            childrenButtons.Add(button.GetComponent<WelvelorUIButton>());

        }

        return childrenButtons;
    }

    /// <summary>
    /// Hiding this object also fires OnDisable, which resets every button's alpha.
    /// </summary>
    public void DeactivateChildren()
    {
        foreach (WelvelorUIButton child in childrenButtons)
        {
            child.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(false);
    }

    public void ActivateChildren()
    {
        if(playButtonName)
        {
            StartCoroutine(AnimateButtonsShow());
        }
        else
        {
            foreach (WelvelorUIButton child in childrenButtons)
            {
                child.gameObject.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Shows buttons one by one, waiting the length of the companion's current clip after each name
    /// so the names play in sequence rather than overlapping.
    /// </summary>
    public IEnumerator AnimateButtonsShow()
    {
        
        foreach (WelvelorUIButton child in childrenButtons)
        {
            child.gameObject.SetActive(true);
            AudioManager.instance.PlayClipOnCompanion(child.buttonNameClip);
            yield return new WaitForSeconds(AudioManager.instance.companionBehavior.GetClipToSayLength());
            
        }
    }

    /// <summary>
    /// The target button's child named Image fades out. A clone of the checkmark is placed in the
    /// button with the same offsets and fades in. Every other button fades to 25% alpha and loses
    /// its Shadow effect.
    /// </summary>
    public void AnimateChildWithCheckmark(WelvelorUIButton childWithCheckmark)
    {
        RectTransform imageRect = childWithCheckmark.transform.Find("Image") as RectTransform;
        imageRect.GetComponent<FadingUI>().FadeOut();

        GameObject checkImage = Instantiate(checkmark, Vector2.zero, Quaternion.identity, childWithCheckmark.transform);
        RectTransform rect = checkImage.GetComponent<RectTransform>();
        checkImage.SetActive(true);
        rect.SetParent(childWithCheckmark.transform);
        rect.offsetMin = imageRect.offsetMin;
        rect.offsetMax = imageRect.offsetMax;
        checkImage.GetComponent<FadingUI>().FadeIn();

        foreach (WelvelorUIButton child in childrenButtons)
        {
            if(child.Equals(childWithCheckmark)) { continue; }
            child.GetComponent<FadingUI>().FadeTo(0.25f);
            child.GetComponent<Shadow>().enabled = false;
        }
    }

    public void OnDisable(){
        ResetAllButtons();
    }
    /// <summary>
    /// Hides the checkmark template object, then restores full alpha on each button and on its
    /// Image child.
    /// </summary>
    public void ResetAllButtons(){
        checkmark.SetActive(false);
        foreach(WelvelorUIButton child in childrenButtons){
            child.GetComponent<FadingUI>().AlphaOne();
            child.transform.Find("Image").GetComponent<FadingUI>().AlphaOne();
        }
    }

}
