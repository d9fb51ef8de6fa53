using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A banner that shows a word with every occurrence of the current letter highlighted; source plays the
/// word's sound.
/// </summary>
public class WorldByLetter : MonoBehaviour
{
    public AudioSource source;
    public Text word;
    public Color letterColor = new Color(1f, 0.55f, 0f);

    public void SetPosition(Vector2 anchoredPos)
    {
        GetComponent<RectTransform>().anchoredPosition = anchoredPos;
    }

    /// <summary>
    /// Letters match whatever their case, so "Ana" with "a" highlights both a's.
    /// </summary>
    public void SetWorld(string word, string letter)
    {
        string colorTag = "<color=#" + ColorUtility.ToHtmlStringRGB(letterColor) + ">";
        StringBuilder label = new StringBuilder();
        foreach (char c in word)
        {
            if (string.Equals(c.ToString(), letter, System.StringComparison.OrdinalIgnoreCase))
                label.Append(colorTag).Append(c).Append("</color>");
            else
                label.Append(c);
        }

        this.word.text = label.ToString();
        gameObject.SetActive(true);
    }
}
