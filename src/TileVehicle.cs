using UnityEngine;

/// <summary>
/// Land tile with no behaviour of its own.
/// </summary>
public class TileVehicle : TileLand
{
    #region CONSTRUCTORS
    void Start()
    {
    
    }
    #endregion

    #region UPDATE
    // Update is called once per frame
    void Update()
    {
    
    }
    #endregion

}
