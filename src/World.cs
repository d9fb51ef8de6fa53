/*
 * Holds the loaded world description and bakes its navigation meshes. LoadWorldFile reads a JSON
 * asset by id into worldData and must run before CreateLandsInWorld, which resets WorldManager's
 * land state and asks the world assistant to build each land. Update then waits for
 * WorldManager.worldCreated and starts BuildNavMesh once. That coroutine bakes the surfaces, marks
 * the meshes ready and gives the companion its NavMesh agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

public class World : MonoBehaviour
{
    #region VARIABLES
    public static World _instance;

    public WorldObjects.WorldJSON worldData;
    public NavMeshSurface[] surfaces;
    private bool worldLoaded;

	public string nameWorld;
    #endregion

    #region CONSTRUCTOR
    void Awake()
	{
		// The first instance keeps _instance; any later one destroys its own GameObject.
		if (_instance == null) {
			_instance = this;
		}else {
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if (!worldLoaded && WorldManager.instance.worldCreated)
		{
			worldLoaded = true;
			StartCoroutine(BuildNavMesh());
		}
    }
    #endregion

    #region NavMesh
    IEnumerator BuildNavMesh()
    {
        Debug.Log("<world> = BuildNavMesh()");
        BakeMeshes();
        // One-second pause between baking and flagging the meshes ready.
        yield return new WaitForSeconds(1f);
        WorldManager.instance.navMeshesCreated = true;

        CompanionWorldCore.instance.m_companionWorldAgent.AddNavMeshAgent();
    }
    #endregion

    #region FILE
    public void LoadWorldFile(string id)
    {
        Debug.LogWarning("<world> = LoadWorldFile " + id );
        nameWorld = id;
        WorldManager.instance.world = this;

        // Loads a TextAsset at World/<id> from Resources; on a missing or empty file, worldData is
        // left unchanged.
        TextAsset pathJson = (TextAsset)Resources.Load("World/"+ id);

        if (pathJson != null && !string.IsNullOrEmpty(pathJson.text))
        {
            WorldObjects.WorldJSON data = JsonUtility.FromJson<WorldObjects.WorldJSON>(pathJson.text);

            worldData = new WorldObjects.WorldJSON();

            worldData.id = data.id;
            worldData.intelligence = data.intelligence;
            worldData.rangeAge = data.rangeAge;
            worldData.lands = data.lands;
        }
        else
            Debug.LogError("<world> - NOT EXIST WORLD FILE "+id);
    }
    #endregion

    #region CREATE WORLD
    public void CreateLandsInWorld()
    {
        Debug.LogWarning("<world> = CreateLandsInWorld" );
        WorldManager.instance.landsInWorld = new List<Land>();
        WorldManager.instance.worldCreated = false;
        WorldManager.instance.worldAssistant.landsReady = 0;

        if (worldData.lands.Count > 0)
        {
            for (int i = 0; i < worldData.lands.Count; i++)
            {
                // Each call also receives the total land count.
                WorldManager.instance.worldAssistant.CreateLandMapFromList(worldData.lands[i], worldData.lands.Count);
            }
        }
        else
            Debug.LogError("<world> - Not lands in world object, review load file.");
    }
    #endregion

    #region BAKE MESH
    public void BakeMeshes()
    {
        foreach (NavMeshSurface ns in surfaces)
        {
            if (ns.defaultArea == 3)
            {
                // Solo si el mundo es NAT Bakea
                if (worldData.intelligence == "NAT")
                    ns.BuildNavMesh();
            }
            else
                ns.BuildNavMesh();
        }
    }
    #endregion
}
