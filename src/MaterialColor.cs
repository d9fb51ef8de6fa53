/*
 * At Start, sets _Color on one material of the MeshRenderer. The colour is the inspector colour,
 * or one from ViewManager.instance when random is set.
 */
using UnityEngine;

public class MaterialColor : MonoBehaviour {

	private MeshRenderer mesh;

    public int materialIndex;

    [ConditionalHide("random", true, true)]
    public Color color;

    public bool random;

	// Use this for initialization
	void Start() {
		mesh = GetComponent<MeshRenderer>();

        if (random)
            color = ViewManager.instance.GetColor(true, false);

        mesh.materials[materialIndex].SetColor("_Color", color);
    }
}
