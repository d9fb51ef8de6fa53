/*
 * Keeps a UI element over a world target by projecting target plus offset to the screen each frame
 * and mapping that point into the parent canvas; the element stays invisible for its first 0.4
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasSticker : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public CanvasGroup canvasGroup;
    private Canvas canvas;

    // Start is called before the first frame update
    void Start() {
        canvasGroup.alpha = 0;
        canvas = GetComponentInParent<Canvas>();
        StartCoroutine(Show());
    }

    IEnumerator Show() {
        // The first placements by Update happen while alpha is still 0.
        yield return new WaitForSeconds(0.4f);
        canvasGroup.alpha = 1;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 position;

        // Projection uses Camera.main, while the canvas mapping uses the canvas's worldCamera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Camera.main.WorldToScreenPoint(target.position + offset), canvas.worldCamera, out position);

        transform.position = canvas.transform.TransformPoint(position);
    }
}
