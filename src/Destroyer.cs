using UnityEngine;

/// <summary>
/// Script that, when has the method called, automatically destroys the object.
/// Use button action to reference the DestroyGameObject method inside this script
/// </summary>
public class Destroyer : MonoBehaviour
{
	public bool destroyOnCollide;

	//Destroys the game object
	public void DestroyGameObject()
	{
		Destroy(gameObject);
	}

	//If it has the "destroyOnCollide" boolean marked, it will destroy the object when 
	//it collides with another object
	private void OnCollisionEnter(Collision collision)
	{
		if (destroyOnCollide)
		{
			Destroy(collision.gameObject);
		}
	}
	
	//If it has the "destroyOnCollide" boolean marked, it will destroy the object when
	//another object enters the collider 
	private void OnTriggerEnter(Collider other)
	{
		if (destroyOnCollide)
		{
			if (other.attachedRigidbody != null)
			{
				Destroy(other.attachedRigidbody.gameObject);
			}
			else
			{
				Destroy(other.gameObject);
			}
		}
	}
}
