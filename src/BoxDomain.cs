using UnityEngine;

public class BoxDomain : Domain
{
    public Vector3 size;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public override Vector3 Sample() {
        // Size is a half-extent; each axis samples within plus or minus size of the position.
        return transform.position + new Vector3(Random.Range(-size.x, size.x), Random.Range(-size.y, size.y), Random.Range(-size.z, size.z));
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        // Gizmo doubles the half-extents to show the full box.
        Gizmos.DrawWireCube(transform.position, size * 2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
