/*
 * Corner tile that colours itself by height and, on its first Update, casts a single 1.0-unit ray
 * upward, setting canDisplayCoin false if anything is above. HaveCollider logs after three seconds
 * whether the object has a Collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileCorner : TileLand
{
    private RaycastHit hit;

    bool launchRay = true;

    void Start()
    {
        materialTile = GetComponent<Renderer>().material;

        SetChangeColorByYPosition();
    }

    void Update()
    {
        if (launchRay)
        {
            // This local shadows the field of the same name.
            RaycastHit hit;

            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.up), out hit, 1.0f))
            {
                canDisplayCoin = false;
            }
            else
            {
                canDisplayCoin = true;
            }

            launchRay = false;
        }
    }

    void ReviewCollider()
    {
        StartCoroutine(HaveCollider());
    }

    IEnumerator HaveCollider()
    {
        yield return new WaitForSeconds(3.0f);
        if (gameObject.GetComponent<Collider>() != null)
        {
            Debug.Log(gameObject.name + " Have collider ");
        }
        else
        {
            Debug.Log(gameObject.name + " Not Have collider ");
        }
    }

    IEnumerator ReviewEnableCoin()
    {
        yield return new WaitForSeconds(0.5f);
        launchRay = false;
    }
}
