/*
 * Drags an object in 2D with the mouse. On release it looks for colliders under the cursor, other
 * than itself and its children. If it finds any, it runs onHitElementAction and plays a drop
 * sound. Otherwise it goes back to where the drag started and plays the wrong sound. Pick and drop
 * clips are loaded in Awake, and sound is skipped when there is no AudioManager.
 */
using UnityEngine;
using System;
using System.Linq;

public class Drag2DWithAction : MonoBehaviour
{
	[HideInInspector]
	public Transform _transform;

	[HideInInspector]
	public Action onHitElementAction;
	
	RaycastHit2D[] lastHits;

	[HideInInspector]
	public Vector3 initPos;

	public Vector3 initLocalPos;
	public Quaternion initRotation;

	AudioClip pickSound;
	AudioClip dropSound;
	Vector3 initDragPos;

	Vector3 hittedPos;
	GameObject hittedGameObject;

	protected virtual void Awake()
	{
		_transform = transform;

		pickSound = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/water_pick", "water_pick");
		dropSound = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/water_drop", "water_drop");
	}

	protected virtual void Start()
	{
		initPos = _transform.position;
		initLocalPos = _transform.localPosition;
		initRotation = _transform.rotation;
	}

	protected virtual void OnMouseDrag()
	{
		// Depth is minus the camera's z, so a camera at z = -10 facing +z places the point on the
		// z = 0 plane.
		Vector3 screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y,
			-Camera.main.transform.position.z);

		_transform.position = Camera.main.ScreenToWorldPoint(screenPos);
	}

	protected virtual void OnMouseDown()
	{
		initDragPos = _transform.position;

		if (AudioManager.instance != null)
		{
			AudioManager.instance.PlayClip(pickSound);
		}
	}

	protected virtual void OnMouseUp()
	{
		lastHits = HasHittedSomething();
		

		if(lastHits.Length > 0)
		{
			if(onHitElementAction != null)
			{
				onHitElementAction();
			}
            // The hit action runs first, so a clip it starts makes isPlaying true and the drop
            // sound is skipped.
            if (AudioManager.instance != null && !AudioManager.instance.isPlaying())
            {
                AudioManager.instance.PlayClip(dropSound);
            }
		}
		else
		{
			ReturnToInitialPos("WRONG_SOUND");
		}

	}

	public RaycastHit2D[] HasHittedSomething()
	{
		// One unit deeper than the drag point; a zero direction makes RaycastAll return the
		// colliders at that point.
		var rayPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
            Input.mousePosition.y, -Camera.main.transform.position.z + 1));

		var hits = Physics2D.RaycastAll(rayPoint, Vector2.zero, Mathf.Infinity);

		if (hits.Length > 0)
		{
			// The dragged object and its children never count as targets.
			hits = hits.Where(
			hit => hit.collider.gameObject != gameObject &&
			!hit.collider.transform.IsChildOf(transform)
			).ToArray();

			// Refreshed whenever the raw cast hit anything, even if filtering leaves nothing.
			hittedPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
				Input.mousePosition.y, -Camera.main.transform.position.z));
		}

		return hits;
	}

	/// <summary>
	/// Returns to the drag start, not initPos; no sound plays when AudioManager.instance is
	/// missing.
	/// </summary>
	protected virtual void ReturnToInitialPos(string sound_type)
	{
		_transform.position = initDragPos;

		if (AudioManager.instance == null)
		{
			return;
		}

		switch (sound_type)
		{
			case "SUCCESS_SOUND":
				AudioManager.instance.PlaySuccessSound();
				break;
			case "WRONG_SOUND":
				AudioManager.instance.PlayWrongSound();
				break;
		}
	}

	public Vector3 GetHitPosition()
	{
		return hittedPos;
	}

	/// <summary>
	/// Snaps to the point stored by the last cast that hit anything.
	/// </summary>
	public void SetHitPosition()
	{
		_transform.position = hittedPos;
	}

	public GameObject GetHittedGameObject()
	{
		return hittedGameObject;
	}
	
	public RaycastHit2D[] getLastHits()
	{
		return lastHits;
	}
}
