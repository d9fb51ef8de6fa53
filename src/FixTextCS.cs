/*
 * On Start, replaces this object's UI Text with the inspector string reshaped by ArabicFixer using
 * the tashkeel and hinduNumbers flags.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class FixTextCS : MonoBehaviour
{
    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    void Start()
    {
        gameObject.GetComponent<Text>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    void Update()
    {
    }
}
