/*
 * Lets the mouse drag one cell at a time, tracked through the parent's dragging field. While
 * dragging, and only when no merge is running, the cell follows the cursor and its collider
 * becomes a trigger so that CollisionDetector can detect overlaps. Releasing the button clears
 * dragging, turns the trigger off and hides the plus sign.
 */
using UnityEngine;

namespace Cells
{
    public class DragObject : MonoBehaviour
    {
        public K6_MLV_CNB parent;
        Collider coll;

        void OnMouseDown()
        {
            parent.dragging = this;
        }

        void OnMouseUp()
        {
            coll = GetComponent<Collider>();

        }

        void Update()
        {
            if (Input.GetMouseButtonUp(0) && parent.dragging == this)
            {
                parent.dragging = null;
                coll.isTrigger = false;
                GetComponent<CollisionDetector>().Deselect();
            }
        }

        void OnMouseDrag()
        {
            if (parent.dragging != this)
                return;

            if (!parent.mixingCells)
            {
                // Keeps the cell at its current depth from the camera while it follows the cursor.
                float z = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
                transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));

                coll = GetComponent<Collider>();
                coll.isTrigger = true;
            }
        }
    }

}
