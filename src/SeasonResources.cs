/*
 * Holds a list of egg materials set in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonResources : MonoBehaviour
{
    public List<Material> eggsMaterials;
}
