/*
 * At start, also in edit mode, enables shadow receiving and copies the sprite tint into the
 * material's _Color.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteShadow : MonoBehaviour {

	void Start () 
	{
		SetColor();
	}

	void SetColor()
	{
		Renderer ren = GetComponent<Renderer>();
		ren.receiveShadows = true;
		SpriteRenderer sRend = GetComponent<SpriteRenderer>();
		Color col = sRend.color;
		ren.material.SetColor("_Color", col);
	}
}
