/*
 * Defines editor-made assets that list the tiles a user can pick. Each TileBarSelector pairs an id
 * and display name with a prefab name. Two ScriptableObject types group these entries, one by
 * structural category and one by decoration category. CreateAssetMenu lets each type be created
 * from Unity's Assets Create menu.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
[Serializable]
public class TileBarSelector
{
    public string id;
    public string name;
    public string namePrefab;
}

/// <summary>
/// Holds one list per structural category, matching the tile categories that LandMapJSON stores.
/// </summary>
[CreateAssetMenu]
public class TilesOptions : ScriptableObject
{
    public List<TileBarSelector> basic       = new List<TileBarSelector>();
    public List<TileBarSelector> corner      = new List<TileBarSelector>();
    public List<TileBarSelector> staircase   = new List<TileBarSelector>();
    public List<TileBarSelector> bridge      = new List<TileBarSelector>();
    public List<TileBarSelector> water       = new List<TileBarSelector>();
    public List<TileBarSelector> vehicle     = new List<TileBarSelector>();
    public List<TileBarSelector> house     = new List<TileBarSelector>();
    public List<TileBarSelector> effector    = new List<TileBarSelector>();
    public List<TileBarSelector> portal      = new List<TileBarSelector>();
    public List<TileBarSelector> earth       = new List<TileBarSelector>();
}

/// <summary>
/// The decoration lists follow the eight categories of LandMapJSON's tilesDeco lists, in the same
/// order.
/// </summary>
[CreateAssetMenu]
public class TilesOptionsDecoration : ScriptableObject
{
    public List<TileBarSelector> lingustic      = new List<TileBarSelector>();
    public List<TileBarSelector> logical        = new List<TileBarSelector>();
    public List<TileBarSelector> kinesthetic    = new List<TileBarSelector>();
    public List<TileBarSelector> musical        = new List<TileBarSelector>();
    public List<TileBarSelector> naturalist     = new List<TileBarSelector>();
    public List<TileBarSelector> visual         = new List<TileBarSelector>();
    public List<TileBarSelector> intrapersonal  = new List<TileBarSelector>();
    public List<TileBarSelector> interpersonal  = new List<TileBarSelector>();
}
