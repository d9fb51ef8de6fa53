/*
 * Finds the word under the mouse in a UI Text and passes it to onWordTouch, or logs it if no
 * callback is set. Click must be called from outside; Start only caches the Text, RectTransform
 * and parent Canvas. Click tests the click point against each character quad from the text
 * generator, then grows the hit character into a word using isWord. OnDrawGizmos outlines those
 * quads in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordClick : MonoBehaviour
{
    Text text;
    RectTransform rt;
    Canvas canvas;

    public RectTransform debugObject;
    public System.Action<string> onWordTouch;

    public float scaleFactor;
    void Start()
    {
        canvas = GetComponentInParent<Canvas>();
        text = GetComponent<Text>();
        rt = GetComponent<RectTransform>();

    }

    bool isWord(char c)
    {
        // Spaces, line breaks, tabs, '.', ',', ';' and the angle brackets used by rich-text tags
        // end a word; every other character is part of one.
        return c != ' ' && c != '\n' && c != '\t' && c != '.' && c != ',' && c != ';' && c != '<' && c != '>';
    }

    public void Click()
    {
        Debug.Log("click");
        TextGenerator generator = text.cachedTextGenerator;
        Vector3 localPoint = Vector3.zero;
        // Turns the mouse position into a point on the canvas plane. Subtracting the text's
        // position makes that point comparable with the generator's vertex positions.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), Input.mousePosition, null, out localPoint);
        int match = -1;
        string generatedText = text.text;

        localPoint = localPoint - transform.position;
        // The generator draws each character as a quad of four vertices. The first quad whose
        // bounding box contains the point is the match, and its quad number is used as the index
        // into text.text.
        for (int i = 0; i < generator.vertexCount / 4; i++)
        {
            float minX = 1000000, minY = 1000000, maxX = -1000000, maxY = -1000000;

            for (int j = 0; j < 4; j++)
            {
                minX = Mathf.Min(minX, generator.verts[i * 4 + j].position.x);
                minY = Mathf.Min(minY, generator.verts[i * 4 + j].position.y);
                maxX = Mathf.Max(maxX, generator.verts[i * 4 + j].position.x);
                maxY = Mathf.Max(maxY, generator.verts[i * 4 + j].position.y);
            }
            // On the first quad only, the debug object is named after the first character and
            // moved to that quad's first vertex.
            if (i == 0 && debugObject != null)
            {
                debugObject.name = generatedText[i * 4] + "";
                debugObject.transform.position = generator.verts[i * 4].position;
            }
            if (localPoint.x > minX && localPoint.x < maxX && localPoint.y > minY && localPoint.y < maxY)
            {
                match = i;
                break;
            }
        }
        if (match >= 0)
        {
            // For example, in "the cat." a hit on index 5 moves start back to 4 and end forward to
            // 7, so the word is "cat".
            int start = match;
            while (start > 0 && isWord(generatedText[start - 1])) start--;
            int end = match;

            while (end < generatedText.Length && isWord(generatedText[end])) end++;
            string word = generatedText.Substring(start, end - start);


            if (onWordTouch != null)
            {
                onWordTouch(word);
            }
            else Debug.Log("clicked (" + word + ") " + (int)generatedText[match] + " " + generatedText[match]);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        TextGenerator generator = GetComponent<Text>().cachedTextGenerator;

        for (int i = 0; i < generator.vertexCount / 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Joins each quad's vertices in order, wrapping from the fourth vertex to the
                // first, and offsets them by the object's position as Click does.
                Gizmos.DrawLine(generator.verts[i * 4 + j].position + transform.position, generator.verts[i * 4 + (j + 1) % 4].position + transform.position);
            }
        }



    }
    void Update()
    {

    }
}
