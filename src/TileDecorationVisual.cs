using UnityEngine;

/// <summary>
/// Land tile with no behaviour of its own.
/// </summary>
public class TileDecorationVisual : TileLand
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
