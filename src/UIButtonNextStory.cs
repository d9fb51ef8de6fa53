/*
 * Next-story button with two states. SetEnable makes it blue, runs the pop-up scale animation and
 * lets its canvas group receive raycasts. SetDisable greys it, stops the animation and blocks
 * pointer input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIButtonNextStory : MonoBehaviour 
{
    [Header("Colours")]
    public Color blue;
    public Color grey;

    [Header("Image")]
    public Image background;
    public Image arrow;

    [Header("Anim")]
    public AnimateScalePopUp anim;
    public CanvasGroup canvas;

    [Header("Data")]
    public bool enabledTouch;
    public caseQuestionStory currentCase;

    public void Start()
    {
        // The animation stays stopped until SetEnable runs.
        anim.stop = true;
    }

    public void Touch()
    {
        if (enabledTouch)
        {
        }
    }

    public void SetEnable()
    {
        enabledTouch = true;
        background.color = blue;
        anim.stop = false;
        SetInteraction(true);
    }

    public void SetDisable()
    {
        enabledTouch = false;
        background.color = grey;
        anim.stop = true;
        SetInteraction(false);

    }

    public void SetInteraction(bool a)
    {
        canvas.blocksRaycasts = a;
    }

    public void DisplayCheckmark()
    {

    }

}
