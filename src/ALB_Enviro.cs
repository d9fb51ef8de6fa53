/*
 * Keeps pools of cloned island and cloud props, lays them out along z inside two container
 * objects, and scrolls those containers backward each frame while the game is playing.
 * CreateIslands and CreateIClouds must run before CreateWorld, because CreateWorld only parents
 * and places what the pools already hold. Update uses the containers that CreateWorld creates, so
 * it needs CreateWorld to have run first. Scroll speed comes from
 * S2G9_GME_ALB.instance.globalSpeed, and clouds move at twice that rate. Each container jumps back
 * ahead once it has travelled past the length laid out for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ALB_Enviro : MonoBehaviour
{
	List<Transform> enviroIslands = new List<Transform>();
	List<Transform> enviroClouds = new List<Transform>();
	/// <summary>
	/// Number of clones each Create method adds, and number of random picks CreateWorld makes per
	/// layer.
	/// </summary>
	int maxPool = 50;
	float offset = 10f;
	Transform containerIslands, containerClouds;
	float last_island_pos;
	float last_cloud_pos;
	float paralaxSpeed = 5f;

	public void CreateIslands(GameObject prop)
	{		
		// AddPool Islands
		for (int i = 0; i < maxPool; i++)
		{
			GameObject clone = Instantiate(prop, Vector3.zero, Quaternion.identity) as GameObject;
			clone.name = prop.name;
			MeshRenderer mesh = clone.GetComponent<MeshRenderer>();
			// Reading mesh.material gives this clone its own material instance. The shader is then
			// looked up again by its own name and assigned back to it.
			mesh.material.shader = Shader.Find(mesh.material.shader.name);
			enviroIslands.Add(clone.transform);
		}
	}

	public void CreateIClouds(GameObject prop)
	{
		// AddPool Clouds
		for (int i = 0; i < maxPool; i++)
		{
			GameObject clone = Instantiate(prop, Vector3.zero, Quaternion.identity) as GameObject;
			clone.name = prop.name;
			MeshRenderer cloud = clone.GetComponent<MeshRenderer>();
			cloud.material.shader = Shader.Find(cloud.material.shader.name);
			enviroClouds.Add(clone.transform);
		}
	}

	public void CreateWorld()
	{
		// The containers are what Update moves. The props only keep their local offsets inside
		// them.
		containerIslands = new GameObject().transform;
		containerClouds = new GameObject().transform;

		containerIslands.position = Vector3.zero;
		containerClouds.position = new Vector3(0, 10, 0);

		// Set parent
		foreach (var item in enviroIslands)
		{
			item.gameObject.SetActive(false);
			item.SetParent(containerIslands);
			item.rotation = Quaternion.Euler(90, Random.Range(-90, 90), 0);
		}

		// Set parent
		foreach (var item in enviroClouds)
		{
			item.gameObject.SetActive(false);
			item.SetParent(containerClouds);
			item.rotation = Quaternion.Euler(90, Random.Range(-90, 90), 0);
		}

		//Spawn Islands
		float x = 0, z = 0;
		for (int i = 0; i < maxPool; i++)
		{
			// Picks from the pool at random. An item that is already active is skipped, so usually
			// fewer than maxPool props get placed.
			Transform item = enviroIslands[Random.Range(0, enviroIslands.Count)];
			if (!item.gameObject.activeInHierarchy)
			{
				// The integer Random.Range excludes its maximum, so x runs from -15 to 14.
				x = Random.Range(-15, 15);
				item.transform.localPosition = new Vector3(x, 0, z);
				item.gameObject.SetActive(true);

				// The gap to the next island is 15 to 24 units.
				z += Random.Range(0, 10) + 15;
			}
		}
		// Total z length of the placed islands. Update uses it to decide when the container has
		// scrolled past all of them.
		last_island_pos = z;

		//Spawn Clouds
		float cx = 0, cz = 0;
		for (int i = 0; i < maxPool; i++)
		{
			Transform item = enviroClouds[Random.Range(0, enviroClouds.Count)];
			if (!item.gameObject.activeInHierarchy)
			{
				cx = Random.Range(-10, 10);
				item.transform.localPosition = new Vector3(cx, 0, cz);
				// The Vector2 converts to a Vector3 with z = 0. Width and height each fall between
				// 15 and 24.
				item.transform.localScale = new Vector2(Random.Range(0, 10) + 15, Random.Range(0, 10) + 15);
				item.gameObject.SetActive(true);

				cz += Random.Range(0, 10) + 10;
			}
		}
		last_cloud_pos = cz;
	}

	void Update()
	{
		if (S2G9_GME_ALB.instance.gameStatus != S2G9_GME_ALB.GAME_STATUS.PLAYING)
			return;

		paralaxSpeed = S2G9_GME_ALB.instance.globalSpeed;

		containerIslands.Translate(Vector3.back * Time.deltaTime * paralaxSpeed);
		containerClouds.Translate(Vector3.back * Time.deltaTime * paralaxSpeed * 2f);

		// Example: if last_island_pos is 200 and offset is 10, the container resets once its z
		// drops below -210, moving back to z = 30.
		if (containerIslands.position.z < -last_island_pos - offset)
		{
			containerIslands.position = new Vector3(0, 0, offset * 3);
		}

		if (containerClouds.position.z < -last_cloud_pos - offset)
		{
			containerClouds.position = new Vector3(0, 10, offset * 3);
		}
	}
}
