/*
 * Small option enums for UI extensions; each starts at 0, so the first member (ArraySort,
 * Vertical, Global, Auto, None) is the default.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq,
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft,
    }

    public enum GradientMode
    {
        Global,
        Local,
    }

    public enum NavigationMode
    {
        Auto,
        Manual,
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine,
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    /// <summary>
    /// The four channel members R, G, B, A take 0 to 3, and Hue, Saturation, Value follow as 4 to
    /// 6.
    /// </summary>
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value,
    }
}
