/*
 * A single falling word cloud. Init fills in its text, a random colour, an optional texture and a
 * good or bad flag, then leaves it hidden. Show places it at the top at a random x and hides it
 * again if another face lies within 2 units. While the game is playing, Update moves it toward -z.
 * If it passes the bottom without being tapped, it reports to S2G9_GME_ALB: a bad face that got
 * away counts as correct, and a good one counts as wrong. Triggered disables the collider, plays
 * effects and sound, and hides the face through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ALB_Face : MonoBehaviour
{
	public TextMesh[] textMesh;
	public MeshRenderer[] meshColor;
	public MeshRenderer meshFace;
	public ParticleSystem badParticle;
	public ParticleSystem goodParticle;
	public Animation anima;
	public bool isBad = false;
	/// <summary>
	/// Multiplier on the fall speed. Show sets it to 1 and Hide raises it to 3.
	/// </summary>
	float cloudSpeed = 1;

	[HideInInspector]
	public string idWord;
	BoxCollider bc;

	void Awake()
	{
		bc = GetComponent<BoxCollider>();
	}

	public void Init(string _idWord, Texture imgPng, Color32[] colors, bool bad = false)
	{
		isBad = bad;
		idWord = _idWord;
		string text = DataManager.instance.GetTextWords(idWord);

		Color32 randomColor = colors[Random.Range(0, colors.Length)];
		foreach (var item in meshColor)
		{
			if (item.name == "face_cloud")
			{
				// The lowered alpha stays on randomColor for every later item in this loop.
				randomColor.a = 200;
			}
			item.material.color = randomColor;
		}
		if (imgPng != null)
			meshFace.material.mainTexture = imgPng;
		foreach (var item in textMesh)
		{
			item.text = text; 
		}
		gameObject.SetActive(false);
		// Show relies on these names to find neighbouring faces.
		transform.name = (isBad) ? "face_bad" : "face_good";
		bc.enabled = true;
	}

	public void Show()
	{
		int sizePosition = 3 + S2G9_GME_ALB.instance.currentLevel;
		cloudSpeed = 1;
		bc.enabled = true;
		// With the integer Random.Range at level 2, x runs from -5 to 4. z starts at twice the
		// camera's orthographic size.
		transform.position = new Vector3(Random.Range(-sizePosition, sizePosition), 20, 2 * S2G9_GME_ALB.instance.camTouch.orthographicSize);
		// With a 90° x rotation, local down points to world -z, so the Translate in Update moves
		// the face along z.
		transform.rotation = Quaternion.Euler(90, 0, 0);
		gameObject.SetActive(true);

		//verifica se tem uma nuvem perto
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 2f);
		foreach (var col in hitColliders)
		{
			if (transform != col.transform)
			{
				if (col.name == "face_bad" || col.name == "face_good")
				{					
					gameObject.SetActive(false);
					return;
				}
			}
		}
	}

	void Update()
	{
		if (S2G9_GME_ALB.instance.gameStatus != S2G9_GME_ALB.GAME_STATUS.PLAYING)
			return;
			
		// A disabled collider means Triggered already handled this face, so it is hidden without
		// scoring.
		if (transform.position.z < -3 * S2G9_GME_ALB.instance.camTouch.orthographicSize)
		{
			gameObject.SetActive(false);
			if (!bc.enabled)
				return;
			if (isBad)
			{
				S2G9_GME_ALB.instance.SetCorrectConcept(S2G9_GME_ALB.cards.UAC_IPNRL.ToString(), idWord);
			}
			else
			{
				S2G9_GME_ALB.instance.SetWrongConcept(S2G9_GME_ALB.cards.UAC_IPPRL.ToString(), idWord);
			}
		}
		else
		{	
			transform.Translate(Vector3.down * Time.deltaTime * S2G9_GME_ALB.instance.globalSpeed * cloudSpeed);
		}
	}

	public void Triggered()
	{
		bc.enabled = false;
		if (isBad)
		{
			badParticle.Play();
		}
		else
		{
			goodParticle.Play();
		}
		// The sound key is the word id with its "value_" prefix removed.
		string key = idWord.Replace("value_", "");
		S2G9_GME_ALB.instance.PlayOnce(key);
		anima.Play();
		StartCoroutine("Hide");
	}

	/// <summary>
	/// After one second the face falls three times as fast. Two seconds later its animation stops
	/// and it is hidden.
	/// </summary>
	IEnumerator Hide()
	{
		yield return new WaitForSeconds(1);
		cloudSpeed = 3;
		yield return new WaitForSeconds(2);
		anima.Stop();
		gameObject.SetActive(false);
	}
}
