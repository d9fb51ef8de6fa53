/*
 * Keeps a cell drifting inside the camera view, inset from each edge by its scale times S. The
 * Start coroutine moves the cell along one heading until moving turns false, then aims it at a
 * random point inside the inset bounds. Update clamps the position every frame and clears moving
 * whenever the cell hits an edge. That makes the coroutine choose a new heading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cells
{

    public class Mover : MonoBehaviour
    {
        public float movementSpeed = 3f;
        bool moving;
        public float S = 0.37f;



        void Update()
        {
            // The bounds are recomputed every frame, so a cell that grows gets a wider margin: at
            // scale 2 with S = 0.37, the centre stays 0.74 units from each edge.
            Vector3 worldEdgesMax = Camera.main.ViewportToWorldPoint(Vector3.one);
            Vector3 worldEdgesMin = Camera.main.ViewportToWorldPoint(Vector3.zero);
            worldEdgesMin.x += transform.localScale.x * S;
            worldEdgesMin.y += transform.localScale.x * S;
            worldEdgesMax.x -= transform.localScale.x * S;
            worldEdgesMax.y -= transform.localScale.x * S;

            Vector3 temp = transform.position;
            bool isModified = false;

            if (temp.x < worldEdgesMin.x)
            {
                temp.x = worldEdgesMin.x;
                isModified = true;
            }
            if (temp.y < worldEdgesMin.y)
            {
                temp.y = worldEdgesMin.y;
                isModified = true;
            }
            if (temp.x > worldEdgesMax.x)
            {
                temp.x = worldEdgesMax.x;
                isModified = true;
            }
            if (temp.y > worldEdgesMax.y)
            {
                temp.y = worldEdgesMax.y;
                isModified = true;
            }

            if (isModified)
            {
                transform.position = temp;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                moving = false;
            }
        }
        IEnumerator Start()
        {
            // These bounds are taken only once, at the scale the cell has when it starts.
            Vector3 worldEdgesMax = Camera.main.ViewportToWorldPoint(Vector3.one);
            Vector3 worldEdgesMin = Camera.main.ViewportToWorldPoint(Vector3.zero);

            worldEdgesMin.x += transform.localScale.x * S;
            worldEdgesMin.y += transform.localScale.x * S;
            worldEdgesMax.x -= transform.localScale.x * S;

            worldEdgesMax.y -= transform.localScale.x * S;

            Vector3 movementDirection = Random.insideUnitCircle.normalized;

            moving = true;
            while (true)
            {
                // Runs until Update or OnBecameInvisible clears moving; only then is a new heading
                // chosen.
                while (moving)
                {
                    transform.position += movementDirection * movementSpeed * Time.deltaTime;
                    yield return null;
                }
                // Points toward a random spot inside the bounds and is normalised, so the speed
                // stays at movementSpeed units per second.
                movementDirection = new Vector3(
                Random.Range(worldEdgesMin.x, worldEdgesMax.x),
                Random.Range(worldEdgesMin.y, worldEdgesMax.y), 0.0f) - transform.position;

                movementDirection.Normalize();
                moving = true;

                yield return null;
            }
        }

        void OnBecameInvisible()
        {
            moving = false;
        }
    }
}
