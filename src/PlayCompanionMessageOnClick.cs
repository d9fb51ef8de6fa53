/*
 * Makes the companion speak a localized message when the object is clicked. Start looks up the
 * text in DataManager by message type and id, loads the voice clip from Resources and finds the
 * companion. OnMouseUp then shows the banner and plays the clip, unless the companion is already
 * speaking.
 */
using UnityEngine;

public class PlayCompanionMessageOnClick : MonoBehaviour
{
    public WelveLorMessageType messageType;

    public string id;
    string message;

    [Tooltip("Add {LANG} to replace with the current language")]
    [Header("Add {LANG} to replace with the current language")]
	public string clipPath;
    AudioClip clip;

    CompanionBehavior companion;

	void Start ()
    {
        // A message type with no case here leaves message null.
        switch (messageType)
        {
            case WelveLorMessageType.ACTIVITY:
                message = DataManager.instance.GetTextActivities(id);
                break;
            case WelveLorMessageType.UI:
                message = DataManager.instance.GetTextUI(id);
                break;
            case WelveLorMessageType.WORD:
                message = DataManager.instance.GetTextWords(id);
                break;
            case WelveLorMessageType.COMPANION:
                message = DataManager.instance.GetTextCompanion(id);
                break;
            case WelveLorMessageType.PET:
                message = DataManager.instance.GetTextPetCatalog(id);
                break;
            case WelveLorMessageType.CHARACTER_NAME:
                message = DataManager.instance.GetTextNameCharacter(id);
                break;
        }

        if(clipPath.Contains("{LANG}"))
        {
            // Writes back into clipPath, so after Start the field holds the resolved path.
            clipPath = clipPath.Replace("{LANG}", DataManager.lang.ToString());
        }

        clip = Resources.Load<AudioClip>(clipPath);
        companion = WorldManager.instance.GetCompanion().GetComponent<CompanionBehavior>();
	}

    void OnMouseUp()
    {
        ShowCompanionMessage();
    }

    void ShowCompanionMessage()
    {
        if (!companion.IsSpeaking())
        {
            ViewManager.instance.bannerCompanion.SetDobleLineSize(message);
            // The banner lasts for the clip length plus three seconds. For example, 2 s of audio
            // keeps it up for 5 s.
            ViewManager.instance.bannerCompanion.ShowMessage(clip.length + 3, false);
            companion.Say(clip);
        }
    }

}
