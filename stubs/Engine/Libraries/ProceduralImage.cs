// Stands in for the ProceduralImage UI library: a rounded-corner Image whose corner shape comes from a modifier component.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
        public float BorderWidth { get; set; }

        // Puts a modifier of this type on the object in place of any other.
        public Type ModifierType
        {
            set
            {
                foreach (var modifier in GetComponents<ProceduralImageModifier>())
                    if (modifier.GetType() != value) Destroy(modifier);
                if (GetComponent(value) == null) gameObject.AddComponent(value);
            }
        }
    }

    // The corner shape of the ProceduralImage on the same object.
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
    }
}
