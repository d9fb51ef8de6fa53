/*
 * On Start, fills the UI Text with the raw input and its ArabicFixer-reshaped version, with both
 * flags off, for side-by-side comparison.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class SetArabicTextExample : MonoBehaviour
{
    public string text;

    void Start()
    {
        gameObject.GetComponent<Text>().text = "This sentence (wrong display):\n" + text + "\n\nWill appear correctly as:\n" + ArabicFixer.Fix(text, false, false);
    }

    void Update()
    {
    }
}
