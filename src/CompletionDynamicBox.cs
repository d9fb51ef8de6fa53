/*
 * Draws a yellow wireframe box in the Scene view at this object's position, sized by its world
 * scale with zero depth.
 */
using UnityEngine;

public class CompletionDynamicBox : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

     void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, new Vector3(transform.lossyScale.x, transform.lossyScale.y, 0));
    }
    void Update()
    {

    }
}
