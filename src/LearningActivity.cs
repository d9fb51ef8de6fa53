using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The common base of the learning activities. Each activity sets up its own banner, bar and assets; this
/// holds the fields they share and small helpers to place the objects they build.
/// </summary>
public class LearningActivity : MonoBehaviour {

	public List<AudioClip> instructionsCompanion = new List<AudioClip> ();
	public UIHandMove handHint;
	public GraphicRaycaster canvasRaycaster;
	protected int indexOpt;

	protected virtual void Awake () {
	}

	protected virtual void Start () {
	}

	public void SetPosition (GameObject go, float x, float y, float z) {
		go.transform.localPosition = new Vector3 (x, y, z);
	}

	public void SetParent (GameObject child, GameObject parent, bool worldPositionStays) {
		child.transform.SetParent (parent.transform, worldPositionStays);
	}

	public void SetScale (GameObject go, float x, float y, float z) {
		go.transform.localScale = new Vector3 (x, y, z);
	}

	public void SetRotation (GameObject go, float x, float y, float z) {
		go.transform.localEulerAngles = new Vector3 (x, y, z);
	}

	public void DestroyChilds (GameObject go) {
		ViewManager.instance.DestroyChilds (go);
	}
}
