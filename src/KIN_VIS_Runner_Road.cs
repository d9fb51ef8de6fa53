using UnityEngine;

/// <summary>
/// One road piece: hides its environment variants, shows at most one at random, and holds one coin
/// and the obstacles under the obstacles transform.
/// </summary>
public class KIN_VIS_Runner_Road : MonoBehaviour
{
	public Challenge_KIN_VIS_Runner_Pets_1 mainScript;

	public Transform enviroments;

	public Transform obstacles;

	public GameObject instance;

	public GameObject currentCoin;

	GameObject coinContainer;

	void Awake()
	{
		instance = gameObject;

		mainScript = Challenge_KIN_VIS_Runner_Pets_1.instance;
	}

	public void CreateRoad()
	{
		RemoveObstacles();

		foreach(Transform item in enviroments)
		{
			item.gameObject.SetActive(false);
		}

		string _name = "empty";

		// test is in 0..99, so values 51..99 show an environment, about 49% of pieces; the same
		// value goes into the name.
		int test = Random.Range(0, 100);

		if(test > 50)
		{
			Transform enviroment = enviroments.GetChild(Random.Range(0, enviroments.childCount));
			
			// Mirroring on X gives visual variety; the scale is never reset to 1 here, so a
			// mirrored child stays mirrored when picked again.
			if(Random.Range(0, 100) > 50)
				enviroment.localScale = new Vector3(-1, 1, 1);

			_name = "random_" + test;

			enviroment.gameObject.SetActive(true);
		}
		
		if(currentCoin != null)
		{
			currentCoin.SetActive(false);
		}
		// The name reports whether an environment was shown, "empty" or "random_<test>".
		transform.name = _name;
	}

	public void HideRoad()
	{
		// Si no he tomado todas las monedas restauramos para la siguiente secuencia.
		if(currentCoin != null && currentCoin.activeInHierarchy)
		{
			mainScript.RestoreCoinCombo();
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Must run before ShowCoins, HideCoins or ShowPowerUp, which use currentCoin and coinContainer
	/// without null checks.
	/// </summary>
	public void CreateCoins(GameObject coin)
	{
		coinContainer = new GameObject("coins");
		coinContainer.transform.SetParent(transform);

		coinContainer.transform.localPosition = new Vector3(0, 0.5f, 0);

		currentCoin = Instantiate(coin, coinContainer.transform);

		currentCoin.transform.localPosition = Vector3.zero;

		currentCoin.SetActive(false);
	}

	public void ShowCoins(float xPos)
	{
		currentCoin.transform.localPosition = new Vector3(xPos, 0, 0);
		
		currentCoin.SetActive(true);
	}

	public void HideCoins()
	{
		currentCoin.SetActive(false);
	}

	private void RemoveObstacles()
	{
		foreach (Transform item in obstacles)
		{
			// Destroy is deferred to the end of the frame, so destroying children while iterating
			// the transform is allowed.
			Destroy(item.gameObject);
		}
	}

	public void AddObstacles(float xPos)
	{ 
		// Eliminamos los posibles obstaculos anteriores.
		RemoveObstacles();
		
		// Elegimos un obstaculo al azar.
		var go = mainScript.PickObstacle().go;

		// Creamos una instancia de este.
		var instObstacle = Instantiate(go, obstacles);

		// Si se trata de una valla, la cocamos en el centro sin rotarla y eliminamos las posibles monedas visibles.
		if(go.name.Contains("fence"))
		{
			instObstacle.transform.localPosition = new Vector3(0, 0, 0);

			instObstacle.transform.localRotation = Quaternion.Euler(0, 0, 0);
			
			HideCoins();
		}
		else
		{
			// La posicionamos en su carril actual
			instObstacle.transform.localPosition = new Vector3(xPos, 0, 0);

            // Rotamos ligeramente el objeto
            instObstacle.transform.localRotation = Quaternion.Euler(0, Random.Range(-90, 90), 0);
        }
	}

	public void ShowPowerUp(GameObject pw)
	{
		// Spawning under the container takes its 0.5 height, then unparenting keeps the power-up
		// in the world when the road piece is recycled; it is destroyed after 15 seconds.
		var instPw = Instantiate(pw, coinContainer.transform);

		instPw.transform.localPosition = Vector3.zero;

		instPw.transform.SetParent(null);

		Destroy(instPw, 15);

		Clear();
	}

	public void Clear()
	{
		RemoveObstacles();
		
		HideCoins();
	}
}
