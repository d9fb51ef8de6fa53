/*
 * Tints the companion with colors drawn from ViewManager's strong colors at start. Body and
 * accessory colors are drawn independently and may coincide. The main mesh gets the body color as
 * _BaseColor and the accessory color as _Color. The eyebrows, and the extra parts when
 * addBodyParts is set, take the body color. Reading Renderer.material gives each renderer its own
 * material instance, so other objects that share the material keep their colors.
 */
using UnityEngine;
using System;

[Serializable] 
public class MeshAndSkinnedRenderers{

    public SkinnedMeshRenderer[] skinnedRdrParts;
    public MeshRenderer[] meshRdrParts;

}

public class AIWorldCompanion : MonoBehaviour
{
    public SkinnedMeshRenderer meshRenderer;

    public MeshRenderer[] eyeBrows;

    public bool addBodyParts;

    // serialize mesh renderers
    [ConditionalHide("addBodyParts", true)]
    public MeshAndSkinnedRenderers extraBodyParts;
    
    void Start()
    {
        var colors = ViewManager.instance.GetStrongColors();
        Color bodyColor = colors[UnityEngine.Random.Range(0, colors.Count)];
        Color accessoriesColor = colors[UnityEngine.Random.Range(0, colors.Count)];

        meshRenderer.material.SetColor("_BaseColor", bodyColor);
        meshRenderer.material.SetColor("_Color", accessoriesColor);

        for (int i = 0; i < eyeBrows.Length; i++)
        {
            eyeBrows[i].material.SetColor("_Color", bodyColor);
        }

        if(addBodyParts)
        {
            foreach (MeshRenderer meshRdr in extraBodyParts.meshRdrParts)
            {
                meshRdr.material.SetColor("_Color", bodyColor);
            }
            foreach (SkinnedMeshRenderer skinnedRdr in extraBodyParts.skinnedRdrParts)
            {
                skinnedRdr.material.SetColor("_BaseColor", bodyColor);
            }
        }
    }
}
