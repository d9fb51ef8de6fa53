/*
 * Serializable snapshot of coins: CoinsInWorld holds a time stamp and one CoinsInLand per land,
 * each listing coin positions local to that land.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CoinsInLand
{
    public string land;
    public List<Vector3> positions;

    public CoinsInLand(string id)
	{
        land = id;
        positions = new List<Vector3>();
	}
}

[System.Serializable]
public class CoinsInWorld
{
    public int year;
    public int month;
    public int day;
    public int hour;
    public int minute;
    public int seconds;
    public List<CoinsInLand> coins;

    public CoinsInWorld()
	{
        coins = new List<CoinsInLand>();
	}
}
