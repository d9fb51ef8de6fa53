/*
 * Pinch-to-zoom for the transform held in the static ScaleTransform. When a second touch begins,
 * the code stores the distance between the first two fingers and the current scale. On later
 * frames it sets the scale to that stored scale times the ratio of the current distance to the
 * stored one.
 */
using UnityEngine;

public class CSharpscaling : MonoBehaviour
{
    public float initialFingersDistance;
    public Vector3 initialScale;

    public Vector3 maxClampScale;
    public static Transform ScaleTransform;

    void Update()
    {
        if (ScaleTransform == null)
        {
            return;
        }

        int cont = 0;
        foreach (Touch t in Input.touches)
        {
            cont++;
            // Only the second touch in the list triggers any work, and the positions always come
            // from touches 0 and 1.
            if (cont == 2)
            {
                if (t.phase == TouchPhase.Began)
                {
                    initialFingersDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    initialScale = ScaleTransform.localScale;
                }
                else
                {

                    float currentFingersDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    float scaleFactor = currentFingersDistance / initialFingersDistance;
                    Vector3 finalScale = initialScale * scaleFactor;
                    // Example: fingers 100 apart at the start and 150 now give 1.5, so a scale of
                    // 1 becomes 1.5. If maxClampScale.x is 1.2, the frame is skipped and the scale
                    // stays as it was.
                    if (finalScale.x > maxClampScale.x || finalScale.y > maxClampScale.y || finalScale.z > maxClampScale.z)
                    {
                        return;
                    }
                    ScaleTransform.localScale = finalScale;
                }
            }

        }
    }
}
