/*
 * Toggle for a settings option: tapping flips between enabled (blue, checkmark shown) and disabled
 * (grey, checkmark hidden). For BREAK_TIME it also stores the time-limit preference and starts or
 * stops the DataManager timer; CONTINUE_ACTIVITY only changes the look.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICheckmarkEnabled : MonoBehaviour
{
    public enum TYPE_CHECKMARK {BREAK_TIME, CONTINUE_ACTIVITY}


    public GameObject checkmark;
    public Image backgroud;
    public Color blueEnabled, greyDisabled;

    /// <summary>
    /// Starts false, so the first tap enables the option unless SetEnabled ran earlier.
    /// </summary>
    bool enabledCheckmark;

    public TYPE_CHECKMARK type;

    public void SetEnabled()
    {
        enabledCheckmark = true;
        backgroud.color = blueEnabled;
        checkmark.SetActive(true);
    }

    public void SetDisabled()
    {
        enabledCheckmark = false;
        backgroud.color = greyDisabled;
        checkmark.SetActive(false);
    }


    public void TouchOption()
    {
        Debug.Log("<checkmark> - TouchOption()");
        if (enabledCheckmark)
        {
            SetDisabled();
            Debug.Log("<checkmark> - ENABLED We disabled");
            if (type.Equals(TYPE_CHECKMARK.BREAK_TIME))
            {
                // Stores 2 when the option is turned off and 1 when it is turned on.
                PlayerPrefs.SetInt(DataManager.USER_TIME_LIMIT, 2);
                DataManager.instance.TIMER.Stop();
            }
        }
        else
        {
            SetEnabled();
            Debug.Log("<checkmark> - DISABLED We enabled");
            if (type.Equals(TYPE_CHECKMARK.BREAK_TIME))
            {
                PlayerPrefs.SetInt(DataManager.USER_TIME_LIMIT, 1);
                DataManager.instance.TIMER.Play();
            }
        }
    }


}
