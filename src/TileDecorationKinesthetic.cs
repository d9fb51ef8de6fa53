/*
 * Puts the tile back at its load position whenever it falls below y = -10, raising that respawn
 * point one unit each time.
 */
using UnityEngine;

public class TileDecorationKinesthetic : TileLand
{
    Vector3 loadPosition;

    void Start()
    {
        loadPosition = transform.position;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (transform.position.y < -10.0f && loadPosition.y > -10.0f) 
        {
            transform.position = loadPosition;
            loadPosition.y += 1.0f;
        }
    }
}
