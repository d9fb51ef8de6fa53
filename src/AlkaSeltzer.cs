/*
 * Builds a pool of 15 bubble dots as children at this object's center, then releases them one at a
 * time when played. Play resets every dot before the release coroutine starts, so a replay always
 * begins from fresh random positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlkaSeltzer : MonoBehaviour
{
    /// <summary>
    /// Pool size; Awake reads it once, so changing it later does not resize the pool.
    /// </summary>
    private int particles = 15;
    /// <summary>
    /// Delay between dot releases: with 15 dots, the last starts 14 × 0.1 = 1.4 s after the first.
    /// </summary>
    private float spawnTime = 0.1f;

    private List<AlkaSeltzerDot> dotPool = new List<AlkaSeltzerDot>();

    private void Awake()
    {
        Image dot = Resources.Load<Image>("UI/alkadot");
        Image dotInstance;
        AlkaSeltzerDot alka;
        for (int i = 0; i < particles; i++)
        {
            // The loaded prefab must carry an AlkaSeltzerDot component, or Init below fails.
            dotInstance = Instantiate(dot);
            dotInstance.transform.SetParent(transform);
            dotInstance.transform.localPosition = Vector3.zero;

            alka = dotInstance.GetComponent<AlkaSeltzerDot>();
            alka.Init();
            dotPool.Add(alka);
        }
    }

    public void Play()
    {
        foreach(var eachDot in dotPool)
        {
            eachDot.Init();
        }
        StartCoroutine(PlayCR());
    }

    private IEnumerator PlayCR()
    {
        foreach(var eachDot in dotPool)
        {
            eachDot.Move();
            yield return new WaitForSeconds(spawnTime);
        }
    }
}
