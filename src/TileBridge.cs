/*
 * Bridge tile that colours its material by height through the base class and logs the tag of
 * whatever stays in contact with it.
 */
using UnityEngine;

public class TileBridge : TileLand
{
    public Renderer rendererTile;

    void Start()
    {
        if (!rendererTile) rendererTile = GetComponent<Renderer>();
        if (rendererTile) materialTile = rendererTile.material;

        SetChangeColorByYPosition();
    }

    void OnCollisionStay(Collision collision) 
    {
        Debug.Log(collision.transform.tag);
    }
}
