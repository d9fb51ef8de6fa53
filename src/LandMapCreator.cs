/*
 * Gathers the tile components under this object into typed lists, draws an editor box marking the
 * land's extent, and converts the land's enabled flag between bool and the 1/0 int that
 * LandMapJSON stores. SetTilesLand must be called explicitly, because Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandMapCreator : MonoBehaviour
{
    [Tooltip("The id of land, need be set.")]
    public string landID;
    [Tooltip("If this land is enable by default.")]
    public bool enableByDefault;

    /// <summary>
    /// These lists are filled only by SetTilesLand; their element types match the lists that the
    /// LandMapJSON constructor and SetDecoLin accept.
    /// </summary>
    public List<TileBasic>  tilesBasic;
    public List<TileCorner> tilesCorner;
    public List<TileStaircase> tilesStaircase;
    public List<TileBridge> tilesBridge;
    public List<TileWater> tilesWater;
    public List<TileVehicle> tilesVehicle;
    public List<TileEarth> tilesEarth;
    public List<TileHouse> tilesHouse;
    public List<TileEffector> tilesEffector;
    public List<TilePortals> tilesPortal;

    public List<TileDecorationLinguistic> tilesLinguistic;
    public List<TileObjectSaveMaterial> tilesSaveMaterial;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Searches this object and all its descendants, skipping inactive ones under the default
    /// GetComponentsInChildren overload, and appends every match. The lists are never cleared, so a
    /// second call adds each tile again, and every list must already exist.
    /// </summary>
    public void SetTilesLand()
    {
        Debug.Log("- SetTilesLand");
        TileBasic[] basics = transform.GetComponentsInChildren<TileBasic>();
        TileCorner[] corners = transform.GetComponentsInChildren<TileCorner>();
        TileStaircase[] staircases = transform.GetComponentsInChildren<TileStaircase>();
        TileBridge[] bridges= transform.GetComponentsInChildren<TileBridge>();
        TileWater[] waters = transform.GetComponentsInChildren<TileWater>();
        TileVehicle[] vehicles = transform.GetComponentsInChildren<TileVehicle>();
        TileHouse[] house = transform.GetComponentsInChildren<TileHouse>();
        TileEarth[] earth = transform.GetComponentsInChildren<TileEarth>();
        TileEffector[] effector = transform.GetComponentsInChildren<TileEffector>();
        TilePortals[] portal = transform.GetComponentsInChildren<TilePortals>();

        foreach (var item in basics)
        {
            tilesBasic.Add(item);
        }

        foreach (var item in corners)
        {
            tilesCorner.Add(item);
        }        

        foreach (var item in staircases)
        {
            tilesStaircase.Add(item);
        }

        foreach (var item in bridges)
        {
            tilesBridge.Add(item);
        }

        foreach (var item in waters)
        {
            tilesWater.Add(item);
        }

        foreach (var item in vehicles)
        {
            tilesVehicle.Add(item);
        }

        foreach (var item in house)
        {
            tilesHouse.Add(item);
        }

        foreach (var item in earth)
        {
            tilesEarth.Add(item);
        }

        foreach (var item in effector)
        {
            tilesEffector.Add(item);
        }

        foreach (var item in portal)
        {
            tilesPortal.Add(item);
        }

        // Results are per component, so an object carrying both a tile type and
        // TileObjectSaveMaterial appears in two of these lists.
        var linguisticals = transform.GetComponentsInChildren<TileDecorationLinguistic>();
        foreach (var item in linguisticals)
        {
            tilesLinguistic.Add(item);
        }

        var matObjs = transform.GetComponentsInChildren<TileObjectSaveMaterial>();
        foreach (var item in matObjs)
        {
            tilesSaveMaterial.Add(item);
        }
    }

    /// <summary>
    /// Centers on the parent's x and z, so this object must have a parent. The box is TILES_BY_LAND
    /// wide on both x and z and 3 high, centered at y=1, in blue with alpha 75 of 255.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color32(62, 118, 208, 75);
        Gizmos.DrawCube(new Vector3(transform.parent.position.x, 1, transform.parent.position.z), 
                        new Vector3((float)WorldAssistant.TILES_BY_LAND, 3, (float)WorldAssistant.TILES_BY_LAND));
    }


    /// <summary>
    /// <para>
    /// Get the int value of a bool parameter. 
    /// </para>
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int GetIntFromBoolean(bool b)
    {
        // Encodes true as 1 and false as 0, which is the form LandMapJSON keeps in enbd.
        if (b) return 1;
        return 0;
    }

    /// <summary>
    /// <para>
    /// Get the bool value of a int parameter.
    /// </para>
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public static bool GetBooleanFromInt(int i)
    {
        // Only exactly 1 decodes to true; 0, 2 and -1 all give false, so this inverts
        // GetIntFromBoolean only for the values 0 and 1.
        if (i == 1) return true;
        return false;
    }
}
