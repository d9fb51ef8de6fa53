/*
 * Pushes a set of balloon rigidbodies apart and puts them back later. Start records each balloon's
 * starting position in list order. Explosion gives each one a random horizontal impulse and, ten
 * seconds later, Restore moves each balloon back to its recorded position by index, so baloons
 * must not change size or order after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileBaloon : MonoBehaviour
{
    public List<Rigidbody> baloons = new List<Rigidbody>();
    private List<Vector3> positions = new List<Vector3>();
    private void Start()
    {
        foreach(Rigidbody r in baloons)
        {
            positions.Add(r.transform.position);
        }
    }
    public void Explosion()
    {
        Vector3[] vectors = new Vector3[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right};
        foreach (Rigidbody r in baloons)
        {
            // Random.Range with integer bounds excludes the upper bound, so the index is 0 to 3,
            // one of the four horizontal directions, each with an impulse of 0.5.
            r.AddForce(vectors[Random.Range(0, vectors.Length)] * 0.5f, ForceMode.Impulse);
        }
        StartCoroutine("Restore");
    }
    IEnumerator Restore()
    {
        yield return new WaitForSeconds(10);
        int i = 0;
        foreach (Rigidbody r in baloons)
        {
            // The body is made kinematic while its transform is moved, then handed back to
            // physics.
            r.isKinematic = true;
            r.transform.position = positions[i];
            r.isKinematic = false;
            ++i;
        }
    }
}
