/*
 * Sets one level string before the base class's Start runs.
 */
using UnityEngine;

#pragma warning disable 0649, 0414


public class S1G7_MLV_PR3 : S1G7_MLV_PR
{
    protected override void Start()
    {
        levels = new string[] { "R R R" };
        base.Start();
    }
}
