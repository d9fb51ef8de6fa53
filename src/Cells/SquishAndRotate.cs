using UnityEngine;

namespace Cells
{
    /// <summary>
    /// Turns a cell about the view axis at rotationSpeedAngle degrees per second, keeping its number
    /// upright. A body child (a MeshRenderer without the number) also squishes in a slow wobble; the cell's
    /// own scale is left alone, since CollisionDetector and Mover read it as the cell's size.
    /// </summary>
    public class SquishAndRotate : MonoBehaviour
    {
        public float rotationSpeedAngle = 30f;
        public float squish = 0.06f;
        public float squishSpeed = 3f;

        Transform body;
        Vector3 bodyScale;
        float phase;

        void Start()
        {
            foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
            {
                if (r.transform != transform && r.GetComponent<TextMesh>() == null)
                {
                    body = r.transform;
                    bodyScale = body.localScale;
                    break;
                }
            }
            phase = Random.Range(0f, Mathf.PI * 2);
        }

        void Update()
        {
            transform.Rotate(0, 0, rotationSpeedAngle * Time.deltaTime);
            foreach (TextMesh number in GetComponentsInChildren<TextMesh>())
                number.transform.rotation = Quaternion.identity;

            if (body != null)
            {
                float s = Mathf.Sin(Time.time * squishSpeed + phase) * squish;
                body.localScale = new Vector3(bodyScale.x * (1 + s), bodyScale.y * (1 - s), bodyScale.z);
            }
        }
    }
}
