/*
 * Lays out the world view's avatar bar: the background color, a shortened child name and the
 * course name. The name bar is sized from the name's character count, and the coin container is
 * then sized and placed in the width left after the name bar and the language button. The layout
 * depends on UIMain.currentMode, UIMain.scaler, DataManager's screen width and whether the device
 * is a tablet. It ends by asking the coin indicator to recheck its size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarWorldView : MonoBehaviour
{
    /// <summary>
    /// Layout constants in UI units: width per letter, space for the avatar circle, the language
    /// button width and the two margins.
    /// </summary>
    float LETTER_SIZE = 5;
    float CIRCLE_SIZE_SPACE = 30f;
    float WIDTH_BUTTON_LANG = 35f;
    float MARGIN_RIGHT = 25f;
    float MARGIN_LEFT = 5f;
	[Header("COLOR")]
    public GameObject backgroundColor;
    public WelveLorColor color;


    [Header("NAME BAR")]
    public RectTransform nameBar;
    public RectTransform textName;
    public RectTransform coinsContainer;
    public Text textNameChildren;
    public Text textNameCourse;

    private bool touch;

    float widthNameBar;
    float myScale;
    float scaleSecundary;
    float NAME_BAR_SPACE;
    float BUTTON_LANG_SPACE;
    float REST_SPACE;
    [HideInInspector]
    public float SIZE_CONTAINER;

    public void AvatarTouch()
	{
        
	}

    public void SetAvatarColorBackground(string colorId)
    {
        // When connected, colorId is read as a hex color; when disconnected, the local palette is
        // rebuilt and colorId is used as a palette name, with the change skipped if nothing
        // matches.
        if (!API.disconnect)
        {            
            backgroundColor.GetComponent<Image>().color = ViewManager.GetColorByHexadecimal(colorId);
        }
        else
        {
            ViewManager.SetColorsAvatars();
            WelveLorColor pleiqcolor = ViewManager.GetPleIQColorAvatar(colorId);
            this.color = pleiqcolor;
            if (backgroundColor != null && pleiqcolor != null)
            {
                backgroundColor.GetComponent<Image>().color = pleiqcolor.color;
            }
        }
    }

    public void SetNameChildren(string name)
	{
        string name_short = GetNameShort(name);
        if (!ViewManager.instance.IsTablet())
        {
            // On phones, a shortened name longer than 15 characters keeps only words over 3
            // letters, each followed by a space; "Maria de los Angeles" becomes "Maria Angeles ".
            if(name_short.Length > 15)
            {
                string[] arr_full_name = name_short.Split(' ');
                name_short = "";
                foreach(string value in arr_full_name)
                {
                    if(value.Length > 3)
                    {
                        name_short += value + " ";
                    }
                }
            }
        }
        textNameChildren.text = name_short;

        ResizeSizeNameBar();
	}
    public void SetNameCourseStudent(string course_name)
	{
        textNameCourse.text = course_name;
	}
    public string GetNameShort(string name)
    {
        string[] arr_full_name = name.Split(' ');
        string name_short = "";

        // With four or more words: a short second word and a long third keep the first three ("A
        // bb Cccc Dddd" gives "A bb Cccc"), two short ones keep four, and any other case keeps the
        // first and third. Three words keep the first and third, and one or two come back
        // unchanged.
        if (arr_full_name.Length >= 4)
        {
            if (arr_full_name[1].Length <= 3 && arr_full_name[2].Length > 3)
            {
                name_short = arr_full_name[0] + " " + arr_full_name[1] + " " + arr_full_name[2];
            }
            else if (arr_full_name[1].Length <= 3 && arr_full_name[2].Length <= 3)
            {
                name_short = arr_full_name[0] + " " + arr_full_name[1] + " " + arr_full_name[2] + " " + arr_full_name[3];
            }
            else
            {
                name_short = arr_full_name[0] + " " + arr_full_name[2];
            }
        }
        else if (arr_full_name.Length == 3)
        {
            name_short = arr_full_name[0] + " " + arr_full_name[2];
        }
        else if (arr_full_name.Length <= 2)
        {
            name_short = name;
        }

        return name_short;
    }

    public void ResizeSizeNameBar()
	{
        if (textNameChildren == null) Debug.LogError("<avatar> - NULL textNameChildren");
        // Each character counts as 5 units, so 10 characters give a 50-wide text and a name bar of
        // 30 + 50 * 70 / 100 = 65.
        float name_length = LETTER_SIZE * textNameChildren.text.Length;
        widthNameBar = CIRCLE_SIZE_SPACE + (name_length * 70) / 100;
        nameBar.sizeDelta = new Vector2(widthNameBar, nameBar.rect.height);
        textName.sizeDelta = new Vector2(name_length, textName.rect.height);
        textName.localPosition = new Vector2(20, 0);

        ResizeCoinsContainer();
    }

    public void ResizeCoinsContainer()
    {
        NAME_BAR_SPACE = 0;
        // Outside Home mode the right margin counts 1.5 times, giving 37.5 instead of 25.
        if(UIMain.currentMode.Equals(UIMain.MODE_UI_MAIN.Home))
        {
            NAME_BAR_SPACE = widthNameBar + MARGIN_RIGHT;
        }
		else
		{
            NAME_BAR_SPACE = widthNameBar + (MARGIN_RIGHT * 1.5f);
        }

        BUTTON_LANG_SPACE = WIDTH_BUTTON_LANG + MARGIN_LEFT;
        myScale = 1f;
        scaleSecundary = 0;
        // At scaler 1 the area is the plain screen width; otherwise myScale is 2 - scaler (0.7
        // gives 1.3), and the second factor is 1.1 only when myScale equals 1.3, else 1.045.
        if (UIMain.scaler == 1)
        {
            scaleSecundary = 1;
        }
        else
        {
            myScale = 1f + (1f - UIMain.scaler);
            if(myScale == 1.3f)
			{
                scaleSecundary = 1.1f;
            }
			else
			{
                scaleSecundary = 1.045f;
            }
        }
        ViewManager.instance.ReviewSizeDevice();

        float GAME_AREA = DataManager.instance.width * myScale * scaleSecundary;
        // For example, width 360 at scaler 1 in Home with a 65-wide bar leaves 360 - (90 + 40) =
        // 230.
        REST_SPACE = GAME_AREA - (NAME_BAR_SPACE + BUTTON_LANG_SPACE);
        SIZE_CONTAINER = REST_SPACE;

        if (ViewManager.instance.IsTablet())
        {
            // Tablets narrower than 330 size and place the container as phones do in Home; wider
            // ones only center it and keep its current width.
            if(DataManager.instance.width < 330f)
			{
                coinsContainer.sizeDelta = new Vector2(SIZE_CONTAINER, coinsContainer.rect.height);
                coinsContainer.anchoredPosition = new Vector2(NAME_BAR_SPACE, coinsContainer.anchoredPosition.y);
            }
			else
			{
                coinsContainer.anchoredPosition = new Vector2((DataManager.instance.width / 2) - (coinsContainer.rect.width / 2), coinsContainer.anchoredPosition.y);
            }
        }
        else
        {
            if (UIMain.currentMode.Equals(UIMain.MODE_UI_MAIN.Home))
            {
                coinsContainer.sizeDelta = new Vector2(SIZE_CONTAINER, coinsContainer.rect.height);
                coinsContainer.anchoredPosition = new Vector2(NAME_BAR_SPACE, coinsContainer.anchoredPosition.y);
            }
            else
            {
                // Outside Home on phones the container is 10 narrower and starts 15 further right.
                SIZE_CONTAINER = SIZE_CONTAINER - (MARGIN_LEFT * 2f);
                coinsContainer.sizeDelta = new Vector2(SIZE_CONTAINER, coinsContainer.rect.height);
                coinsContainer.anchoredPosition = new Vector2(NAME_BAR_SPACE + (MARGIN_LEFT*3), coinsContainer.anchoredPosition.y);
            }
        }

        ViewManager.instance.uIMain.coinsIndicator.ReviewSizeCoinCounter();
    }
}
