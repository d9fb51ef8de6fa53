using System;
using UnityEngine;
using UnityEngine.UI;

namespace K5_LVN_DCC_Scripts
{
    /// <summary>
    /// One colour of the palette; the object's name is the colour's word, and the name of its sound.
    /// audioNameCorrectOption is the sound of the colour the current drawing asks for.
    /// </summary>
    public class ColorButton : MonoBehaviour
    {
        public static AudioClip audioNameCorrectOption;

        public Color color;

        internal AudioClip audioName;
        internal Action onClick;

        void Awake()
        {
            GetComponent<Image>().color = color;
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (onClick != null)
                    onClick();
            });
        }
    }
}
