/*
 * Forwards Unity trigger enter, stay and exit events to assignable callbacks, passing the
 * GameObject of the other collider's attached Rigidbody rather than the collider itself. Every
 * event first goes through ValidateTrigger, which can filter by tag and, when repeats are off,
 * lets each object through only once until Reset clears the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionOnTrigger : MonoBehaviour
{
    public Action<GameObject> actionOnTriggerEnter;
    public Action<GameObject> actionOnTriggerStay;
    public Action<GameObject> actionOnTriggerExit;
    public bool canRepeatTriggerEnterGameobject;
    /// <summary>
    /// Instance IDs of accepted objects, filled only when canRepeatTriggerEnterGameobject is false;
    /// the list is shared by all three events, so an object accepted on Enter is rejected on its
    /// later Stay and Exit.
    /// </summary>
    List<int> enteredGameobjects = new List<int>();

    [Header("Tag Validation")]
    public bool validateByTag = false;
    [ConditionalHide("validateByTag", true)]
    public string tag;

    void OnTriggerEnter(Collider other) {
        // Colliders without an attached Rigidbody raise no callback at all.
        if(other.attachedRigidbody == null) return;
        GameObject attachedRigidbodyGO = other.attachedRigidbody.gameObject;

        bool isValid = ValidateTrigger(attachedRigidbodyGO);
        if (isValid && actionOnTriggerEnter != null) actionOnTriggerEnter(attachedRigidbodyGO);
    }

  
    void OnTriggerStay(Collider other) {
        if(other.attachedRigidbody == null) return; 
        GameObject attachedRigidbodyGO = other.attachedRigidbody.gameObject;
        
        bool isValid = ValidateTrigger(attachedRigidbodyGO);
        if (isValid && actionOnTriggerStay != null) actionOnTriggerStay(attachedRigidbodyGO);      
    }

    void OnTriggerExit(Collider other) {
        if(other.attachedRigidbody == null) return;
        GameObject attachedRigidbodyGO = other.attachedRigidbody.gameObject;

        bool isValid = ValidateTrigger(attachedRigidbodyGO);
        if (isValid && actionOnTriggerExit != null) actionOnTriggerExit(attachedRigidbodyGO);     
    }

    bool ValidateTrigger(GameObject attachedRigidbodyGO)
    {
        bool isValid = true;
            
        // The ID is recorded before the tag check, so an object with the wrong tag still uses up
        // its single pass.
        if(!canRepeatTriggerEnterGameobject && !enteredGameobjects.Contains(attachedRigidbodyGO.GetInstanceID())) {
            enteredGameobjects.Add(attachedRigidbodyGO.GetInstanceID());
        } else if(!canRepeatTriggerEnterGameobject) {
            isValid = false;
        }

        if(validateByTag && !attachedRigidbodyGO.CompareTag(tag)) {
            isValid = false;
        }

        return isValid;
    }

    /// <summary>
    /// Forgets every recorded object so each can pass once more.
    /// </summary>
    public void Reset() {
        enteredGameobjects.Clear();
    }
}
