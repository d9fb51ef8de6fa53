/*
 * Water land tile with a sound flag, which GetPlaySound reports as 1 or 0.
 */
using UnityEngine;

public class TileWater : TileLand
{
    #region CONSTRUCTORS
    public bool playSoundEffect;
    #endregion

    #region CONSTRUCTORS
    void Start()
    {
    
    }
    #endregion

    #region OTHERS
    public int GetPlaySound()
    {
        return playSoundEffect ? 1 : 0;
    }
    #endregion

}
