/*
 * Once, on the first Update, casts short rays from the tile to decide whether a coin may appear on
 * it and whether rows of coins can pass through it. If something lies within 0.6 units above, the
 * coin is ruled out. Otherwise rays along the tile's own forward/back and left/right axes look for
 * walkable neighbours, and a walkable pair on both ends of an axis sets that axis's row flag.
 * TileCoin later reads canDisplayCoin and withCoin from this tile. Start also takes the renderer's
 * material and colours it by height through the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileBasic : TileLand
{
    public Renderer rendererTile;

    private RaycastHit hit;
    private RaycastHit hitF;
    private RaycastHit hitB;

    private bool canDisplayForward;
    private bool canDisplayBack;
    private bool canDisplayLeft;
    private bool canDisplayRight;

    bool launchRay = true;

    private void Start()
    {
        // Falls back to the renderer on the same object when none is assigned; if neither exists,
        // materialTile is left unset and only the colour call runs.
        if (!rendererTile) rendererTile = GetComponent<Renderer>();
        if (rendererTile) materialTile = rendererTile.material;

        SetChangeColorByYPosition();
    }

    private void Update()
    {
        // One-shot gate: the probe runs on the first frame and is then switched off.
        if (launchRay)
        {
            if (notCoinInThisTile)
            {
                canDisplayCoin = false;
            }
            else
            {
                // Uses the tile's local up, so a tilted tile probes along its own axis; any
                // collider within 0.6 units blocks the coin.
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.up), out hit, 0.6f))
                {
                    canDisplayCoin = false;
                }
                else 
                {
                    canDisplayCoin = true;

                    if (canDisplayCoin)
                    {
                        // canDisplayCoin was just set true, so this branch always runs here; a ray
                        // that hits nothing leaves the previous direction flag untouched.
                        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hitF, 0.6f))
                        {
                            if (InTileCorrect(hitF)) canDisplayForward = true;
                            else canDisplayForward = false;
                        }

                        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.back), out hitB, 0.6f))
                        {
                            if (InTileCorrect(hitB)) canDisplayBack = true;
                            else canDisplayBack = false;
                        }

                        // The row flag is only ever set to true here, so once set it stays true.
                        if (canDisplayBack && canDisplayForward) canRowCoinVertical = true;

                        // hitF and hitB are reused for the left/right rays because their
                        // forward/back results have already been turned into flags.
                        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.left), out hitF, 0.6f))
                        {
                            if (InTileCorrect(hitF)) canDisplayLeft = true;
                            else canDisplayLeft = false;
                        }

                        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hitB, 0.6f))
                        {
                            if (InTileCorrect(hitB)) canDisplayRight = true;
                            else canDisplayRight = false;
                        }

                        if (canDisplayLeft && canDisplayRight) canRowCoinHorizontal = true;
                    }
                }
            }

            launchRay = false;
        }
    }

    IEnumerator ReviewEnableCoin()
    {
        yield return new WaitForSeconds(0.5f);
        launchRay = false;
    }

    /// <summary>
    /// A hit counts as a walkable neighbour when it has a transform and its layer name is anything
    /// other than "Tile_Not_Walk"; for example, a hit on a tile in the "Default" layer returns
    /// true.
    /// </summary>
    bool InTileCorrect(RaycastHit rh)
    {
        if (rh.transform)
        {
            string layer = LayerMask.LayerToName(rh.transform.gameObject.layer);

            if ("Tile_Not_Walk" == layer) return false;

            return true;
        }

        return false;
    }
}
