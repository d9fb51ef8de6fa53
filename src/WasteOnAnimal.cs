/*
 * Holds one piece of waste placed on an animal: the animal and body part, the waste item, and its
 * local position, scale and rotation there.
 */
using UnityEngine;


public class WasteOnAnimal
{
   

    // Animal Id
    public WelveLorCharacter.CharacterId animalId;
    // Body Part Name
    public string bodyPartName;
    // Waste Id
    public WasteId wasteId;
    // Waste localPosition
    public Vector3 localPosition;
    // Waste localScale
    public Vector3 localScale;
    public Vector3 localRotation;

    /// <summary>
    /// Takes wasteId before bodyPartName, unlike the field order, and copies each argument into the
    /// field of the same name.
    /// </summary>
    public WasteOnAnimal(WelveLorCharacter.CharacterId animalId, WasteId wasteId, string bodyPartName, Vector3 localPosition, Vector3 localScale, Vector3 localRotation)
    {
        this.animalId  = animalId;
        this.wasteId = wasteId;
        this.bodyPartName = bodyPartName;
        this.localPosition = localPosition;
        this.localScale = localScale;
        this.localRotation = localRotation;
    }

}
