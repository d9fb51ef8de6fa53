using System;
using UnityEngine;
using UnityEngine.UI;

namespace K5_LVN_DCC_Scripts
{
    /// <summary>
    /// The colour buttons of the painting activity, indexed by colour id. A drawing offers a few of them;
    /// a press says the colour's name, and the right one locks the palette and calls onCorrect.
    /// </summary>
    public class ColorPalette : MonoBehaviour
    {
        public ColorButton[] colors;
        public AudioSource audioSource;

        public void LoadNamesColorsPalette()
        {
            VFS vfs = new VFS();
            if (ABManager.GetInstance() != null)
            {
                vfs.useAB = true;
                vfs.AddLocation("/" + DataManager.lang + "/");
            }
            else
            {
                vfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang + "/");
            }

            foreach (ColorButton button in colors)
                button.audioName = vfs.Get<AudioClip>(button.name);
        }

        /// <summary>
        /// Shows the count colours of colorIds in that order and hides the others.
        /// </summary>
        public void GeneratePalette(int correctId, int count, int[] colorIds, Action onCorrect, Action onWrong)
        {
            ColorButton.audioNameCorrectOption = colors[correctId].audioName;

            foreach (ColorButton button in colors)
                button.gameObject.SetActive(false);

            for (int i = 0; i < count; i++)
            {
                int id = colorIds[i];
                ColorButton button = colors[id];
                button.gameObject.SetActive(true);
                button.transform.SetSiblingIndex(i);
                button.GetComponent<Button>().interactable = true;
                button.onClick = () =>
                {
                    audioSource.clip = button.audioName;
                    audioSource.Play();

                    if (id == correctId)
                    {
                        foreach (ColorButton other in colors)
                            other.GetComponent<Button>().interactable = false;
                        onCorrect();
                    }
                    else
                    {
                        onWrong();
                    }
                };
            }
        }
    }
}
