using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text answer button of a quiz. A click asks onSelect, which the quiz sets to judge the answer; when it
/// returns true the option shows its selected state and the hand hint goes away.
/// </summary>
public class OptionTextual : MonoBehaviour
{
    public Text text;
    public Text letterOption;
    public AudioClip audioClip;
    public bool correct;
    public UIHandMove handHint;
    public Func<bool> onSelect;

    [Header("Colours")]
    public Color normalColor = Color.white;
    public Color selectedColor = new Color(0.55f, 0.8f, 1f);

    Image background;

    void Awake()
    {
        background = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(Select);
    }

    void Select()
    {
        if (onSelect == null || !onSelect())
            return;

        background.color = selectedColor;

        if (handHint != null)
            handHint.HideHand();
    }

    public void SetUIOptionNormal()
    {
        background.color = normalColor;
    }

    /// <summary>
    /// Clears the selection left by an earlier question.
    /// </summary>
    public void ResetState()
    {
        SetUIOptionNormal();
    }
}
