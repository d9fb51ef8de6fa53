/*
 * Keeps the avatar wearing exactly the accessories listed in accessoriesIds, in the editor as
 * well. Start wires an AvatarAccessories to the body parts and to this component's own item lists,
 * then strips everything. After that, Update calls PutItems every frame, which rebuilds the worn
 * set only when the list is empty or differs from the last applied copy.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(AvatarProfile))]
public class PutItemsToAvatar : MonoBehaviour
{
    public string[] accessoriesIds = new string[0];
    
    List<AvatarItem> items = new List<AvatarItem>();
    List<GameObject> gameObjects = new List<GameObject>();

    private AvatarAccessories avatarAccessories;
    private AvatarBodyParts avatarBodyParts;

    // Last accessory added ids, used to avoid calling RemoveAllItems every frame in editor time
    private string[] lastAccessoriesIds = new string[0];


    /// <summary>
    /// Disabling here means Start and Update run only after something sets enabled back to true.
    /// </summary>
    public void Awake()
    {
        this.enabled = false;
    }

    public void Start()
    {
        avatarBodyParts = GetComponent<AvatarBodyParts>();
        Debug.Log("PutItemsToAvatar Start()");
        
        if (GetComponent<AvatarAccessories>() == null)
        {
            this.avatarAccessories = this.gameObject.AddComponent<AvatarAccessories>();
            Debug.Log("Adding AvatarAccessories Component");
        }
        else
        {
            Debug.Log("AvatarAccessories Already Added");
            this.avatarAccessories = GetComponent<AvatarAccessories>();
        }

        avatarAccessories.avatarBodyParts = this.avatarBodyParts;
        avatarAccessories.SetLists(items, this.gameObjects);

        avatarAccessories.RemoveAllItems();


    }

    public void Update()
    {
        PutItems();
    }

    public void PutItems()
    {
        if (avatarAccessories != null)
        {
            // Ids that are empty or unknown to AccessoriesPaths are skipped. lastAccessoriesIds is
            // copied from the current list after an item is worn, and that copy is what stops the
            // rebuild on later frames.
            if (accessoriesIds.Length == 0 || AccessoriesListUpdated())
            {
                avatarAccessories.RemoveAllItems();
                if (accessoriesIds.Length != 0)
                {
                    foreach (string item in accessoriesIds)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (AccessoriesPaths.accessoriesPath.ContainsKey(item))
                            {
                                GameObject gObj = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath[item]);
                                avatarAccessories.WearItem(gObj);
                                lastAccessoriesIds = (string[])accessoriesIds.Clone();
                            }
                        }
                    }
                }
                else
                {
                    lastAccessoriesIds = new string[0];
                }
            }
        }
    }

    /// <summary>
    /// True when the lengths differ or any position holds a different id: last [a, b] against
    /// current [a, c] gives true.
    /// </summary>
    private bool AccessoriesListUpdated()
    {
        bool updated = false;
        if (lastAccessoriesIds.Length == accessoriesIds.Length)
        {
            for (int i = 0; i < accessoriesIds.Length; i++)
            {
                if (!accessoriesIds[i].Equals(lastAccessoriesIds[i]))
                {
                    updated = true;
                }
            }
        }
        else
        {
            updated = true;
        }

        return updated;
    }
}
