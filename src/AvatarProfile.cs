/*
 * Holds an avatar's colors and worn accessories, loads them for the current child on start, and
 * writes them back through DataManager. Start resolves AvatarBodyParts and an AvatarAccessories
 * component. If loadProfile is set, it then picks a storage key from the current student in school
 * mode or the current open child otherwise, and applies the stored accessories and body color.
 * When nothing is stored, the child's own avatar color is applied, saved, and the load repeated.
 * Changes made through the public setters are saved at once or, for hue changes, after a
 * one-second debounce; nothing is saved while API.disconnect is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Avatar Profile Manager
/// </summary>
[RequireComponent(typeof(AvatarBodyParts))]
public class AvatarProfile : MonoBehaviour
{
    /// <summary>
    /// Used by every accessory call here. Start creates and initializes one only when the
    /// GameObject has no AvatarAccessories; otherwise the value assigned in the inspector is kept.
    /// </summary>
    public AvatarAccessories avatarAccessories;

    [Header("Colors")]
    public Color bodyColor = AvatarConstants.BODY_COLOR;
    public Color skinColor = AvatarConstants.SKIN_COLOR;
    public Color extremitiesColor = AvatarConstants.EXTREMITIES_COLOR;

    [Header("Shapes")]
    public GameObject bodyShape = null;
    public GameObject armsShape = null;
    public GameObject legsShape = null;
    public GameObject eyesShape = null;
    public GameObject mouthShape = null;


    [Header("Config")]
    public bool loadProfile = true;


    private AvatarBodyParts avatarBodyParts = null;
    private bool initialized = false;
    /// <summary>
    /// Pending delayed save, kept so a newer hue change can cancel it and restart the one-second
    /// wait.
    /// </summary>
    private IEnumerator saveCoroutine = null;


    #region [Awake/START]

    private void Awake()
    {
    }

    /// <summary>
    /// Lets other scripts run Start before Unity does, so avatarBodyParts and avatarAccessories are
    /// set when they call in early; once initialized is true this does nothing.
    /// </summary>
    public void EnsureStart()
    {
        if (!initialized)
        {
            Start();
        }
    }

    private void Start()
    {
        avatarBodyParts = GetComponent<AvatarBodyParts>();

        if (GetComponent<AvatarAccessories>() == null)
        {
            avatarAccessories = gameObject.AddComponent<AvatarAccessories>();
            avatarAccessories.Init(avatarBodyParts);
        }

        if (loadProfile)
        {
            LoadProfile();
        }

        initialized = true;
    }

    #endregion

    #region [CHANGE AVATAR]

    /// <summary>
    /// Recolors from a hue and schedules a debounced save: calls at 0.0 s, 0.4 s and 0.8 s cancel
    /// each other's timers and produce one save at about 1.8 s.
    /// </summary>
    public void SetBodyColor(float hue)
    {
        bodyColor = avatarBodyParts.SetBodyColorByHue(hue);
        SaveCustomizationWithDelay();
    }

    /// <summary>
    /// The stored bodyColor is whatever AvatarBodyParts returns for the requested color. Nothing is
    /// recolored if Start hasn't set avatarBodyParts yet, and saving happens only when saveChange
    /// is true and an AvatarAccessories is present.
    /// </summary>
    public void SetBodyColor(Color color, bool saveChange = true)
    {
        if (avatarBodyParts != null)
        {
            bodyColor = avatarBodyParts.SetBodyColor(color);
        }

        if (avatarAccessories != null)
        {
            if (saveChange)
            {
                SaveCustomizations();
            }   
        }
    }

    public void SetBodyColorByHexa(string hexa)
    {
        Debug.Log("<avatarprofile> = SetBodyColorByHexa " + hexa);
        Color c;
        // The hex arrives without the leading '#', so "FF8800" is parsed as "#FF8800"; an
        // unparsable string leaves the color and the saved data untouched.
        if (ColorUtility.TryParseHtmlString("#" + hexa, out c))
        {
            SetBodyColor(c, true);
        }
    }

    public void PutItem(GameObject item)
    {
        avatarAccessories.WearItem(item);
        SaveCustomizations();
    }

    public void PutSuit(GameObject[] items)
    {
        avatarAccessories.WearSuit(items);
        SaveCustomizations();
    }

    /// <summary>
    /// Builds the JSON from this component and saves it under a child-specific key. That key is the
    /// current student's id in school mode or the current open child's id otherwise, with
    /// DataManager.OPEN_CHILD_SET used when the id prints as empty. Nothing is written while
    /// API.disconnect is true.
    /// </summary>
    public void SaveCustomizations()
    {
        Debug.Log("<data><avatarprofile> - SaveCustomizations() " + DataManager.instance.FromSchool());

        string fileDataChild = "";
        AvatarProfileJSON avatarProfileJSON = new AvatarProfileJSON(this);

        if (!API.disconnect)
        {
            if (DataManager.instance.FromSchool())
            {
                if (string.IsNullOrEmpty(ChildrenManager.instance.currentStudent.childId.ToString()))
                {
                    fileDataChild = DataManager.OPEN_CHILD_SET;
                }
                else
                {
                    fileDataChild = ChildrenManager.instance.currentStudent.childId.ToString();
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ChildrenManager.instance.currentOpenChild.childId.ToString()))
                {
                    fileDataChild = DataManager.OPEN_CHILD_SET;
                }
                else
                {
                    fileDataChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
                }
            }
            DataManager.instance.SaveAvatarProfileData(fileDataChild, avatarProfileJSON);
        }
    }

    private void SaveCustomizationWithDelay()
    {
        float delay = 1f;
        if (saveCoroutine != null)
        {
            StopCoroutine(saveCoroutine);
        }

        saveCoroutine = SaveCustomizationsCoroutine(delay);
        StartCoroutine(saveCoroutine);
    }

    IEnumerator SaveCustomizationsCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        SaveCustomizations();
    }

    /// <summary>
    /// Chooses the load key like SaveCustomizations but falls back to
    /// DataManager.OPEN_CHILD_SET_APP. In free mode it first selects the first open child user and
    /// uses that child's id.
    /// </summary>
    private void LoadProfile()
    {
        string fileDataChild = "";

        if (DataManager.instance.FromSchool())
        {
            if (string.IsNullOrEmpty(ChildrenManager.instance.currentStudent.childId.ToString()))
            {
                fileDataChild = DataManager.OPEN_CHILD_SET_APP;
            }
            else
            {
                fileDataChild = ChildrenManager.instance.currentStudent.childId.ToString();
            } 
        }
        else
        {
            if (DataManager.instance.InFreeMode())
            {
                ChildrenManager.instance.SetFirstOpenChildUser();
                fileDataChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
            }
            else
            {
                if (string.IsNullOrEmpty(ChildrenManager.instance.currentOpenChild.childId.ToString()))
                {
                    fileDataChild = DataManager.OPEN_CHILD_SET_APP;
                }
                else
                {
                    fileDataChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
                }
            }
        }


        AvatarProfileJSON avatarProfileJSON = null;
        Debug.LogWarning("<avatarprofile> = LoadProfile " + fileDataChild);
        // An empty key skips the load, which sends control to the create-default branch below.
        if (!string.IsNullOrEmpty(fileDataChild))
        {
            avatarProfileJSON = DataManager.instance.LoadAvatarProfileData(fileDataChild);    
        }

        if (avatarProfileJSON == null)
        {
            Debug.LogWarning("<avatarprofile><data><file> - NULL avatarProfileJSON (You need create one, CREATING...)");

            // Seeds the new profile with the child's avatar color (school mode reads the current
            // student), saves it, then calls LoadProfile again; that pass takes the else branch
            // once DataManager returns data for the key.
            if (DataManager.schoolMode)
            {
                SetBodyColorByHexa(ChildrenManager.instance.currentStudent.colorAvatar);
            }
            else
            {
                SetBodyColorByHexa(ChildrenManager.instance.currentOpenChild.colorAvatar);
            }

            SaveCustomizations();

            LoadProfile();
        }
        else
        {
            Debug.Log("<avatarprofile> - Have avatarProfileJSON");
            string[] accessoriesIds = avatarProfileJSON.accesoriesIds;

            // Accessory ids map to Resources paths through AccessoriesPaths. Every PutItem call
            // also saves, so N stored items mean N saves before the color save below.
            foreach (string id in accessoriesIds)
            {
                GameObject item = Resources.Load(AccessoriesPaths.accessoriesPath[id]) as GameObject;
                PutItem(item);
            }

            Color color = AvatarConstants.BODY_COLOR;
            // The stored bodyColor is parsed as given, with no '#' added; SetBodyColor then
            // applies it and saves once more.
            ColorUtility.TryParseHtmlString(avatarProfileJSON.bodyColor, out color);
            SetBodyColor(color, true);
        }
    }

    /// <summary>
    /// Randomizes the three color hues and the accessories directly on the parts; neither the color
    /// fields here nor the stored profile are updated.
    /// </summary>
    public void RandomAvatar()
    {
        avatarBodyParts.SetBodyColorByHue(Random.Range(0f, 1f));
        avatarBodyParts.SetSkinColorByHue(Random.Range(0f, 1f));
        avatarBodyParts.SetExtremitiesColorByHue(Random.Range(0f, 1f));
        avatarAccessories.WearRandomAccessories();
    }

    /// <summary>
    /// Delegates to the parts' own LoadColors and WearSavedItems rather than to the DataManager
    /// profile that LoadProfile reads.
    /// </summary>
    public void LoadAvatar()
    {
        avatarBodyParts.LoadColors();
        avatarAccessories.WearSavedItems();
    }

    /// <summary>
    /// Dresses the avatar in a fixed accessory set per intelligence: ids are resolved to Resources
    /// prefabs and passed to WearSuit together. Unlike PutSuit, no save follows, and an enum value
    /// with no case yields an empty array.
    /// </summary>
    public void SetIntelligenceSuit(IntelligencesSuits intelligence)
    {
        // Same early-initialization guard as EnsureStart, since avatarAccessories must exist
        // before WearSuit is called.
        if (!initialized)
        {
            Start();
        }
        List<string> necessaryItems = new List<string>();
        List<GameObject> necessaryGameObjects = new List<GameObject>();

        switch (intelligence)
        {
            //INTERPERSONAL
            case IntelligencesSuits.INTERPERSONAL:
                necessaryItems.Add("cc_accessory_arm_right_cane");
                necessaryItems.Add("cc_accessory_body_hair_old");
                break;

            //KINESTHETIC
            case IntelligencesSuits.KINESTHETIC:
                necessaryItems.Add("cc_accessory_arm_left_suit_kinesthetic");
                necessaryItems.Add("cc_accessory_arm_right_suit_kinesthetic");
                necessaryItems.Add("cc_accessory_body_suit_kinesthetic");
                necessaryItems.Add("cc_accessory_container_football");
                necessaryItems.Add("cc_accessory_leg_left_suit_kinesthetic");
                necessaryItems.Add("cc_accessory_leg_right_suit_kinesthetic");
                break;

            //LINGUISTIC
            case IntelligencesSuits.LINGUISTIC:
                necessaryItems.Add("cc_accessory_body_book");
                necessaryItems.Add("cc_accessory_body_eyeglass_linguistic");
                break;

            //LOGICAL
            case IntelligencesSuits.LOGICAL:
                necessaryItems.Add("cc_accessory_arm_left_suit_logical");
                necessaryItems.Add("cc_accessory_arm_right_suit_logical");
                necessaryItems.Add("cc_accessory_body_calculator");
                necessaryItems.Add("cc_accessory_body_eyeglass_logical");
                necessaryItems.Add("cc_accessory_body_suit_logical");
                necessaryItems.Add("cc_accessory_leg_left_suit_logical");
                necessaryItems.Add("cc_accessory_leg_right_suit_logical");
                break;

            //MUSICAL
            case IntelligencesSuits.MUSICAL:
                necessaryItems.Add("cc_accessory_body_guitar");
                necessaryItems.Add("cc_accessory_body_hat");
                break;

            //NATURALISTIC
            case IntelligencesSuits.NATURALISTIC:
                necessaryItems.Add("cc_accessory_arm_left_suit_naturalistic");
                necessaryItems.Add("cc_accessory_arm_right_suit_naturalistic");
                necessaryItems.Add("cc_accessory_body_suit_naturalistic");
                necessaryItems.Add("cc_accessory_leg_left_suit_naturalistic");
                necessaryItems.Add("cc_accessory_leg_right_suit_naturalistic");
                necessaryItems.Add("cc_accessory_body_magnifying_glass");
                break;

            //VISUAL
            case IntelligencesSuits.VISUAL:
                necessaryItems.Add("cc_accessory_body_beret");
                necessaryItems.Add("cc_accessory_body_paint_brush");
                necessaryItems.Add("cc_accessory_body_paint_holder");
                break;
        }

        foreach (string item in necessaryItems)
        {
            GameObject go = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath[item]);
            necessaryGameObjects.Add(go);
        }

        avatarAccessories.WearSuit(necessaryGameObjects.ToArray());
    }

    #endregion
}
