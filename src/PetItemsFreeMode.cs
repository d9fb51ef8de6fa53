/*
 * Loads the free-mode item catalogs from an encrypted JSON file in the app's persistent data
 * folder. The file is decrypted through DataManager, parsed as an array and copied into
 * itemCatalogs. If the file is missing, the existing list is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class PetItemsFreeMode : MonoBehaviour
{
    public List<OpenItemCatalog> itemCatalogs;

    public void LoadInfoBaseItemsData()
    {
        string filePath = Application.persistentDataPath;
        string fileName = "open_inventory_data.json";
        string dataPath = System.IO.Path.Combine(filePath, fileName);
        Debug.LogWarning("<data><items><freemode> = - LoadInfoBaseInventoryData() " + dataPath);
        if (System.IO.File.Exists(dataPath))
        {
            // The file text is decrypted first, then parsed as a JSON array of catalogs.
            OpenItemCatalog[] itensItemCatalogs = JsonHelper.FromJson<OpenItemCatalog>(DataManager.instance.LoadEncrypted(dataPath));
            // A fresh list replaces any catalogs loaded earlier, so calling this again does not
            // add duplicates.
            this.itemCatalogs = new List<OpenItemCatalog>();
            for (int i = 0; i < itensItemCatalogs.Length; i++)
            {
                this.itemCatalogs.Add(itensItemCatalogs[i]);
            }
            Debug.LogWarning("<data><items><freemode> = - LoadInfoBaseInventoryData() " + this.itemCatalogs.Count);
        }
        else
        {
            Debug.Log("<data><items> - NOT EXIST OPEN INVENTORY DATA");
        }
    }
}
