/*
 * Handles a tap on one option of the drawing template picker, passing the chosen template to the
 * main script and moving its screen index. NEW sends a one-pixel transparent texture as a blank
 * template. SINGLE_DRAW sends the texture loaded for this option. FOLDER_DRAW opens the folder's
 * option list instead of painting. BeginPaint hides the selector panel that matches the current
 * index and starts the main script's paint intro.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITemplateDrawOption : MonoBehaviour
{
    public TypeTemplateOption type;
    public Image image;

    [HideInInspector]
    public string idImage;

    [HideInInspector]
    public K5_GME_PMC mainScript;

    /// <summary>
    /// Filled only by SetTemplateSingle or SetTemplateSingleFromFolder; SINGLE_DRAW hands over
    /// whatever these last loaded.
    /// </summary>
    private Texture texture;

    public void Touch()
    {
        switch (type)
        {
            case TypeTemplateOption.NEW:
                // A 1×1 pixel with alpha 0 stands for an empty canvas to paint on.
                Texture2D c = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                c.SetPixels32(new[] { new Color32(0, 0, 0, 0) });
                c.Apply();

                mainScript.SetCurrentTemplate(c);

                // BeginPaint runs before the index grows, so it hides the panel of the screen the
                // tap came from.
                BeginPaint();
                mainScript.indexCanvas += 1;
                break;
            case TypeTemplateOption.SINGLE_DRAW:
                if (mainScript.indexCanvas == 1) mainScript.indexCanvas += 1; // If is group do one more step
                // After the bump, index 1 becomes 2, and BeginPaint hides the folder panel.
                mainScript.SetCurrentTemplate(texture);
                BeginPaint();
                break;
            case TypeTemplateOption.FOLDER_DRAW:
                ViewManager.instance.bannerCompanion.HideMessageNow();
                // Needs a UITemplateDrawOptionFolder on this object; the main script builds that
                // folder's options from it.
                mainScript.folderSelected = GetComponent<UITemplateDrawOptionFolder>();
                mainScript.CreateFolderOptionSelector();
                mainScript.ShowTemplateSelector(mainScript.canvasGroupSelector, false);
                mainScript.ShowTemplateSelector(mainScript.canvasGroupFolder, true);
                mainScript.indexCanvas++;
                mainScript.buttonBack.SetActive(true);
                break;
        }

        Debug.Log(" = mainScript.indexCanvas " + mainScript.indexCanvas);
    }

    public void BeginPaint()
    {
        Debug.Log(" = BeginPaint() " + mainScript.indexCanvas);

        mainScript.buttonBack.SetActive(true);
        // Index 0 is the top selector; both 1 and 2 are inside a folder, so both hide the folder
        // panel. Other values hide nothing.
        switch (mainScript.indexCanvas)
        {
            case 0:
                mainScript.ShowTemplateSelector(mainScript.canvasGroupSelector, false);
                break;
            case 1:
                mainScript.ShowTemplateSelector(mainScript.canvasGroupFolder, false);
                break;
            case 2:
                mainScript.ShowTemplateSelector(mainScript.canvasGroupFolder, false);
                break;
        }
        StartCoroutine(mainScript.PlayLetsPaint());
    }

    public void SetTemplateSingle()
    {
        //Convert to texture and set texture when I touch on scroll canvas
        image.sprite = ABManager.GetInstance().GetAsset<Sprite>("Images/" + idImage);
        // Sprite and texture come from the same asset path, Images/ plus idImage.
        texture = ABManager.GetInstance().GetAsset<Texture>("Images/" + idImage);
    }

    public void SetTemplateSingleFromFolder(FolderDrawOption folder)
    {
        // NA means no folder, so nothing is loaded and the previous image stays.
        if (folder.Equals(FolderDrawOption.NA)) return;

        image.sprite = ABManager.GetInstance().GetAsset<Sprite>("Images/" + folder.ToString() + "/" + idImage);
        texture = ABManager.GetInstance().GetAsset<Texture>("Images/" + folder.ToString() + "/" + idImage);
    }
}
