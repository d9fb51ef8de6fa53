using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saved egg positions for one land, local to that land's transform, as CoinsInLand holds coins.
/// </summary>
[System.Serializable]
public class EggsInLand
{
    public string land;
    public List<Vector3> positions;

    public EggsInLand(string id)
	{
        land = id;
        positions = new List<Vector3>();
	}
}

/// <summary>
/// Saved eggs for the whole world, with the time fields stored alongside them, as CoinsInWorld holds coins.
/// </summary>
[System.Serializable]
public class EggsInWorld
{
    public int year;
    public int month;
    public int day;
    public int hour;
    public int minute;
    public int seconds;
    public List<EggsInLand> eggs;

    public EggsInWorld()
	{
        eggs = new List<EggsInLand>();
	}
}
