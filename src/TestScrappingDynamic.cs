/*
 * At Start, begins a scratch-drawing exercise with the uppercase B fill and outline textures and
 * sets the base colour to blue.
 */
using UnityEngine;

public class TestScrappingDynamic : MonoBehaviour
{
    void Start()
    {
        dynamic.StartDrawing(Resources.Load("AssetBundle/Letters/Images Filled/Upper/activity_lin_template_letter_fill_uppercase_b") as Texture2D, Resources.Load("AssetBundle/Letters/Images Outline/Upper/activity_lin_template_letter_outline_uppercase_b") as Texture2D);
        // Completing the first drawing starts the uppercase D pair through the same StartDrawing
        // call and component.
        dynamic.onDrawingComplete = () =>
        {
            dynamic.StartDrawing(Resources.Load("AssetBundle/Letters/Images Filled/Upper/activity_lin_template_letter_fill_uppercase_d") as Texture2D, Resources.Load("AssetBundle/Letters/Images Outline/Upper/activity_lin_template_letter_outline_uppercase_d") as Texture2D);
        };
        dynamic.SetBaseColor(Color.blue);
    }

    void Update()
    {

    }
    public DynamicScrapping dynamic;
}
