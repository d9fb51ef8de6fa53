/*
 * Interpersonal decoration tile whose own Start does nothing.
 */
using UnityEngine;

public class TileDecorationInterpersonal : TileLand
{
    void Start()
    {
    }
}
