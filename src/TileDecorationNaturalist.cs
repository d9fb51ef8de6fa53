using UnityEngine;

/// <summary>
/// Land tile with no behaviour of its own.
/// </summary>
public class TileDecorationNaturalist : TileLand
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
