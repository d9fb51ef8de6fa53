/*
 * Merges numbered cells by addition when one is dragged onto another. The dragged cell, whose
 * collider is a trigger, records the touched cell and both labels in OnTriggerEnter. Update then
 * shows a plus sign between the two cells and, once they are close enough, starts MixMerg, which
 * pulls this cell in, grows it, kills the other cell, writes the sum and reports to the parent
 * K6_MLV_CNB. Cell size follows the label as a power of scaleMultiplier. The parent's dragging and
 * mixingCells fields are shared by all cells, and mixingCells pauses pairing on every cell while a
 * merge runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cells
{
    public class CollisionDetector : MonoBehaviour
    {
        /// <summary>
        /// Cell touched while this one was being dragged; null when no merge is pending. MixMerg
        /// and WaitAndMerge both need it set.
        /// </summary>
        GameObject otherCell;
        float dist;
        /// <summary>
        /// Scale at label 1, read from the x axis before any label is applied; every later size is
        /// a power of scaleMultiplier times this.
        /// </summary>
        float initialScale;

        TextMesh cellNumber;

        /// <summary>
        /// Labels of the touched cell and of this one, parsed on trigger entry; their sum becomes
        /// the merged label.
        /// </summary>
        int colliderNumber;
        int currentNumber;
        float currentRadius;

        public GameObject cellPlusSignPrefab;

        GameObject cellPlusSign;
        bool plusSignVisible;

        public bool removed;

        /// <summary>
        /// Static, so it is shared by every cell; it is set true on each merge and is not reset
        /// here.
        /// </summary>
        public static bool mixingCellsSuccess;
        float mixingCellsSpeed = 1.5f;

        [HideInInspector]
        public K6_MLV_CNB parent;

        List<GameObject> currentObjects = new List<GameObject>();

        /// <summary>
        /// Growth per label step: label 3 is 1.1 × 1.1 = 1.21 times initialScale.
        /// </summary>
        float scaleMultiplier = 1.1f;

        bool started;

        public void SetNumber(int number)
        {
            // Runs Start first so that initialScale is read before this method rescales the cell;
            // Unity's own later Start call then returns at once.
            Start();

            cellNumber = GetComponentInChildren<TextMesh>();
            cellNumber.text = number.ToString();
            // Parent must be set before this call, because UpdateColor reads parent.targetValue.
            transform.localScale = Vector3.one * Mathf.Pow(scaleMultiplier, number - 1) * initialScale;
            UpdateColor();
        }

        void Start()
        {
            if (started)
                return;

            started = true;

            initialScale = transform.localScale.x;

            cellPlusSign = Instantiate(cellPlusSignPrefab, transform.position, transform.rotation);
            // Parented to the cell's parent rather than to the cell, so the plus sign does not
            // take on the cell's growing scale.
            cellPlusSign.transform.SetParent(transform.parent);
            cellPlusSign.SetActive(false);
        }

        public void Deselect()
        {
            if (cellPlusSign != null)
                cellPlusSign.SetActive(false);
        }

        public void Kill()
        {
            removed = true;
            Destroy(cellPlusSign);
            Destroy(gameObject);
        }

        /// <summary>
        /// StartCoroutine runs this body up to its first yield at once, so mixingCells is already
        /// true by the next Update and the merge cannot start twice. The pull lasts about half a
        /// second.
        /// </summary>
        IEnumerator MixMerg()
        {
            cellPlusSign.SetActive(false);

            parent.dragging = null;
            parent.mixingCells = true;

            float t = 0;
            // Target size for the summed label: 2 + 3 gives 1.1^4, about 1.46 times initialScale.
            Vector3 tgScale = Vector3.one * Mathf.Pow(scaleMultiplier, currentNumber + colliderNumber - 1) * initialScale;

            GetComponent<Collider>().enabled = false;
            GetComponent<Mover>().enabled = false;

            while (t < 1)
            {
                yield return new WaitForEndOfFrame();
                float d = Vector3.Distance(otherCell.gameObject.transform.position, transform.position);

                // Each lerp starts from the current position, so the squared fraction makes the
                // approach slow at first and then snap shut; at t = 0.5 a quarter of the remaining
                // gap is covered.
                float progress = t * t;

                transform.position = Vector3.Lerp(
                        transform.position,
                        otherCell.gameObject.transform.position,
                        progress);

                transform.localScale = Vector3.Lerp(
                    transform.localScale,
                    tgScale,
                    progress);

                t += Time.deltaTime * 2;
            }

            // Captured at the end of the pull and written back after the parent's callbacks have
            // run.
            Vector3 savedPos = transform.position;

            Debug.Log(currentNumber.ToString() + "_" + colliderNumber.ToString());

            cellNumber.text = (currentNumber + colliderNumber).ToString();
            Debug.Log(cellNumber.text);

            // Must run before otherCell is cleared, because it kills the cell that otherCell
            // points to.
            WaitAndMerge();
            parent.mixingCells = false;
            GetComponent<Mover>().enabled = true;
            otherCell = null;

            // With a target of 5, merging 3 and 4 gives 7 and calls IncorrectSum with this cell;
            // merging 2 and 3 gives 5 and calls AmountCheck.
            if (currentNumber + colliderNumber > parent.targetValue)
                parent.IncorrectSum(gameObject);
            else
                parent.AmountCheck();

            cellPlusSign.SetActive(false);

            GetComponent<Collider>().isTrigger = false;
            transform.position = savedPos;

            yield return new WaitForEndOfFrame();
            GetComponent<Collider>().enabled = true;
        }


        void Update()
        {
            // Releasing the mouse turns the trigger off and drops a pending pair, unless a merge
            // is under way and still needs otherCell.
            if (!Input.GetMouseButton(0))
            {
                GetComponent<Collider>().isTrigger = false;
                if (otherCell != null && !parent.mixingCells)
                {
                    otherCell = null;
                    cellPlusSign.SetActive(false);
                }
            }

            if (otherCell != null && !parent.mixingCells)
            {

                dist = Vector3.Distance(otherCell.gameObject.transform.position, transform.position);


                // The plus sign sits halfway between the two centres while they are within 2.2
                // units; below 1.7 units the merge starts.
                if (dist < 2.2f)
                {
                    cellPlusSign.transform.position = Vector3.Lerp(transform.position, otherCell.gameObject.transform.position, 0.5f);

                    cellPlusSign.SetActive(true);
                }
                else if (cellPlusSign)
                {
                    cellPlusSign.SetActive(false);
                }

                if (dist < 1.7f)
                {
                    StartCoroutine(MixMerg());
                }
            }
        }

        private void OnTriggerEnter(Collider col)
        {
            if (!GetComponent<Collider>().isTrigger)
                return;

            Debug.Log("coll detect " + gameObject.GetInstanceID().ToString());

            GetComponent<Collider>();

            otherCell = col.gameObject;
            currentObjects.Add(otherCell);
            cellNumber = GetComponentInChildren<TextMesh>();
            // int.Parse throws if either label is not a whole number.
            currentNumber = int.Parse(cellNumber.text);
            colliderNumber = int.Parse(otherCell.GetComponentInChildren<TextMesh>().text);
        }

        public void WaitAndMerge()
        {
            otherCell.GetComponent<CollisionDetector>().Kill();
            mixingCellsSuccess = true;
            UpdateColor();
        }

        /// <summary>
        /// Colours labels 2 to 10, with 9 and 10 reusing the colours of 2 and 3; any other label
        /// keeps its current colour. A label equal to the parent's target calls OnNumberCompleted,
        /// whether it was set by SetNumber or by a merge.
        /// </summary>
        void UpdateColor()
        {
            if (cellNumber.text == "2")
            {
                GetComponent<SpriteRenderer>().color = new Color32(255, 75, 161, 255);
            }
            if (cellNumber.text == "3")
            {
                GetComponent<SpriteRenderer>().color = new Color32(22, 186, 30, 255);
            }
            if (cellNumber.text == "4")
            {
                GetComponent<SpriteRenderer>().color = new Color32(0, 196, 204, 255);
            }
            if (cellNumber.text == "5")
            {
                GetComponent<SpriteRenderer>().color = new Color32(198, 153, 0, 255);
            }
            if (cellNumber.text == "6")
            {
                GetComponent<SpriteRenderer>().color = new Color32(220, 100, 30, 255);
            }
            if (cellNumber.text == "7")
            {
                GetComponent<SpriteRenderer>().color = new Color32(255, 69, 30, 117);
            }
            if (cellNumber.text == "8")
            {
                GetComponent<SpriteRenderer>().color = new Color32(10, 230, 250, 255);
            }
            if (cellNumber.text == "9")
            {
                GetComponent<SpriteRenderer>().color = new Color32(255, 75, 161, 255);
            }
            if (cellNumber.text == "10")
            {
                GetComponent<SpriteRenderer>().color = new Color32(22, 186, 30, 255);
            }

            if (cellNumber.text == parent.targetValue.ToString())
            {
                parent.OnNumberCompleted();
            }
        }
    }
}
