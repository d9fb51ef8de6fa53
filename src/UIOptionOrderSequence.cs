/*
 * Option tile in an ordering exercise. It plays its clip when touched and eases toward targetPos
 * on each physics step. Start captures the button colours so that SetPressed can swap in a copy
 * whose normal colour equals the pressed colour, making the tile look held down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionOrderSequence : MonoBehaviour
{

    [Header("Elements")]
    public Image background;

    [Header("Color")]
    public Color green;
    public Color red;
    public Color blue;
    public Color grey;

    [Header ("Data")]
    public Text text;

    public Transform cardSlot;
    public UICardOrderSequence cardOrderSequence;

    public int orderCorrect;
    public Button button;
    private ColorBlock normalColors, pressedColors;

    [HideInInspector]
    public AudioSource audioSource;
    [HideInInspector]
    public int index;//parecido com order
    [HideInInspector]
    public Vector3 targetPos;
    internal AudioClip clip;

    public void Touch()
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void SetDisabled(bool disabled)
    {
        button.interactable = !disabled;
    }

    public void SetPressed(bool pressed)
    {
        if (pressed)
        {
            this.button.colors = pressedColors;
        }
        else
        {
            this.button.colors = normalColors;
        }
    }

    void Start()
    {
        normalColors = button.colors;
        // ColorBlock is a struct, so these copies are independent of each other and of the button.
        pressedColors = button.colors;
        pressedColors.normalColor = pressedColors.pressedColor;
    }

    public void SetNormal()
    {
        background.color = Color.white;
        text.color = blue;
    }

    public void SetCorrect()
    {
        background.color = green;
        text.color = Color.white;
    }

    public void SetIncorrect()
    {
        background.color = red;
        text.color = Color.white;
    }

    void FixedUpdate()
    {
        // Moves 40% of the remaining distance per fixed step. From x=0 toward 10 it goes to 4,
        // then 6.4, then 7.84, approaching the target without landing on it exactly.
        transform.position += (targetPos - transform.position)*0.4f;
    }
}
