/*
 * Sets a Text's best-fit maximum font size, and optionally its minimum, from whether the device is
 * a tablet, then removes itself. Awake calls Update at once, and Update destroys the component at
 * its end, so the sizing normally runs a single time. On iPhone builds, or when debugIphoneX is
 * set, no size is changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextSize : MonoBehaviour {
    Text text;

    public int standardSize;
    public int tabletSize;
    public int iphoneXSize;
    public bool debugIphoneX;

    public bool minSize;

    [ConditionalHideAttribute("minSize", true)]
    public int standardPhoneMinSize;
    [ConditionalHideAttribute("minSize", true)]
    public int tabletMinSize;
    [ConditionalHideAttribute("minSize", true)]
    public int iphoneXMinSize;

    public bool maxSize;

    [ConditionalHideAttribute("maxSize", true)]
    public int standardPhoneMaxSize;
    [ConditionalHideAttribute("maxSize", true)]
    public int tabletMaxSize;
    [ConditionalHideAttribute("maxSize", true)]
    public int iphoneXMaxSize;

    private void Awake() {
        text = GetComponent<Text>();

        Update();
    }

    private void Update() {
        if(!debugIphoneX && Application.platform != RuntimePlatform.IPhonePlayer) {
            // A diagonal above 6.5 inches counts as a tablet, so 10 inches uses tabletSize and 6
            // inches uses standardSize.
            if(ScreenUtils.DeviceDiagonalSizeInInches() > 6.5f) {
                Debug.Log("Is tablet");

                text.resizeTextMaxSize = tabletSize;
                if(minSize) text.resizeTextMinSize = tabletMinSize;
            } else {
                Debug.Log("Is phone");

                text.resizeTextMaxSize = standardSize;
                if(minSize) text.resizeTextMinSize = standardPhoneMinSize;
            }
        }

        Destroy(this);
        if(Application.isPlaying) Destroy(this);
    }
}
