using UnityEngine;

/// <summary>
/// Catalogue data for one accessory: its attachment slot, the local pose it gets on that slot,
/// objects worn with it and the body parts it hides.
/// </summary>
public class AvatarItem : Item
{
   public BodyParts bodyParentPart;
   public Vector3 localPosition;
   /// <summary>
   /// Euler angles in degrees, converted with Quaternion.Euler when worn.
   /// </summary>
   public Vector3 localRotation;
   public GameObject[] dependentObjects;  //Objects that must be worn along the item
   public BodyParts[] disableBodyParts;
}
