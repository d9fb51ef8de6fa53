/*
 * Orientation picker where option 1 is landscape ("H") and option 2 is portrait ("V"). Start shows
 * the saved preference, and leaves every circle off if none is saved. Touch marks a circle, sets
 * Screen.orientation and saves the choice under the same PlayerPrefs key.
 */
using UnityEngine;

public class UIAccountFieldCheckmarkOrientation : UIAccountFieldCheckmark {

    void Start () 
    {
        string o = PlayerPrefs.GetString(DataManager.ORIENTATION_VIEW);
        CleanAll();
        if (o == "H")
        {
            ActiveCheckmark(1);
        }
        else if (o == "V")
        {
            ActiveCheckmark(2);
        }
    }
	
    public void Touch(int n)
    {
        Debug.Log("<checkmark> - Touch " + n);
        CleanAll();
        ActiveCheckmark(n);

        // Any n other than 1, not just 2, selects portrait.
        if( n == 1 )
        {
            DataManager.ORIENTATION_VIEW_APP = "H";
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            //Vista HORIZONTAL
        }
        else
        {
            DataManager.ORIENTATION_VIEW_APP = "V";
            Screen.orientation = ScreenOrientation.Portrait;
            //Vista VERTICAL
        }

        PlayerPrefs.SetString(DataManager.ORIENTATION_VIEW, DataManager.ORIENTATION_VIEW_APP);
    }
}
