// Stands in for the ProceduralImage library's corner modifiers (global namespace, as the library declares them).
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

public class FreeModifier : ProceduralImageModifier
{
    // Corner radii: top-left, top-right, bottom-right, bottom-left.
    public Vector4 Radius { get; set; }
}

public class RoundModifier : ProceduralImageModifier
{
}

public class UniformModifier : ProceduralImageModifier
{
    public float Radius { get; set; }
}

public class OnlyOneEdgeModifier : ProceduralImageModifier
{
    public float Radius { get; set; }
}
