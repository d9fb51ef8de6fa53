/*
 * Sets a RectTransform's anchors from one of three preset min/max pairs, chosen at Start by the
 * device type ViewManager reports. Device types other than standard phone, tablet and iPhone X
 * leave the anchors unchanged. The presets are read only once, so later edits to them take effect
 * only on the next Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResponsiveAnchors : MonoBehaviour
{
    private RectTransform rectTransform;

    [Header("Standard Phone")]
    public Vector2 minAnchorsStandardPhone;
    public Vector2 maxAnchorsStandardPhone;
    [Header("Tablet")]
    public Vector2 minAnchorsStandardTablet;
    public Vector2 maxAnchorsStandardTablet;
    [Header("iPhone X")]
    public Vector2 minAnchorsStandardIphoneX;
    public Vector2 maxAnchorsStandardIphoneX;

    public bool debug;
    [ConditionalHide("debug", true)]
    public DeviceType debugDeviceType;

    // Start is called before the first frame update
    void Start()
    {
        // Cached here because SetAnchors writes through this field.
        rectTransform = this.GetComponent<RectTransform>();
        SetAnchorsByDeviceType(ViewManager.instance.GetDeviceType());
    }

    private void SetAnchorsByDeviceType(DeviceType deviceType)
    {
        switch (deviceType)
        {
            case DeviceType.STANDARD_PHONE:
                this.SetAnchors(this.minAnchorsStandardPhone, this.maxAnchorsStandardPhone);
                break;
            case DeviceType.TABLET:
                this.SetAnchors(this.minAnchorsStandardTablet, this.maxAnchorsStandardTablet);
                break;
            case DeviceType.IPHONEX:
                this.SetAnchors(this.minAnchorsStandardIphoneX, this.maxAnchorsStandardIphoneX);
                break;
        }
    }

    /// <summary>
    /// Only the anchors change; offsets are left as they are, so any nonzero offsets still add to
    /// the anchored rectangle.
    /// </summary>
    private void SetAnchors(Vector2 min, Vector2 max)
    {
        this.rectTransform.anchorMin = min;
        this.rectTransform.anchorMax = max;
    }

}
