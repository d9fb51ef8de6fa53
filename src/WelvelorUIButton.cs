/*
 * Circular context button that gets its color, shape sprite, darker shadow, icon and spoken name
 * clip from a ButtonOptions entry. PrepareButton looks the option up in WelvelorButtonOptions,
 * briefly activates the object and calls SetButton, then deactivates it again. SetButton builds a
 * VFS whose search locations depend on whether ABManager has an instance, then loads the icon and
 * name clip through it. The shape sprite comes from Resources. Awake and every disable set the
 * scale to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
public class WelvelorUIButton : MonoBehaviour, IPointerClickHandler
{

    public ButtonOptions buttonOption;

    public Color buttonColor;
    public AudioSource audioSource;
    public Image buttonImage;
    public Image buttonIconImage;

    public AudioClip buttonNameClip;

    public bool playAudioWithCompanion = true;

    private Transform _transform;
    private Button buttonUI;
    private Shadow shadow;

    public string id;
    public string cardOwner;
    public string color;
    public string shapePath;
    public string iconPath;
    public string clipName;
    public string bundleName;

    private VFS vfs;

    /// <summary>
    /// Used to build the data records in WelvelorButtonOptions; id is taken from the clip name.
    /// </summary>
    public WelvelorUIButton(string card, string color, string shapePath, string iconPath, string clipName, string bundleName){
        this.id = clipName;
        this.cardOwner = card;
        this.color = color;
        this.shapePath = shapePath;
        this.iconPath = iconPath;
        this.clipName = clipName;
        this.bundleName = bundleName;
    }

    void Awake()
    {
        this.buttonUI = GetComponent<Button>();
        this.shadow = GetComponent<Shadow>();
        ScaleZero();
    }

    /// <summary>
    /// With an ABManager instance, lookups use language-specific and root locations in asset-bundle
    /// mode. Without one, they search the UI and language-specific sound folders instead.
    /// </summary>
    public void SetButton(string color, string shapePath, string iconName, string clipName, string bundleName)
    {
        
        vfs = new VFS();

        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");

        }
        else
        {
            vfs.AddLocation("AssetBundle/UI/Understanding/");
            vfs.AddLocation("AssetBundle/Context/Sounds/" + DataManager.lang + "/");
        }

        ColorUtility.TryParseHtmlString(color, out buttonColor);
        Sprite buttonClipShape = Resources.Load<Sprite>(shapePath);
        
        this.buttonImage.sprite = buttonClipShape;
        this.buttonImage.color = buttonColor;

        float h, s, v;
        // The shadow is the button color with its brightness lowered by 0.2; for example, a value
        // of 0.85 becomes 0.65.
        Color.RGBToHSV(buttonColor, out h, out s, out v);
        v -= 0.2f;
        this.shadow.effectColor = Color.HSVToRGB(h, s, v);

        Sprite iconSprite = this.vfs.Get<Sprite>(iconName, true);
        this.buttonNameClip = this.vfs.Get<AudioClip>(clipName, true);

        this.buttonIconImage.sprite = iconSprite;
        this.audioSource.clip = this.buttonNameClip;
    }

    /// <summary>
    /// Activating first lets Awake run on a button that has never been active, so the Button and
    /// Shadow are cached before SetButton uses the shadow. Deactivating then fires OnDisable, which
    /// puts the scale back to zero.
    /// </summary>
    public void PrepareButton(ButtonOptions buttonOption)
    {
        this.buttonOption = buttonOption;

        WelvelorUIButton button = WelvelorButtonOptions.buttonOptions[buttonOption];

        this.gameObject.SetActive(true);
        
        SetButton(button.color, button.shapePath, button.iconPath, button.clipName, button.bundleName);

        this.gameObject.SetActive(false);
        
    }

    private void OnDisable()
    {
        ScaleZero();
    }

    private void ScaleZero()
    {
        this._transform = this.transform;
        this._transform.localScale = Vector3.zero;
    }

    public Button GetButton()
    {
        return this.buttonUI;
    }

    public void OnPointerClick(PointerEventData pointerEventData)
    {
    }

    /// <summary>
    /// Plays the clip loaded by SetButton, so it has nothing to play until SetButton has run.
    /// </summary>
    public void PlayButtonName()
    {
        AudioManager.instance.PlayClipOnCompanion(buttonNameClip);

    }
}
