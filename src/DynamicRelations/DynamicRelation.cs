/*
 * Builds a matching activity on a UI panel. For each RelationPair it creates a full-size holder
 * and two RelationPoint instances, one on the left showing object A and one on the right showing
 * object B, each pinned to a vertical row. Left rows are shuffled once, and right rows are
 * reshuffled until at most one pair shares a row. The two points of a pair are linked as siblings.
 * Finished links are reported through AddRelationDone, which counts toward relations.Length and
 * fires onCompleted, while ConnectionError brings back the hint and fires onError. CleanDynamic
 * tears everything down through the DynamicObject tag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;

namespace DynamicRelations
{
    public class DynamicRelation : Dynamic
    {
        [Header("Development")]
        public bool debug;

        //GENERATION AND POSITIONING
        [Header("Positioning")]
        public float topPaddingPercentage = 0.2f;
        public float bottomPaddingPercentage = 0.2f;
        /// <summary>
        /// Fraction of the panel height between neighbouring rows, set in StartDynamic.
        /// </summary>
        float distanceBetweenRelations;
        public float scaleModifier = 1f;

        /// <summary>
        /// Forwarded to every RelationPoint together with the complexity percentages.
        /// </summary>
        public int rotationVariation = 75;

        [Header("Relations")]
        [HideInInspector]
        public RelationPoint focusedRelationPoint;
        [HideInInspector]
        public Action onConnected;
        public Action onCompleted;
        public Action onError;
        public RelationPair[] relations;
        public GameObject relationPointPrefab;
        /// <summary>
        /// Links finished so far; reset in StartDynamic and compared against relations.Length.
        /// </summary>
        int relationsCompleted;

        [Header("Complexity")]
        public int rotationPercentage;
        public int colorPercentage;
        public int silhouettePercentage;
        public int blurPercentage;

        [Header("Relations Line Shape")]
        public int lineThickness = 12;
        public int lineConnectorInternalPadding = 8;
        public GameObject relationLinePrefab;
        public Color lineColor;
        public Color connectedlineColor;

        [Header("Public References")]
        public Transform worldTransform;
        /// <summary>
        /// Cached in Awake; every relation holder is parented to it.
        /// </summary>
        RectTransform rectTransform;

        [HideInInspector]
        public UIHandMove handHint;

        void Awake()
        {
            rectTransform = transform as RectTransform;
        }

        /// <summary>
        /// Only a set of exactly four relations shrinks to 0.85; any other count uses 1.
        /// </summary>
        void SetScaleModifierByRelations()
        {
            scaleModifier = 1.0f;

            if (relations.Length == 4)
                scaleModifier = 0.85f;
        }

        //****** START DYNAMIC *******
        public void StartDynamic(
                RelationPair[] relations,
                int rotationPercentage,
                int colorPercentage,
                int silhouettePercentage,
                int blurPercentage,
                float topPadding,
                float bottomPadding
                )
        {
            relationsCompleted = 0;

            this.rotationPercentage = rotationPercentage;
            this.colorPercentage = colorPercentage;
            this.silhouettePercentage = silhouettePercentage;
            this.blurPercentage = blurPercentage;

            this.relations = relations;
            // Row index of the pair being spawned; it also names the holders relation0, relation1
            // and so on.
            int relationCount = 0;

            int[] relationAIndex = new int[relations.Length];
            int[] relationBIndex = new int[relations.Length];

            //Index positioning at screen
            for (int i = 0; i < relationAIndex.Length; i++)
                relationAIndex[i] = i;

            for (int i = 0; i < relationBIndex.Length; i++)
                relationBIndex[i] = i;

            //Disorder option to put the answers aleatory
            ActivityManager.DisorderOptions<int>(relationAIndex);

            // Reshuffles the right column until at most one pair lands on the same row as its left
            // partner. With three pairs, A = [2,0,1] and B = [2,1,0] match only at index 0, so
            // that shuffle is kept. With one pair the count is always 1, and the loop ends at
            // once.
            int errorCount;
            do
            {
                errorCount = 0;
                ActivityManager.DisorderOptions<int>(relationBIndex);

                for (int i = 0; i < relationBIndex.Length; i++)
                {
                    if (relationAIndex[i] == relationBIndex[i])
                        errorCount++;
                }
            } while (errorCount > 1);

            //GeneratePositions usint the index above and the paddings
            float totalPadding = topPadding + bottomPadding;
            // Rows are spread over the space the paddings leave: with 0.2 top, 0.2 bottom and
            // three pairs, the step is 0.6 / 2 = 0.3, giving anchor heights 0.2, 0.5 and 0.8.
            distanceBetweenRelations = (1f - totalPadding) / (relations.Length - 1);

            SetScaleModifierByRelations();

            //Spawn relations and link it with points in world
            foreach (RelationPair rp in relations)
            {
                //AnchorMin and AnchorMax for every reltion
                float leftAnchorY = relationAIndex[relationCount] * distanceBetweenRelations + topPadding;
                float rightAnchorY = relationBIndex[relationCount] * distanceBetweenRelations + topPadding;

                //Create parent to support all this point relation
                GameObject relationParent = new GameObject("relation" + relationCount);
                // The tag lets CleanActiveRelations find this holder later.
                relationParent.tag = Tags.DynamicObject.ToString();

                RectTransform parentRT = relationParent.AddComponent<RectTransform>();
                parentRT.SetParent(rectTransform);

                // Stretches the holder over the whole panel with zero offsets, so its children's
                // anchors are fractions of the panel.
                parentRT.anchorMin = new Vector2(0.0f, 0.0f);
                parentRT.anchorMax = new Vector2(1.0f, 1.0f);
                parentRT.offsetMin = new Vector2(0f, 0f);
                parentRT.offsetMax = new Vector2(0f, 0f);
                parentRT.pivot = new Vector2(0.5f, 0.5f);
                parentRT.localScale = Vector3.one;

                //---------- Left Relation Point -------------
                GameObject leftRelationObj = Instantiate(relationPointPrefab, Vector2.zero, Quaternion.identity, parentRT);
                RectTransform leftRT = leftRelationObj.transform as RectTransform;

                // Copies the prefab's offsets and collapses the anchors to one point at the
                // prefab's x and the row height.
                leftRT.offsetMin = relationPointPrefab.GetComponent<RectTransform>().offsetMin;
                leftRT.offsetMax = relationPointPrefab.GetComponent<RectTransform>().offsetMax;
                leftRT.anchorMin = new Vector2(leftRT.anchorMin.x, leftAnchorY);
                leftRT.anchorMax = new Vector2(leftRT.anchorMin.x, leftAnchorY);

                RectTransform leftWorldPosition = leftRT.Find("3DObjectPosition") as RectTransform;

                // The 3D object marker is placed at 20% of the screen width, level with its point.
                Vector2 posLeftWorldPosition = new Vector2(Screen.width * 0.2f, leftRT.position.y);

                leftWorldPosition.position = posLeftWorldPosition;

                //----------- Right Relation Point ------------
                GameObject rightRelationObj = Instantiate(relationPointPrefab, Vector2.zero, Quaternion.identity, parentRT);
                RectTransform rightRT = rightRelationObj.transform as RectTransform;

                rightRT.offsetMin = relationPointPrefab.GetComponent<RectTransform>().offsetMin;
                rightRT.offsetMax = relationPointPrefab.GetComponent<RectTransform>().offsetMax;

                // Mirrors the prefab's horizontal anchor, so an anchor x of 0.1 on the left
                // becomes 0.9 here.
                rightRT.anchorMin = new Vector2(1.0f - rightRT.anchorMin.x, rightAnchorY);
                rightRT.anchorMax = new Vector2(1.0f - rightRT.anchorMax.x, rightAnchorY);

                RectTransform rightWorldPosition = rightRT.Find("3DObjectPosition") as RectTransform;
                // The right 3D object marker is mirrored as well, and its local position is
                // flipped, so the two markers sit symmetrically inside their points.
                rightWorldPosition.anchorMin = new Vector2(1.0f - rightWorldPosition.anchorMin.x, rightWorldPosition.anchorMin.y);
                rightWorldPosition.anchorMax = new Vector2(1.0f - rightWorldPosition.anchorMax.x, rightWorldPosition.anchorMax.y);
                rightWorldPosition.sizeDelta = new Vector2(10, 10);
                rightWorldPosition.localPosition = -leftWorldPosition.localPosition;

                //---------- Left Relation -----------
                RelationPoint leftRelationPoint = leftRelationObj.GetComponent<RelationPoint>();
                // The last argument comes from the row: left points get the even value 2 × row and
                // right points the odd value 2 × row + 1, so row 1 gives 2 and 3 and no two points
                // share a value.
                leftRelationPoint.SetValues(this, relationParent.name, rp.objectPointA, worldTransform, relationLinePrefab, relationAIndex[relationCount] * 2);
                leftRelationPoint.SetLineShapeValues(lineThickness, lineConnectorInternalPadding, lineColor, connectedlineColor);
                leftRelationPoint.SetVisibilityComplexityValues(rotationPercentage, colorPercentage, silhouettePercentage, blurPercentage, rotationVariation);

                //---------- Right Relation ----------
                RelationPoint rightRelationPoint = rightRelationObj.GetComponent<RelationPoint>();
                rightRelationPoint.SetValues(this, relationParent.name, rp.objectPointB, worldTransform, relationLinePrefab, relationBIndex[relationCount] * 2 + 1);
                rightRelationPoint.SetLineShapeValues(lineThickness, lineConnectorInternalPadding, lineColor, connectedlineColor);
                rightRelationPoint.SetVisibilityComplexityValues(rotationPercentage, colorPercentage, silhouettePercentage, blurPercentage, rotationVariation);

                //Bind pair relation
                leftRelationPoint.sibling = rightRelationPoint;
                rightRelationPoint.sibling = leftRelationPoint;

                relationCount++;
            }
        }

        //****** CONTROL RELATION DONE *******
        public void AddRelationDone()
        {
            //Hide hint
            if (handHint != null)
                handHint.HideHand();

            relationsCompleted++;

            if (onConnected != null)
                onConnected();

            // onCompleted can fire only through this check, once the count reaches
            // relations.Length.
            ValidateActivityRelations();
        }

        public void ValidateActivityRelations()
        {
            // Exact equality: three pairs finish on the third call, and any further call does not
            // fire onCompleted again.
            if (relationsCompleted == relations.Length)
            {
                Debug.Log("FINISH ACTIVITY");
                //FOR EXTERNAL CONTROL (Click Area in Project)
                if (onCompleted != null)
                    onCompleted();
            }
        }


        // ****** LINE RELATION ERROR ********
        public void ConnectionError()
        {
            // AddRelationDone hides the hint, but a wrong link re-enables it before onError fires.
            if (handHint != null)
                handHint.EnableAgainHint();

            if (onError != null)
                onError();
        }


        //****** CONTROL DESTROY DYNAMIC *******
        public void CleanDynamic()
        {
            // Runs as a coroutine on this component, so the teardown finishes half a second later.
            StartCoroutine(CleanActiveRelations());
        }

        public IEnumerator CleanActiveRelations()
        {
            // The tagged set is taken once, so objects tagged after this call are not destroyed.
            // RelationPoints are found only on tagged objects that carry that component; the
            // holders built in StartDynamic do not.
            Tags searchTags = Tags.DynamicObject;
            var dynamicObjects = GameObject.FindGameObjectsWithTag(searchTags.ToString());

            foreach (var co in dynamicObjects)
            {
                RelationPoint rr = co.GetComponent<RelationPoint>();
                if (rr != null)
                    rr.DestroyWorldObject();
            }

            // World objects get half a second before the tagged UI objects themselves are
            // destroyed.
            yield return new WaitForSeconds(0.5f);

            foreach (var co in dynamicObjects)
            {
                Destroy(co);
            }
        }
    }

    /// <summary>
    /// Two world objects that belong together, plus an achievement card id.
    /// </summary>
    [Serializable]
    public class RelationPair
    {
        public DynamicRelationWorldObject objectPointA;
        public DynamicRelationWorldObject objectPointB;
        public string achievementCardID;

        /// <summary>
        /// Puts the same object on both sides, so the pair matches an object with itself.
        /// </summary>
        public RelationPair(DynamicRelationWorldObject objectPoint, string acID)
        {
            objectPointA = objectPoint;
            objectPointB = objectPoint;
            achievementCardID = acID;
        }
    }

    //Class to hold relevant info in how to spawn the 3d object and show it
    [Serializable]
    public class DynamicRelationWorldObject
    {
        public string gameobjectPath;
        public Vector3 rotation;
        public Vector3 scale;
        public Vector3 positionFix; //USED TO FIX POSITION, WHICK HAVE DIFFERENT PIVOTS MODELS + DISTANCE BETWEEN MODELS
        public string objectFamily;
        public string assetName;

        public DynamicRelationWorldObject(string gameobjectPath, Vector3 rotation, Vector3 scale,
                                                    Vector3 positionFix, string objectFamily, string assetName)
        {
            this.gameobjectPath = gameobjectPath;
            this.rotation = rotation;
            this.scale = scale;
            this.positionFix = positionFix;
            this.objectFamily = objectFamily;
            this.assetName = assetName;
        }
    }

    /// <summary>
    /// Four percentages that mirror the complexity arguments of StartDynamic.
    /// </summary>
    [Serializable]
    public class DynamicRelationComplexity
    {
        public int rotationPercentage;
        public int colorPercentage;
        public int silhouettePercentage;
        public int blurPercentage;

        public DynamicRelationComplexity(
            int rotationPercentage,
            int colorPercentage,
            int silhouettePercentage,
            int blurPercentage
        )
        {
            this.rotationPercentage = rotationPercentage;
            this.colorPercentage = colorPercentage;
            this.silhouettePercentage = silhouettePercentage;
            this.blurPercentage = blurPercentage;
        }
    }

    [Serializable]
    public class VerticalPadding
    {
        public float topPadding;
        public float bottomPadding;

        /// <summary>
        /// Takes bottom before top, the reverse of the field order, so callers must pass the bottom
        /// padding first.
        /// </summary>
        public VerticalPadding(float bottomPadding, float topPadding)
        {
            this.topPadding = topPadding;
            this.bottomPadding = bottomPadding;
        }
    }

    [Serializable]
    public class RelationPairSimple
    {
        public RelationPointSimple pointA;
        public RelationPointSimple pointB;
    }
}
