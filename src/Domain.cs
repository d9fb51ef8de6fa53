using UnityEngine;

/// <summary>
/// Operative class for sampling
/// </summary>
public class Domain : MonoBehaviour
{
	/// <summary>
	/// Base sampler returns the origin; subclasses override this.
	/// </summary>
	public virtual Vector3 Sample()
	{
		return Vector3.zero;
	}

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
