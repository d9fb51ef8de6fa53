/*
 * Caches the tile's renderer material, using its own renderer if none is assigned, then colours
 * the tile by height.
 */
using UnityEngine;

public class TileStaircase : TileLand
{
	public Renderer rendererTile;

	void Start ()
	{
		if (!rendererTile) {
			rendererTile = GetComponent<Renderer> ();
		}

		if (rendererTile) {
			materialTile = rendererTile.material;
		}

		SetChangeColorByYPosition ();
	}
}
