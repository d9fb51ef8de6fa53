/*
 * Linguistic decoration tile whose own Start does nothing.
 */
using UnityEngine;

public class TileDecorationLinguistic : TileLand
{
    void Start()
    {
    }
}
