/*
 * At Start, spawns n copies of the prefab, each placed at a position returned by domain.Sample();
 * Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DomainSamplerTest : MonoBehaviour
{
    public GameObject prefab;
    public Domain domain;
    public int n = 100;
    void Start()
    {
        for (int i = 0; i < n; i++)
        {
            GameObject o = GameObject.Instantiate(prefab);
            o.transform.position = domain.Sample();
        }
    }

    void Update()
    {

    }
}
