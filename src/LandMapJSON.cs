/*
 * Builds a serializable snapshot of one land: its id, enabled flag and coordinates, plus one list
 * per tile category of plain records holding type, scale, position and rotation. The constructor
 * creates the structural and side lists and fills the structural categories; each SetDeco method
 * then rebuilds one decoration list. Per-object extras go into separate side lists whose entries
 * point back to a tile by sharing its id. These extras are transport circles, jumpers,
 * teleporters, ball gravity and saved material names. SetDeco methods append to tilesObjSaveMat
 * and tilesBallGravity without creating them, so the constructor must run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// LandJSON
/// </summary>
[Serializable]
public class LandMapJSON
{ 
    /// <summary>
    /// The public field names are what Unity's serializer writes as keys, so renaming a field here
    /// stops earlier saved data from filling it.
    /// </summary>
    public string id;                           //land id
    /// <summary>
    /// Holds 1 or 0 from LandMapCreator.GetIntFromBoolean; read it back with GetBooleanFromInt.
    /// </summary>
    public int enbd;                           //land enable by default
    public CoordinateJSON cord;                 //land coordinates

    /// <summary>
    /// Each record's id is its type plus its index in the source list; for example, type "road" at
    /// index 3 gives "road3", and the side lists reuse that string to refer to the tile.
    /// </summary>
    public List<TileBasicJSON> tilesBasic;      //basic tiles list
    public List<TileCornerJSON> tilesCorner;                //corner tiles list
    public List<TileStaircaseJSON> tilesStaircase;          //staircase tiles list
    public List<TileBridgeJSON> tilesBridge;                //bridge tiles list
    public List<TileWaterJSON> tilesWater;                  //water tiles list
    public List<TileVehicleJSON> tilesVehicle;              //vehicle tiles list
    public List<TileHouseJSON> tilesHouse;                  //house tiles list
    public List<TileEarthJSON> tilesEarth;                  //earth tiles list
    public List<TileEffectorJSON> tilesEffector;            //effector tiles list
    public List<TilePortalJSON> tilesPortal;                //portals tiles list
    /// <summary>
    /// Gets one entry per effector tile that also carries a TileTransporterCircle.
    /// </summary>
    public List<TileTransCircleJSON> tilesTrasCircle;       //transporter circles tiles list
    public List<TileJumperJSON> tilesJumpers;               //jumpers tiles list
    /// <summary>
    /// Gets one entry per effector tile that also carries a TileTeleporter, keyed by that tile's
    /// id.
    /// </summary>
    public List<TileTeleporterJSON> tilesTeleporter;

    /// <summary>
    /// Filled only by SetDecoKin, for kinesthetic decorations that carry a TileBallGravity.
    /// </summary>
    public List<TileBallGravityJSON> tilesBallGravity;

    /// <summary>
    /// The constructor does not create these decoration lists, so each stays null until its SetDeco
    /// method assigns a fresh list.
    /// </summary>
    public List<TileJSON> tilesDecoLin;                     //Decorations linguistic
    public List<TileJSON> tilesDecoLog;
    public List<TileJSON> tilesDecoKin;
    public List<TileJSON> tilesDecoMus;
    public List<TileJSON> tilesDecoNat;
    public List<TileJSON> tilesDecoVis;
    public List<TileJSON> tilesDecoIntra;
    public List<TileJSON> tilesDecoInter;

    // Saves material of objects
    public List<TileObjectSaveMaterialJSON> tilesObjSaveMat;

    /// <summary>
    /// Rebuilds tilesDecoLin from scratch. Ids restart at index 0 in every list, so an id
    /// identifies a tile only together with the list it is in.
    /// </summary>
    public void SetDecoLin(List<TileDecorationLinguistic> list)
    {
        Debug.LogWarning("<land> >> SetDecoLin");
        tilesDecoLin = new List<TileJSON>();
        // This brace-less if governs the whole for loop; with a null list, the fresh empty list is
        // what remains.
        if (list != null)
            for (int i = 0; i < list.Count; i++)
            {
                TileDecorationLinguistic t = list[i];
                TileJSON tj = new TileJSON();
                tj.id = t.type + i.ToString();
                tj.scale = t.scale;
                tj.type = t.type;
                tj.pos = t.position;
                tj.rot = t.rotation;
                tilesDecoLin.Add(tj);

                // Material records are appended rather than rebuilt, so calling this twice
                // replaces tilesDecoLin but leaves two records per tile in tilesObjSaveMat.
                var matObj = t.GetComponent<TileObjectSaveMaterial>();
                // Like the other Set methods, this checks for a null material before
                // reading its name.
                if (matObj && matObj.material != null)
                {
                    TileObjectSaveMaterialJSON objSaveMatJson = new TileObjectSaveMaterialJSON();
                    objSaveMatJson.id = tj.id;
                    objSaveMatJson.nmt = matObj.material.name;
                    tilesObjSaveMat.Add(objSaveMatJson);
                }
            }
    }

    /// <summary>
    /// Uses the same conversion as SetDecoLin, applied to logic decorations, including the material
    /// record when a non-null material is set.
    /// </summary>
    public void SetDecoLog(List<TileDecorationLogic> list)
    {
        Debug.LogWarning("<land> >> SetDecoLog");
        tilesDecoLog = new List<TileJSON>();
        if (list != null)
            for (int i = 0; i < list.Count; i++)
            {
                TileDecorationLogic t = list[i];
                TileJSON tj = new TileJSON();
                tj.id = t.type + i.ToString();
                tj.scale = t.scale;
                tj.type = t.type;
                tj.pos = t.position;
                tj.rot = t.rotation;
                tilesDecoLog.Add(tj);

                var matObj = t.GetComponent<TileObjectSaveMaterial>();
                // Unity's bool conversion of a component is false for a missing or destroyed
                // component, so only a live TileObjectSaveMaterial produces a record.
                if (matObj)
                {
                    if (matObj.material != null)
                    {
                        TileObjectSaveMaterialJSON objSaveMatJson = new TileObjectSaveMaterialJSON();
                        objSaveMatJson.id = tj.id;
                        objSaveMatJson.nmt = matObj.material.name;
                        tilesObjSaveMat.Add(objSaveMatJson);
                    }
                }
            }

    }

    public void SetDecoKin(List<TileDecorationKinesthetic> list)
    {
        Debug.LogWarning("<land> >> SetDecoKin");
        tilesDecoKin = new List<TileJSON>();
        if (list != null)
            for (int i = 0; i < list.Count; i++)
            {

                TileDecorationKinesthetic t = list[i];
                TileJSON tj = new TileJSON();
                tj.id = t.type + i.ToString();
                tj.scale = t.scale;
                tj.type = t.type;
                tj.pos = t.position;
                tj.rot = t.rotation;
                tilesDecoKin.Add(tj);
  
                // A decoration with both TileBallGravity and TileObjectSaveMaterial yields one
                // record in each side list, both keyed by tj.id.
                var bg = t.GetComponent<TileBallGravity>();
                if (bg)
                {
                    TileBallGravityJSON bgj = new TileBallGravityJSON();
                    bgj.id = tj.id;
                    bgj.gravity = bg.gravity;
                    tilesBallGravity.Add(bgj);
                }

                var matObj = t.GetComponent<TileObjectSaveMaterial>();
                if (matObj)
                {
                    if (matObj.material != null)
                    {
                        TileObjectSaveMaterialJSON objSaveMatJson = new TileObjectSaveMaterialJSON();
                        objSaveMatJson.id = tj.id;
                        objSaveMatJson.nmt = matObj.material.name;
                        tilesObjSaveMat.Add(objSaveMatJson);
                    }
                }
            }

    }

    public void SetDecoMus(List<TileDecorationMusical> list)
    {
        // list?.Count logs an empty count instead of throwing when list is null.
        Debug.LogWarning("<land> >> SetDecoMus " + list?.Count);
        tilesDecoMus = new List<TileJSON>();
        if (list != null)
            for (int i = 0; i < list.Count; i++)
            {
                TileDecorationMusical t = list[i];
                TileJSON tj = new TileJSON();
                tj.id = t.type + i.ToString();
                tj.scale = t.scale;
                tj.type = t.type;
                tj.pos = t.position;
                tj.rot = t.rotation;
                tilesDecoMus.Add(tj);

                var matObj = t.GetComponent<TileObjectSaveMaterial>();
                if (matObj)
                {
                    if (matObj.material != null)
                    {
                        TileObjectSaveMaterialJSON objSaveMatJson = new TileObjectSaveMaterialJSON();
                        objSaveMatJson.id = tj.id;
                        objSaveMatJson.nmt = matObj.material.name;
                        tilesObjSaveMat.Add(objSaveMatJson);
                    }
                }
            }

    }


    /// <summary>
    /// <para> Create a LandMapJSON from the parameters from another LandMapJSON. </para>
    /// </summary>
    /// <param name="id"></param>
    /// <param name="enbd"></param>
    /// <param name="cord"></param>
    /// <param name="basic"></param>
    /// <param name="corner"></param>
    /// <param name="staircase"></param>
    /// <param name="bridge"></param>
    /// <param name="water"></param>
    /// <param name="vehicles"></param>
    /// <param name="house"></param>
    /// <param name="earth"></param>
    /// <param name="effector"></param>
    /// <param name="portal"></param>
    public LandMapJSON(string id, 
                       bool enbd, 
                       CoordinateJSON cord, 
                       List<TileBasic> basic, 
                       List<TileCorner> corner, 
                       List<TileStaircase> staircase,
                       List<TileBridge> bridge,
                       List<TileWater> water, 
                       List<TileVehicle> vehicles,
                       List<TileHouse> house, 
                       List<TileEarth> earth,
                       List<TileEffector> effector, 
                       List<TilePortals> portal)
    {
        // Every tile list argument must be non-null, because each is read through Count without a
        // check, unlike the null guard in the SetDeco methods.
        Debug.LogWarning("<land> >> Set LandMap");
        this.id = id;
        this.enbd = LandMapCreator.GetIntFromBoolean(enbd);
        this.cord = cord;

        #region instantiate tiles lists for JSON file
        tilesBasic = new List<TileBasicJSON>();
        tilesCorner = new List<TileCornerJSON>();
        tilesStaircase = new List<TileStaircaseJSON>();
        tilesBridge = new List<TileBridgeJSON>();
        tilesWater = new List<TileWaterJSON>();
        tilesVehicle = new List<TileVehicleJSON>();
        tilesHouse = new List<TileHouseJSON>();
        tilesEarth = new List<TileEarthJSON>();
        tilesEffector = new List<TileEffectorJSON>();
        tilesPortal = new List<TilePortalJSON>();
        // These side lists start empty and receive entries only for effector tiles that carry the
        // matching extra component.
        tilesTrasCircle = new List<TileTransCircleJSON>();
        tilesJumpers = new List<TileJumperJSON>();
        tilesTeleporter = new List<TileTeleporterJSON>();
        tilesBallGravity = new List<TileBallGravityJSON>();

        // Must exist before any SetDeco call, because those methods add to it without creating it.
        tilesObjSaveMat = new List<TileObjectSaveMaterialJSON>();
        #endregion

        #region adds the elements of each tile list to their corresponding list for the JSON file.

        // Each loop copies only type, scale, position and rotation. The id comes from index i, so
        // reordering a source list changes the id of every tile whose position moves.
        for (var i = 0; i < basic.Count; i++)
        {
            TileBasic t = basic[i];
            TileBasicJSON bj = new TileBasicJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesBasic.Add(bj);
        }

        for (var i = 0; i < corner.Count; i++)
        {
            TileCorner t = corner[i];
            TileCornerJSON bj = new TileCornerJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesCorner.Add(bj);
        }

        for (var i = 0; i < staircase.Count; i++)
        {
            TileStaircase t = staircase[i];
            TileStaircaseJSON bj = new TileStaircaseJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesStaircase.Add(bj);
        }

        for (var i = 0; i < bridge.Count; i++)
        {
            TileBridge t = bridge[i];
            TileBridgeJSON bj = new TileBridgeJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesBridge.Add(bj);
        }

        for (var i = 0; i < water.Count; i++)
        {
            TileWater t = water[i];
            TileWaterJSON bj = new TileWaterJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesWater.Add(bj);
        }

        for (var i = 0; i < vehicles.Count; i++)
        {
            TileVehicle t = vehicles[i];
            TileVehicleJSON bj = new TileVehicleJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesVehicle.Add(bj);
        }

        for (var i = 0; i < house.Count; i++)
        {
            TileHouse t = house[i];
            TileHouseJSON bj = new TileHouseJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesHouse.Add(bj);
        }

        for (var i = 0; i < earth.Count; i++)
        {
            TileEarth t = earth[i];
            TileEarthJSON bj = new TileEarthJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesEarth.Add(bj);
        }

        for (var i = 0; i < effector.Count; i++)
        {
            TileEffector t = effector[i];
            TileEffectorJSON bj = new TileEffectorJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;

            tilesEffector.Add(bj);
            // One effector may carry any mix of transporter circle, jumper and teleporter, giving
            // up to three side records that share bj.id.
            var transporterCircle = t.GetComponent<TileTransporterCircle>();
            if (transporterCircle)
            {
                TileTransCircleJSON tj = new TileTransCircleJSON();
                tj.id = bj.id;
                tj.des = transporterCircle.destiny;
                tilesTrasCircle.Add(tj);
            }

            var jumper = t.GetComponent<TileJumper>();
            if (jumper)
            {
                TileJumperJSON jj = new TileJumperJSON();
                jj.id = bj.id;
                jj.tgt = jumper.jumpTarget;
                jj.frj = jumper.freeJump;
                tilesJumpers.Add(jj);
            }

            var teleporter = t.GetComponent<TileTeleporter>();
            if (teleporter)
            {
                TileTeleporterJSON tj = new TileTeleporterJSON();
                tj.id = bj.id;
                tj.idT = teleporter.ID;
                tj.des = teleporter.destinationID;
                tj.core = teleporter.GetCore();
                tilesTeleporter.Add(tj);
            }
        }

        for (var i = 0; i < portal.Count; i++)
        {
            TilePortals t = portal[i];
            TilePortalJSON bj = new TilePortalJSON();

            bj.id       = t.type + i.ToString();
            bj.scale    = t.scale;
            bj.type     = t.type;
            bj.pos      = t.position;
            bj.rot      = t.rotation;
            // Portals are the only structural tiles with an extra saved field, stg, copied from
            // siteToGo.
            bj.stg      = t.siteToGo;

            tilesPortal.Add(bj);
        }
        #endregion
    }
}


/// <summary>
/// CoordinateJSON
/// </summary>
[Serializable]
public class CoordinateJSON
{
    /// <summary>
    /// The constructor assigns px, py and pry to cX, cY and rY in that order.
    /// </summary>
    public int cX, cY,rY;
    public CoordinateJSON(int px, int py, int pry)
    { cX = px; cY = py; rY = pry; }
}


/// <summary>
/// TileJSON
/// </summary>
[Serializable]
public class TileJSON
{
    /// <summary>
    /// Unique only within one list, because it is built as type plus list index.
    /// </summary>
    public string id;               //tile id
    public string type;             //tile type
    public float scale;             //tile scale
    public Vector3 pos;             //tile position
    public Vector3 rot;             //tile rotation
}

/// <summary>
/// TileBasicJSON 
/// </summary>
[Serializable]
public class TileBasicJSON : TileJSON
{
    public bool coin;               //coins enabled
}

/// <summary>
/// TileCornerJSON
/// </summary>
[Serializable]
public class TileCornerJSON : TileJSON
{
}

/// <summary>
/// TileStaircaseJSON
/// </summary>
[Serializable]
public class TileStaircaseJSON : TileJSON
{
}

/// <summary>
/// TileWaterJSON
/// </summary>
[Serializable]
public class TileWaterJSON : TileJSON
{
    public int play;                //phase active
}

/// <summary>
/// TileVehicleJSON
/// </summary>
[Serializable]
public class TileVehicleJSON : TileJSON
{
}

/// <summary>
/// Has the same fields as TileJSON; the subclass only gives house tiles their own typed list.
/// </summary>
[Serializable]
public class TileHouseJSON : TileJSON
{
}

/// <summary>
/// TileBridgeJSON
/// </summary>
[Serializable]
public class TileBridgeJSON : TileJSON
{ }

/// <summary>
/// TileEarthJSON
/// </summary>
[Serializable]
public class TileEarthJSON : TileJSON
{ }

/// <summary>
/// TileEffectorJSON
/// </summary>
[Serializable]
public class TileEffectorJSON : TileJSON
{ }

/// <summary>
/// TilePortalJSON
/// </summary>
[Serializable]
public class TilePortalJSON : TileJSON
{ 
    public string stg;              // site code
}

/// <summary>
/// The id matches the TileJSON id of a kinesthetic decoration in tilesDecoKin.
/// </summary>
[Serializable]
public class TileBallGravityJSON
{
    public string id;
    public bool gravity;
}

/// <summary>
/// The id matches an effector tile's id; des holds the TileTransporterCircle destiny vector.
/// </summary>
[Serializable]
public class TileTransCircleJSON
{
    public string id;
    public Vector3 des;
}

/// <summary>
/// The id matches an effector tile's id; tgt and frj hold the jumper's jumpTarget and freeJump.
/// </summary>
[Serializable]
public class TileJumperJSON
{
    public string id;
    public Vector3 tgt;
    public bool frj;
}

/// <summary>
/// The id matches an effector tile's id; idT, des and core copy the teleporter's ID, destinationID
/// and GetCore() result.
/// </summary>
[Serializable]
public class TileTeleporterJSON
{ 
    public string id;
    public int idT;
    public int des;
    public int core;
}

/// <summary>
/// The id matches a decoration tile's id in one of the tilesDeco lists; nmt holds only the
/// material's name, not the material itself.
/// </summary>
[Serializable]
public class TileObjectSaveMaterialJSON
{
    public string id;
    public string nmt;
}
