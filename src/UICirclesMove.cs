/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;

public class UICirclesMove : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
