/*
 * Empty MonoBehaviour whose Start and Update run but do nothing.
 */
using UnityEngine;

public class TileTeleporterManager : MonoBehaviour
{
    #region CONSTRUCTOR
    #endregion

    #region START
    void Start()
    {
    }
    #endregion

    #region UPDATE
    void Update()
    {
        
    }
    #endregion
}
