/*
 * Earth tile type with empty Start and Update methods of its own.
 */
using UnityEngine;

public class TileEarth : TileLand
{
    void Start() { }

    void Update() { }
}
