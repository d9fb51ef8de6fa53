using UnityEngine;

namespace Cells
{
    /// <summary>
    /// Turns a cell's body about the view axis at rotationSpeedAngle degrees per second and squishes it in
    /// a slow wobble. The body is the child with a MeshRenderer and no number, so the cell's own scale,
    /// which CollisionDetector and Mover use for its size, is left alone.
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
            body = transform;
            foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
            {
                if (r.transform != transform && r.GetComponent<TextMesh>() == null)
                {
                    body = r.transform;
                    break;
                }
            }
            bodyScale = body.localScale;
            phase = Random.Range(0f, Mathf.PI * 2);
        }

        void Update()
        {
            body.Rotate(0, 0, rotationSpeedAngle * Time.deltaTime);

            if (body != transform)
            {
                float s = Mathf.Sin(Time.time * squishSpeed + phase) * squish;
                body.localScale = new Vector3(bodyScale.x * (1 + s), bodyScale.y * (1 - s), bodyScale.z);
            }
        }
    }
}
