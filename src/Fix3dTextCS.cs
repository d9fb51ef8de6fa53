/*
 * On Start, replaces this object's TextMesh text with the inspector string reshaped by ArabicFixer
 * using both flags.
 */
using ArabicSupport;
using UnityEngine;

public class Fix3dTextCS : MonoBehaviour
{
    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    void Start()
    {
        gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    void Update()
    {
    }
}
