/*
 * Holds a world's id, intelligence and age range as inspector settings; it has no behavior,
 * because Start is empty.
 */
using UnityEngine;
using UnityEngine.AI;

public class WorldCreator : MonoBehaviour
{
    [Tooltip("The world ID.")]
    public string idWorld;

    [Tooltip("The intelligences where world is part.")]
    public DataManager.INTELLIGENCE intelligence;

    [Tooltip("The range of ages where world is used.")]
    public DataManager.RANGE_AGE rangeAge;

    void Start()
    {

    }
}
