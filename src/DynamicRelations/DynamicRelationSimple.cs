/*
 * Tracks progress through a relation-matching activity. Each reported connection hides the hand
 * hint, raises onConnected and bumps a counter, and onCompleted fires once the counter equals the
 * number of relation pairs; a failed connection re-enables the hint and raises onError.
 */
using System;
using UnityEngine;

namespace DynamicRelations
{
    public class DynamicRelationSimple : Dynamic
    {
        [Header("Development")]
        public bool debug;

        [Header("Relations")]
        public RelationPairSimple[] relations;
        [HideInInspector]
        public RelationPointSimple focusedRelationPoint;
        [HideInInspector]
        public Action onConnected;
        public Action onCompleted;
        public Action onError;
        /// <summary>
        /// Counts calls to AddRelationDone, not distinct pairs.
        /// </summary>
        private int relationsCompleted = 0;

        public GameObject relationLinePrefab;
        public Color lineColor;
        public Color connectedlineColor;
        private RectTransform rectTransform;

        [HideInInspector]
        public UIHandMove handHint;

        [Header("Relations Line Shape")]
        public int lineThickness = 12;
        public int lineConnectorInternalPadding = 8;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void AddRelationDone()
        {
            if (handHint != null)
            {
                handHint.HideHand();
            }

            relationsCompleted++;
            if (onConnected != null)
            {
                onConnected();
            }

            // Runs after onConnected, so connection handlers run before the completion handler.
            ValidateActivityRelations();
        }

        public void ValidateActivityRelations()
        {
            // Exact equality, so with three pairs completion fires on the third call only, and
            // further calls never fire it again; an empty relations array completes on any direct
            // call.
            if (relationsCompleted == relations.Length)
            {
                Debug.Log("FINISH ACTIVITY");
                if (onCompleted != null)
                {
                    onCompleted();
                }
            }
        }

        public void ConnectionError()
        {
            if (handHint != null)
            {
                handHint.EnableAgainHint();
            }

            if (onError != null)
            {
                onError();
            }
        }
    }
}
