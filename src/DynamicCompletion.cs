/*
 * In Start, spaces every DynamicCompletionPiece child evenly along linePlace and shrinks pieces
 * that exceed their slot.
 */
using UnityEngine;

public class DynamicCompletion : MonoBehaviour
{
    public Transform linePlace;

    public float tolerance = 0.3f;

    public float greenFlashTime = 0.25f;

    public Material materialRight;
    internal int overLayer = 8;
    public AudioSource wrongAudio;
    public AudioSource rightAudio;
    public float margin = 0.04f;

    private void Start()
    {
        float separation = 0.5f;

        DynamicCompletionPiece[] pieces = transform.GetComponentsInChildren<DynamicCompletionPiece>();
        float maxScale = (0.5f * linePlace.localScale.x) / Mathf.Max(pieces.Length, 1);
        foreach (DynamicCompletionPiece p in pieces)
        {
            p.Init();

            Bounds bounds = p.ComputeBounds();
            float scale = 1;

            float pscale = margin + Mathf.Max(bounds.extents.x, bounds.extents.y);
            if (pscale > maxScale)
                scale = maxScale / pscale;
            // Slot centres sit at (-1 + (2k+1)/n) × half the line width: with 4 pieces, -0.75,
            // -0.25, 0.25 and 0.75.
            Vector3 linePos = linePlace.position +
                new Vector3(linePlace.localScale.x * 0.5f * (-1 + separation * 2f / Mathf.Max(pieces.Length, 1)), 0, 0);

            // Moves the piece so its scaled bounds centre lands on the slot, keeping its z.
            p.transform.position = new Vector3(
                linePos.x - (bounds.center.x - p.transform.position.x) * scale,
                linePos.y,
                p.transform.position.z
            );
            p.transform.localScale *= scale;
            separation += 1;
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

}
