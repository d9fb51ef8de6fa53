/*
 * Text answer option for a multiple-selection question, drawn as a ring-style checkbox. Touch
 * flips the inherited selected flag unless the option is disabled. SetSelected then colours the
 * ring point, invokes onSelect and plays the clip assigned to the option. SetNormal, SetCorrect
 * and SetIncorrect restyle the option for the unanswered, right and wrong states. Disable and
 * Enable also toggle the attached Button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionMultipleSelectionText : UIOptionMultipleSelection
{
    [Header ("Text")]
    public Text textOption;

    [Header ("Circles")]
    public Image ring_border;
    public Image ring_fill;
    public Image ring_point;

    [Header ("Background")]
    public Image background;

    [Header ("Signals")]
    public Image symbol_checkmark;
    public Image symbol_equis;

    [Header("Colours")]
    public Color green;
    public Color red;
    public Color blue;
    public Color grey;

    [Header ("Data")]
    public Action onSelect;
    public AudioSource questionAudio;
    /// <summary>
    /// Touch checks this flag, so a disabled option ignores touches whatever state the Button is
    /// in.
    /// </summary>
    private bool disabled;
    internal AudioClip clip;
    public override void Disable()
    {
        disabled = true;
        GetComponent<Button>().interactable = false;
    }

    public override void Enable()
    {
        disabled = false;
        GetComponent<Button>().interactable = true;
    }

    public void Touch()
    {
        if (disabled)
        {
            return;
        }

        if (selected)
        {
            selected = false;
        }
        else
        {
            selected = true;
        }

        SetSelected(selected);
    }

    public void SetSelected(bool s)
    {
        if (s)
        {
            ring_point.color = green;
        }
        else
        {
            ring_point.color = Color.white;
        }

        if(onSelect != null)
        {
            onSelect();
        }
        
        // The clip plays on both selecting and deselecting. The clip field has internal access and
        // is set from within the same assembly before use.
        questionAudio.clip = clip;
        questionAudio.Play();
    }

    public override void SetNormal()
    {
        background.color = Color.white;
        ring_border.color = grey;
        ring_fill.color = Color.white;
        ring_point.color = Color.white;
        textOption.color = blue;
        symbol_checkmark.gameObject.SetActive(false);
        symbol_equis.gameObject.SetActive(false);

        // Only SetNormal clears the selected flag. SetCorrect and SetIncorrect leave it as it is.
        selected = false;
    }

    public override void SetCorrect()
    {
        background.color = green;
        ring_point.color = green;
        ring_fill.color = green;
        ring_border.color = Color.white;
        textOption.color = Color.white;
        symbol_checkmark.gameObject.SetActive(true);
        symbol_equis.gameObject.SetActive(false);
    }

    public override void SetIncorrect()
    {
        background.color = red;
        ring_point.color = red;
        ring_fill.color = red;
        ring_border.color = Color.white;
        textOption.color = Color.white;
        symbol_equis.gameObject.SetActive(true);
        symbol_checkmark.gameObject.SetActive(false);
    }

    void OnGUI()
    {
    }
}
