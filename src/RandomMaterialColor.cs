/*
 * Gives an object a random colour at start. With randomColor it picks one of seven ViewManager
 * colours and applies it to every material of the MeshRenderer. With customColors it adds
 * customColorsList to that palette, colours the material at materialIndex, and can copy that
 * colour to every material of the listed child objects. Both options can run, with the second
 * overriding one material.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMaterialColor : MonoBehaviour {

    public bool randomColor=true;
    [ConditionalHide("randomColor", true)]
    public Color color;

    public bool customColors;
    [ConditionalHide("customColors", true)]
    public Colors customColorsList;

    public bool customMaterial;
    [ConditionalHide("customMaterial", true)]
    public int materialIndex;

    public bool childrenMaterials;
    [ConditionalHide("childrenMaterials", true)]
    public GameObjects childrenObjects;


    MeshRenderer mesh;

    public void Start()
    {

        List<Color> colors = new List<Color>();
        colors.Add(ViewManager.instance.greenTurquoiseStrong);
        colors.Add(ViewManager.instance.greenStrong);
        colors.Add(ViewManager.instance.redStrong);
        colors.Add(ViewManager.instance.blueStrong);
        colors.Add(ViewManager.instance.yellowStrong);
        colors.Add(ViewManager.instance.pinkStrong);
        colors.Add(ViewManager.instance.violetStrong);

        if (randomColor)
        {
            color = colors[UnityEngine.Random.Range(0, colors.Count)];
            SetColors(color);
        }

        if (customColors)
        {
            colors.AddRange(customColorsList.colors);
            // Renderer.materials gives this renderer's own material instances, so the colour
            // change shows without assigning the array back.
            Material[] materials = GetComponent<Renderer>().materials;
            materials[materialIndex].SetColor("_Color", colors[UnityEngine.Random.Range(0, colors.Count)]);

            if (childrenMaterials)
            {
                foreach(GameObject go in childrenObjects.gameObjects)
                {
                    Material[] materialsChildren = go.GetComponent<Renderer>().materials;
                    foreach (Material m in materialsChildren)
                    {
                        // Children get the colour just set, read back from the material rather
                        // than picked again.
                        m.SetColor("_Color", materials[materialIndex].GetColor("_Color"));
                    }
                }
            }
        }
    }

    public void SetColors(Color _color)
    {
        mesh = GetComponent<MeshRenderer>();
        Material[] materials = mesh.materials;

        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor("_Color", _color);
        }
        // Assigns the edited materials back to the renderer.
        mesh.materials = materials;
    }

}

/// <summary>
/// Serializable wrapper so a colour array can be stored as one field.
/// </summary>
[System.Serializable]
public class Colors
{
    public Color[] colors;
}
