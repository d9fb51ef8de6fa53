/*
 * Sets the corner radii of a FreeModifier from one of three preset vectors, picked by the device
 * type that ViewManager reports. Start caches the modifier and the device type, then applies the
 * matching vector. SetMinimunBorders can later raise every preset to a lower bound and apply the
 * result again. Device types other than the three listed leave the radius as it was.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;


[ExecuteInEditMode]
public class ProceduralImageResponsiveBorder : MonoBehaviour
{

    /// <summary>
    /// Cached once in Start, so later calls to SetBorderRadius keep using the device type found at
    /// startup.
    /// </summary>
    private DeviceType deviceType;
    private FreeModifier radiusModifier;

    /// <summary>
    /// Each vector holds four corner radii for the FreeModifier, one per component.
    /// </summary>
    public Vector4 standardPhoneBorderRadius;
    public Vector4 tabletPhoneBorderRadius;
    public Vector4 iphoneXPhoneBorderRadius;

    public bool debug;
    [ConditionalHide("debug", true)]
    public DeviceType debugDeviceType;

    // Start is called before the first frame update
    void Start()
    {
        // If the object has no FreeModifier, the field stays null and SetBorderRadius does
        // nothing.
        radiusModifier = this.GetComponent<FreeModifier>();
        this.deviceType = ViewManager.instance.GetDeviceType();
        SetBorderRadius();
    }

    private void SetBorderRadius()
    {
        if (radiusModifier != null)
        {
            switch (this.deviceType)
            {
                case DeviceType.STANDARD_PHONE:
                    this.radiusModifier.Radius = this.standardPhoneBorderRadius;
                    break;
                case DeviceType.TABLET:
                    this.radiusModifier.Radius = this.tabletPhoneBorderRadius;
                    break;
                case DeviceType.IPHONEX:
                    this.radiusModifier.Radius = this.iphoneXPhoneBorderRadius;
                    break;
            }
        }
    }

    /// <summary>
    /// Raises each component of all three presets to at least the matching minimum, leaving larger
    /// values unchanged; for example, (4, 8, 0, 2) with a minimum of (6, 6, 6, 6) becomes (6, 8, 6,
    /// 6).
    /// </summary>
    public void SetMinimunBorders(Vector4 minBorders)
    {
        if(this.standardPhoneBorderRadius.x < minBorders.x) { this.standardPhoneBorderRadius.x = minBorders.x; }
        if(this.standardPhoneBorderRadius.y < minBorders.y) { this.standardPhoneBorderRadius.y = minBorders.y; }
        if(this.standardPhoneBorderRadius.z < minBorders.z) { this.standardPhoneBorderRadius.z = minBorders.z; }
        if(this.standardPhoneBorderRadius.w < minBorders.w) { this.standardPhoneBorderRadius.w = minBorders.w; }

        if(this.tabletPhoneBorderRadius.x < minBorders.x) { this.tabletPhoneBorderRadius.x = minBorders.x; }
        if(this.tabletPhoneBorderRadius.y < minBorders.y) { this.tabletPhoneBorderRadius.y = minBorders.y; }
        if(this.tabletPhoneBorderRadius.z < minBorders.z) { this.tabletPhoneBorderRadius.z = minBorders.z; }
        if(this.tabletPhoneBorderRadius.w < minBorders.w) { this.tabletPhoneBorderRadius.w = minBorders.w; }

        if(this.iphoneXPhoneBorderRadius.x < minBorders.x) { this.iphoneXPhoneBorderRadius.x = minBorders.x; }
        if(this.iphoneXPhoneBorderRadius.y < minBorders.y) { this.iphoneXPhoneBorderRadius.y = minBorders.y; }
        if(this.iphoneXPhoneBorderRadius.z < minBorders.z) { this.iphoneXPhoneBorderRadius.z = minBorders.z; }
        if(this.iphoneXPhoneBorderRadius.w < minBorders.w) { this.iphoneXPhoneBorderRadius.w = minBorders.w; }

        // Applies the raised preset at once. If this runs before Start, the stored vectors are
        // still raised but nothing is applied yet.
        this.SetBorderRadius();

    }

}
