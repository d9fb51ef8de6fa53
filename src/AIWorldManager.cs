/*
 * Spawns AI citizens once the current world is ready. Awake maps each world name to its inspector
 * list of fixed citizen prefabs and creates one root object that parents every spawned citizen.
 * Each frame, Update waits until WorldManager reports that both the world and its nav meshes are
 * built. It then instantiates that world's fixed citizens, scatters random ones found by downward
 * raycasts, and sets worldLoaded so the pass runs only once. While onboarding is incomplete,
 * Update exits before any of this.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.Rendering;
using System;
using UnityEngine.AI;

public class AIWorldManager : MonoBehaviour
{
    [Header("Random World Citizens")]
    public List<AIWorldChar> citizensPrefabs = new List<AIWorldChar>();

    [Range(0, 100)]
    public int citizensToGenerate = 10;
    public LayerMask generationLayers;
    public LayerMask avoidGenerationLayers;

    [Header("Specific World Citizens")]
    public List<AIWorldChar> PK_INTER_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_INTRA_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_VIS_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_NAT_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_MUS_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_MAT_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_LIN_World = new List<AIWorldChar>();
    public List<AIWorldChar> PK_KIN_World = new List<AIWorldChar>();

    /// <summary>
    /// Keys are the exact world names that Update looks up; the values are the same list objects as
    /// the fields above, so the inspector contents are read through this map.
    /// </summary>
    Dictionary<string, List<AIWorldChar>> dict = new Dictionary<string, List<AIWorldChar>>();
    bool worldLoaded = false;
    bool isOnBoarding = false;
    GameObject citizensContainer;

    private void Awake()
    {
        dict.Add("PK_INTER_World", PK_INTER_World);
        dict.Add("PK_INTRA_World", PK_INTRA_World);
        dict.Add("PK_VIS_World", PK_VIS_World);
        dict.Add("PK_NAT_World", PK_NAT_World);
        dict.Add("PK_MUS_World", PK_MUS_World);
        dict.Add("PK_MAT_World", PK_MAT_World);
        dict.Add("PK_LIN_World", PK_LIN_World);
        dict.Add("PK_KIN_World", PK_KIN_World);

        citizensContainer = new GameObject("Citizens_AI");
    }

    void Start()
    {
        // Read once here and never rechecked in Update, so a component that starts during
        // onboarding spawns nothing for its whole lifetime.
        isOnBoarding = (DataManager.ONBOARDING_COMPLETED_APP == 1) ? false : true;
    }

    void Update()
    {
        if (isOnBoarding)
            return;

        if (WorldManager.instance.worldCreated && WorldManager.instance.navMeshesCreated && !worldLoaded)
        {
            string worldName = WorldManager.instance.world.name;
            if (!string.IsNullOrEmpty(worldName))
            {
                if (worldName == "PK_VIS_World")
                    citizensToGenerate = Mathf.CeilToInt(citizensToGenerate / 2);

                // worldName must be one of the eight keys added in Awake, because the indexer has
                // no fallback entry.
                foreach (var citizen in dict[worldName])
                {
                    AIWorldChar c = Instantiate(citizen, citizensContainer.transform);
                    c.Init();
                }

                if (worldName != "PK_INTRA_World")
                {
                    int r = 0;
                    int r2 = 0;
                    int createdCitizens = 0;

                    // Caps attempts at a hundred per wanted citizen; for example, 10 citizens
                    // allow about 1000 raycast tries before the loop gives up with fewer spawned.
                    int maxLoop = citizensToGenerate * 100;
                    int loop = 0;

                    while (createdCitizens < citizensToGenerate)
                    {
                        // Each coordinate has a size of 5 to 24 and a random sign. For example,
                        // Range values of 7 and 30 give (7+5)*-1 = -12, so a point never lands
                        // within 5 units of x=0 or z=0.
                        r = (UnityEngine.Random.Range(0, 20) + 5) * (UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1);
                        r2 = (UnityEngine.Random.Range(0, 20) + 5) * (UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1);
                        Vector3 pos = new Vector3(r, 20, r2);
                        RaycastHit hit;
                        // A point is rejected if anything on the avoid layers lies anywhere below
                        // it, even when a ground layer would be hit first.
                        if (!Physics.Raycast(pos, Vector3.down, out hit, Mathf.Infinity, (int)avoidGenerationLayers))
                        {
                            if (Physics.Raycast(pos, Vector3.down, out hit, Mathf.Infinity, (int)generationLayers))
                            {
                                AIWorldChar aic = Instantiate(citizensPrefabs[UnityEngine.Random.Range(0, citizensPrefabs.Count)], citizensContainer.transform);
                                aic.transform.position = hit.point;
                                aic.Init();
                                createdCitizens++;
                            }
                        }

                        loop++;
                        if (loop > maxLoop)
                            break;
                    }
                }
            }

            // Set even when the name is empty, so the spawn pass is attempted only once per
            // component.
            worldLoaded = true;
        }
    }
}
