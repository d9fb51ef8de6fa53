/*
 * Musical decoration tile whose own Start does nothing.
 */
using UnityEngine;

public class TileDecorationMusical : TileLand
{
    void Start()
    {
    }
}
