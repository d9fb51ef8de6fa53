/*
 * Tracks the accessories worn on an avatar in two lists: the live AvatarItem components and their
 * instantiated GameObjects. Each instance is parented under the anchor that AvatarBodyParts
 * returns for the item's parent part, and the body parts the item lists are hidden. Only one item
 * is kept per parent part, because putting an item on first removes any worn item with the same
 * part and shows that item's hidden parts again. Init or SetLists must supply the lists before
 * anything is worn. Saved outfits are Resources paths stored in PlayerPrefs slots 0 to 9.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class AvatarAccessories : MonoBehaviour
{

   /// <summary>
   /// Filled in step with gameObjects by PutItem and emptied in step by RemoveItem and
   /// RemoveAllItems.
   /// </summary>
   private List<AvatarItem> items;
   private List<GameObject> gameObjects;

   //It's not listed because it works together with the main avatar system.
   //It's not dependant on it, though.
   [HideInInspector]
   public AvatarBodyParts avatarBodyParts;

   /// <summary>
   /// Fills only fields that are still null, so calling it again keeps the current lists and
   /// body-part reference.
   /// </summary>
   public void Init(AvatarBodyParts avatarBodyParts)
   {
      if (this.avatarBodyParts == null)
      {
         this.avatarBodyParts = avatarBodyParts;
      }

      if (items == null)
      {
         items = new List<AvatarItem>();
      }

      if (gameObjects == null)
      {
         gameObjects = new List<GameObject>();
      }
   }

   /// <summary>
   /// Falls back to a sibling AvatarBodyParts when Init was not called first.
   /// </summary>
   void Start()
   {
      if (avatarBodyParts == null)
      {
         avatarBodyParts = GetComponent<AvatarBodyParts>();
      }
   }

   /// <summary>
   /// Replaces both lists with the caller's, which this component then modifies directly.
   /// </summary>
   public void SetLists(List<AvatarItem> items, List<GameObject> gameObjects)
   {
      this.items = items;
      this.gameObjects = gameObjects;
   }

   public void WearItem(GameObject item)
   {
      if (item == null) return;
      AvatarItem aItem = item.GetComponent<AvatarItem>();
      // The item goes on before its dependencies, so a dependency with the same parent part
      // replaces the item itself.
      PutItem(item);
      foreach (GameObject dependency in aItem.dependentObjects)
      {
         PutItem(dependency);
      }

   }

   /*
      It allows to wear predefined suits
   */
   public void WearSuit(GameObject[] suitItems)
   {
      // Clearing first means that, inside the suit, a later entry with the same parent part
      // replaces an earlier one.
      RemoveAllItems();

      foreach (GameObject item in suitItems)
      {
         PutItem(item);
      }

   }
   
   private void PutItem(GameObject item)
   {
      if (item != null)
      {
         AvatarItem aItem = item.GetComponent<AvatarItem>();
         // The previous item is removed before disabling, so the parts it hid are shown again and
         // then hidden again if the new item also lists them.
         RemoveItem(aItem);
         if(avatarBodyParts == null)
         {
            Debug.Log("disable body parts null");
         }
         if(aItem == null)
         {
            Debug.Log("avatar item null");
         }
         avatarBodyParts.DisableBodyParts(aItem.disableBodyParts);
         Transform bodyTransform =
         avatarBodyParts.GetBodyPartParentTransform(aItem.bodyParentPart);

         GameObject instance = Instantiate(item, bodyTransform);

         Transform itemTransform = instance.transform;
         itemTransform.localPosition = aItem.localPosition;
         itemTransform.localRotation = Quaternion.Euler(aItem.localRotation);

         gameObjects.Add(instance);
         // Stores the instance's component, not the prefab's, so a later Find and Destroy act on
         // the live object.
         items.Add(instance.GetComponent<AvatarItem>());
      }

   }

   public void RemoveItem(AvatarItem item)
   {
      if (items != null && items.Count > 0)
      {
         // Matches by parent part rather than identity; Find returns the first match or null, so
         // only one item is removed.
         AvatarItem itemToRemove = items.Find((AvatarItem itemToFind) =>
         {
            return itemToFind.bodyParentPart == item.bodyParentPart;
         });

         if (itemToRemove)
         {
            avatarBodyParts.EnableBodyParts(itemToRemove.disableBodyParts);

            items.Remove(itemToRemove);
            GameObject itemGO = itemToRemove.gameObject;
            gameObjects.Remove(itemGO);
            DestroyImmediate(itemGO);
         }
      }

   }

   /// <summary>
   /// Shows every part hidden by worn items, destroys the instances, and empties both lists in
   /// place, so lists shared through SetLists stay the same objects.
   /// </summary>
   public void RemoveAllItems()
   {
      if (items != null)
      {
         foreach (AvatarItem item in items)
         {
            avatarBodyParts.EnableBodyParts(item.disableBodyParts);
         }

         items.RemoveRange(0, items.Count);
      }
      else
      {
         Debug.Log("items null");
      }
      if (gameObjects != null)
      {
         foreach (GameObject itemGO in gameObjects)
         {
            DestroyImmediate(itemGO, false);
         }
         gameObjects.RemoveRange(0, gameObjects.Count);
      }
      else
      {
         Debug.Log("gameobjects null");
      }
   }

   /// <summary>
   /// Returns true when any worn item uses the same parent part as the one given, not only the same
   /// item.
   /// </summary>
   public bool HasItem(AvatarItem avatarItem)
   {
      bool found = false;

      foreach (AvatarItem itemWearing in items)
      {
         if (itemWearing.bodyParentPart == avatarItem.bodyParentPart)
         {
            found = true;
         }
      }

      return found;
   }

   #region save-player-parameters
   
   public string[] getAccessoriesIds()
   {
      Debug.LogWarning("<avatarprofile> = GetAccessoriesIds()");
      List<string> accessoriesIdsList = new List<string>();
      
      foreach (AvatarItem itemWearing in items)
      {
         accessoriesIdsList.Add(itemWearing.id);
      }
      return accessoriesIdsList.ToArray();
   }

   /// <summary>
   /// Slot 0 decides whether a save exists; all ten slots are then loaded, and WearItem skips any
   /// slot that loads no prefab.
   /// </summary>
   public void WearSavedItems()
   {
      RemoveAllItems();
      string accessory = PlayerPrefs.GetString(DataManager.AVATAR_ACC_ + "0");
      if (accessory != "")
      {
         for (int i = 0; i < 10; i++)
         {
            GameObject item = Resources.Load<GameObject>(PlayerPrefs.GetString(DataManager.AVATAR_ACC_ + i));
            WearItem(item);
         }
      }
   }

   /* Default random accessories wear method */
   public void WearRandomAccessories()
   {
      // Ten draws with replacement; a draw on an already used parent part replaces the earlier
      // item, so fewer than ten may stay worn. Slot i stores draw i, so WearSavedItems replays the
      // same sequence.
      RemoveAllItems();

      int amountAccessoires = AccessoriesPaths.accessoriesPath.Keys.Count;
      for (int i = 0; i < 10; i++) 
      {
         string randomaccesPath = AccessoriesPaths.accessoriesPath.ElementAt (UnityEngine.Random.Range(0,amountAccessoires)).Value;
         GameObject item = Resources.Load<GameObject>(randomaccesPath);
         WearItem(item);
         PlayerPrefs.SetString(DataManager.AVATAR_ACC_ + i, randomaccesPath);
      }
   }
   #endregion save-player-parameters
   /// <summary>
   /// Destroys the worn instances and shows hidden parts again when this component goes away.
   /// </summary>
   private void OnDestroy()
   {
      RemoveAllItems();
   }
}
