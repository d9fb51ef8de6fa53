/*
 * Builds the table of which lands open which others. The constructor fills prelations for a given
 * lv and key; only the pair PK and LIN produces entries, and any other pair leaves the list empty.
 * Each LandPrelation maps one land id to the ids it enables, e.g. L1 enables L7 and L2.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LandsPrelations
{
    public List<LandPrelation> prelations;

    public LandsPrelations(string lv, string key)
	{
        prelations = new List<LandPrelation>();
        PreparePrelations(lv, key);
    }

    //Land id's
    public const string L0 = "L0";
    public const string L1 = "L1";
    public const string L2 = "L2";
    public const string L3 = "L3";
    public const string L4 = "L4";
    public const string L5 = "L5";
    public const string L6 = "L6";
    public const string L7 = "L7";
    public const string L8 = "L8";

    public void PreparePrelations(string lv, string key)
	{
        #region LIN
        if (lv == "PK" && key == "LIN")
        {
            //  Lin
            prelations.Add(new LandPrelation(L0, new string[] { L1 }));
            // The entries form a tree rooted at L0, where L3, L5, L6 and L8 enable nothing.
            prelations.Add(new LandPrelation(L1, new string[] { L7, L2 }));
            prelations.Add(new LandPrelation(L2, new string[] { L3, L4 }));
            prelations.Add(new LandPrelation(L4, new string[] { L5, L6 }));
            prelations.Add(new LandPrelation(L7, new string[] { L8 }));
        }
		#endregion
	}
}

[System.Serializable]
public class LandPrelation
{
    public string landID;
    public List<string> landsToEnable;

    public LandPrelation(string id, string[] lands)
	{
        landID = id;
        // The array is copied into a new list.
        landsToEnable = new List<string>(lands);
    }

    public LandPrelation() { }
}
