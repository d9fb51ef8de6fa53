/*
 * Builds a multiple-choice panel of image or text options in a ControlledLayout and reacts when
 * one is chosen. AddOption loads a sprite and a name clip from Resources, with the option code as
 * part of both paths. OnOptionSelected, which each option calls on its parent, plays right or
 * wrong feedback and fires the matching callbacks, followed by onOptionSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DynamicSelection : Dynamic
{
    public DynamicSelectionOption imageOptionPrefab;
    public DynamicSelectionOption textOptionPrefab;
    [HideInInspector]
    public Action<DynamicSelectionOption> onOptionSelected;
    [HideInInspector]
    public Action onRightOptionSelected;
    [HideInInspector]
    public Action onWrongOptionSelected;
    public AudioSource wrongAudioSource;
    public AudioSource rightAudioSource;
    public float optionAudioDelay = 0.5f;
    public ControlledLayout layout;

    /// <summary>
    /// Instantiates the image prefab and fills its image and audio from Resources when those fields
    /// are set. The caller sets optionId and correct on the returned option.
    /// </summary>
    public DynamicSelectionOption AddOption(string code)
    {
        DynamicSelectionOption option;
        option = Instantiate(imageOptionPrefab);
        Debug.Log("Images/Test/Cards/Letters/fc_" + code + "_1");
        if (option.image != null)
            option.image.sprite = Resources.Load<Sprite>("Images/Test/Cards/Letters/fc_" + code + "_1");
        if (option.audio != null)
            option.audio.clip = Resources.Load<AudioClip>("Sounds/ES/Test/Teacher/Names/name_" + code);

        layout.Add(option.GetComponent<RectTransform>());
        return option;
    }

    public DynamicSelectionOption AddTextOption(string text)
    {
        DynamicSelectionOption option;

        option = Instantiate(textOptionPrefab);
        option.text.text = text;

        layout.Add(option.GetComponent<RectTransform>());
        return option;
    }
    public void AddRow()
    {
        layout.Row();
    }
    public void ClearOptions()
    {
        layout.Clear();
    }
    void Start()
    {
        SetInfoDynamic(ContextEnvironments.D2, InputInteractions.Select, ValidationCriterias.RightChoice);
    }

    void Update()
    {

    }

    /// <summary>
    /// The right or wrong callback fires before the option animation and sound. The general
    /// onOptionSelected always fires last, for both outcomes.
    /// </summary>
    public void OnOptionSelected(DynamicSelectionOption option)
    {
        Debug.Log("option selected: " + option.optionId);
        if (option.correct)
        {
            Debug.Log("right option selected");
            if (onRightOptionSelected != null)
                onRightOptionSelected();
            option.GoRight();
            rightAudioSource.Play();
        }
        else
        {
            Debug.Log("wrong option selected");
            if (onWrongOptionSelected != null)
                onWrongOptionSelected();
            option.GoWrong();
            wrongAudioSource.Play();
        }

        if (onOptionSelected != null)
            onOptionSelected(option);
    }
}
