/*
 * Declares a MonoBehaviour whose Start and Update contain no statements.
 */
using UnityEngine;

public class Yeti : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
