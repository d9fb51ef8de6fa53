/*
 * Drives the companion's speech cloud: each message method looks up localized text, sizes the text
 * rect for one or two lines, and plays a matching voice clip. Texts come from DataManager by enum
 * name or id. Clips load from Resources under a path built from the current language and that same
 * name. Every play first silences the companion, then records the clip length in the static
 * timeAudioMsg, or zero when the clip is missing. The static lastMsg holds the name of the last
 * enum-based message, and SetLastTextMsg shows a text by id without audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICloudMessages : MonoBehaviour
{
    /// <summary>
    /// Base folder for the sign-up and login clips; the language and message name are appended
    /// after it, separated by slashes.
    /// </summary>
    string pathLS = "Companion/Sounds/LogIn SignUp/";

    [Header("COMPANION")]
    public CompanionBehavior companionBehavior;
    /// <summary>
    /// Length in seconds of the clip just started, or 0 when no clip was found.
    /// </summary>
    public static float timeAudioMsg;

    [Header("UI")]
    public Text textCloud;
    public RectTransform rectBodyCloud;
    public RectTransform rectTextObject;
    public Image cloudBody;
    public Image cloudArrow;
    public Color normalBlue;
    public Image imageLeft;

    float wText;
    float hText;
    float wBodyCloud;
    float hBodyCloud;

    public static string lastMsg;

    public void SetColor(Color c)
    {
        cloudBody.color = c;
        cloudArrow.color = c;
    }

    public void SetNormalColor()
    {
        cloudBody.color = normalBlue;
        cloudArrow.color = normalBlue;
    }

    /// <summary>
    /// The split is at 25 characters: a 26-character text gets the two-line layout, and 25 or fewer
    /// gets one line.
    /// </summary>
    public void SetLinesByLeght(string msg)
    {
        if (msg.Length > 25)
        {
            SetDobleLineSize();
        }
        else
        {
            SetOneLine();
        }
    }

    public void SetOneLine()
    {
        imageLeft.enabled = false;
        // The text takes 90% of the cloud's width and 40% of its height; e.g. a 500 by 200 cloud
        // gives a 450 by 80 text rect. The tablet and phone branches use the same value.
        wText = (rectBodyCloud.rect.width * 90f) / 100f;
        hText = 0f;
        if (ViewManager.instance.IsTablet())
        {
            hText = (rectBodyCloud.rect.height * 40f) / 100f;
        }
        else
        {
            hText = (rectBodyCloud.rect.height * 40f) / 100f;
        }
        SetTextRect();
    }

    public void SetDobleLineSize()
    {
        imageLeft.enabled = false;
        // Same width, but 77% of the height; e.g. a 500 by 200 cloud gives 450 by 154.
        wText = (rectBodyCloud.rect.width * 90f) / 100f;
        hText = 0f;
        if (ViewManager.instance.IsTablet())
        {
            hText = (rectBodyCloud.rect.height * 77f) / 100f;
        }
        else
        {
            hText = (rectBodyCloud.rect.height * 77f) / 100f;
        }
        SetTextRect();
    }

    public void SetTextRect()
    {
        rectTextObject.sizeDelta = new Vector2(wText, hText);
        // Recenters the text, which undoes the offset that the goal layout applies.
        rectTextObject.localPosition = new Vector2(0f, 0f);
    }

    /// <summary>
    /// The goal layout shows the left image, narrows the text to 85% and shifts it right by 5% of
    /// the cloud width, e.g. 25 on a cloud 500 wide, so the text clears the image.
    /// </summary>
    public void SetDobleLineExtendGoal()
    {
        imageLeft.enabled = true;
        wText = (rectBodyCloud.rect.width * 85f) / 100f;
        hText = 0f;
        if (ViewManager.instance.IsTablet())
        {
            hText = (rectBodyCloud.rect.height * 77f) / 100f;
        }
        else
        {
            hText = (rectBodyCloud.rect.height * 77f) / 100f;
        }
        rectTextObject.sizeDelta = new Vector2(wText, hText);
        rectTextObject.localPosition = new Vector2((rectBodyCloud.rect.width * 5f) / 100f, 0f);
    }

    public void SetMsgColors(string id)
    {
        // Color messages use GetTextWords and a separate audio folder, and they leave lastMsg
        // unchanged.
        textCloud.text = DataManager.instance.GetTextWords(id);
        SetLinesByLeght(textCloud.text);
        LoadAndPlayAudioColor(id);
    }

    public void SetMsgGoal(CloudMsgGoals cloudMsg, Sprite spr)
    {
        // The enum name serves both as the text key and as the audio file name.
        lastMsg = cloudMsg.ToString();
        textCloud.text = DataManager.instance.GetTextUI(lastMsg);
        imageLeft.sprite = spr;
        SetDobleLineExtendGoal();
        LoadAndPlayAudioGoal(cloudMsg);
    }

    public void SetMsgSignUp(CloudMsgSignUp cloudMsg)
    {
        lastMsg = cloudMsg.ToString();
        textCloud.text = DataManager.instance.GetTextUI(lastMsg);
        SetLinesByLeght(textCloud.text);
        LoadAndPlayAudioSignUp(cloudMsg);
    }

    public void SetMsgLogin(CloudMsgLogin cloudMsg)
    {
        lastMsg = cloudMsg.ToString();
        textCloud.text = DataManager.instance.GetTextUI(lastMsg);
        SetLinesByLeght(textCloud.text);
        LoadAndPlayAudioLogin(cloudMsg);
    }

    public void SetMsgGeneral(CloudMsgGeneral cloudMsg)
    {
        lastMsg = cloudMsg.ToString();
        textCloud.text = DataManager.instance.GetTextUI(lastMsg);
        SetLinesByLeght(textCloud.text);
        LoadAndPlayAudioGeneral(cloudMsg);
    }

    public void SetLastTextMsg(string id)
    {
        textCloud.text = DataManager.instance.GetTextUI(id);
        SetLinesByLeght(textCloud.text);
    }

    void LoadAndPlayAudioGoal(CloudMsgGoals cloudMsg)
    {
        string t = pathLS + DataManager.lang + "/" + cloudMsg.ToString();
        AudioClip clip = Resources.Load(t) as AudioClip;

        // Silencing first keeps a previous line from overlapping the new one; it runs even when
        // the new clip is missing, so the companion ends up quiet.
        companionBehavior.Silence();
        if (clip != null)
        {
            companionBehavior.Say(clip);
            timeAudioMsg = clip.length;
        }
        else
        {
            Debug.LogError(" - NULL " + t);
            timeAudioMsg = 0;
        }
    }

    void LoadAndPlayAudioSignUp(CloudMsgSignUp cloudMsg)
    {
        string t = pathLS + DataManager.lang + "/" + cloudMsg.ToString();
        AudioClip clip = Resources.Load(t) as AudioClip;

        companionBehavior.Silence();
        if (clip != null)
        {
            companionBehavior.Say(clip);
            timeAudioMsg = clip.length;
        }
        else
        {
            Debug.LogError(" - NULL " + t);
            timeAudioMsg = 0;
        }
    }

    void LoadAndPlayAudioLogin(CloudMsgLogin cloudMsg)
    {
        string t = pathLS + DataManager.lang + "/" + cloudMsg.ToString();
        AudioClip clip = Resources.Load(t) as AudioClip;

        companionBehavior.Silence();
        if (clip != null)
        {
            companionBehavior.Say(clip);
            timeAudioMsg = clip.length;
        }
        else
        {
            Debug.LogError(" - NULL " + t);
            timeAudioMsg = 0;
        }
    }

    void LoadAndPlayAudioGeneral(CloudMsgGeneral cloudMsg)
    {
        string t = pathLS + DataManager.lang + "/" + cloudMsg.ToString();
        AudioClip clip = Resources.Load(t) as AudioClip;

        companionBehavior.Silence();
        if (clip != null)
        {
            companionBehavior.Say(clip);
            timeAudioMsg = clip.length;
        }
        else
        {
            Debug.LogError(" - NULL " + t);
            timeAudioMsg = 0;
        }
    }

    void LoadAndPlayAudioColor(string id)
    {
        // Color names come from their own folder; the color options pass the id in lowercase.
        string t = "Companion/Sounds/Names Colours/" + DataManager.lang + "/" + id;
        AudioClip clip = Resources.Load(t) as AudioClip;

        companionBehavior.Silence();
        if (clip != null)
        {
            companionBehavior.Say(clip);
            timeAudioMsg = clip.length;
        }
        else
        {
            Debug.LogError(" - NULL " + t);
            timeAudioMsg = 0;
        }
    }

}
