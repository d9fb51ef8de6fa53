/*
 * Debug menu button that launches a story, a downloaded bundle group or a single activity by name.
 * SetText sets up the label and mode. A click stores the label in PlayerPrefs, sets static fields
 * on ActivityManager or Story, and loads the Loader scene.
 */
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.SceneManagement;

public class ForDebugButton : MonoBehaviour
{
    public Text buttonText; 
    public Button button;

    private string downloadGroup;
    private bool story;

    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() => Load());
    }

    /// <summary>
    /// The button clicked last, matched by its label text, is tinted green. Separator entries are
    /// shown but cannot be clicked.
    /// </summary>
    public void SetText(string t, bool _story = false, string _downloadGroup = "", bool _separatorOnly = false)
    {
        if(PlayerPrefs.GetString("last_clicked_debug") == t)
        {
            button.GetComponent<Image>().color = Color.green;
        }

        buttonText.text = t;
        story = _story;
        downloadGroup = _downloadGroup;

        if(_separatorOnly)
        {
            button.interactable = false;
        }
    }

    void Load()
    {
        PlayerPrefs.SetString("last_clicked_debug", buttonText.text);
        ViewManager.instance.needSynch = true;

        // Modes are checked in order: story first, then a non-empty download group, and otherwise
        // the label is used as an activity name.
        if(story)
        {
            ActivityManager.activityToPlay = "Story";
            Story.idStory = buttonText.text;
        } else
        if (downloadGroup != "")
        {
            List<BundleObject> activitiesDownloaded = new List<BundleObject>();
            // Collects each bundle whose group string in ForDebugManager's list equals this
            // button's group. With no match the array is empty.
            foreach (KeyValuePair<BundleObject, string> k in ForDebugManager.instance.bundleObjectList)
            {
                if (k.Value == downloadGroup)
                {
                    activitiesDownloaded.Add(k.Key);
                }
            }

            ActivityManager.activitiesToPlay = activitiesDownloaded.ToArray();
        }
        else
        {
            ActivityManager.activitiesToPlay = null;
            ActivityManager.activityToPlay = buttonText.text;
        }

        SceneManager.LoadScene("Loader");
    }
}
