/*
 * Stretches a link between two points: SetPoints finds the head and tail children, places the
 * object at A facing B, sets the tail's length to distance × lmul and puts the head halfway along.
 */
using UnityEngine;

public class LetterLink : MonoBehaviour
{
    public GameObject head;
    public GameObject tail;
    public float lmul = 100;
    public float rad = 2;
	void Start()
	{
            
	}

	public void SetPoints(Vector3 A, Vector3 B)
	{

        head = gameObject.transform.Find("head").gameObject;
        tail = gameObject.transform.Find("tail").gameObject;
        transform.position = A;
        transform.LookAt(B);
        transform.localScale = new Vector3(1, 1, 1);
        float dist = (A - B).magnitude;
        tail.transform.localScale = new Vector3(rad, dist * lmul, rad);
        head.transform.localPosition = new Vector3(0, 0, dist * 0.5f);
        head.transform.localScale = new Vector3(rad * 4, rad * 4 * 3, rad * 4);
    }
}
