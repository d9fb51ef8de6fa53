/*
 * Holds anchor transforms for the avatar's body parts, assigned in the Inspector. It maps
 * BodyParts values onto them, both to parent accessories and to show or hide the parts an
 * accessory covers. It also recolors the avatar: the body mesh together with the eyelids, and
 * separate skin and extremities materials collected at Start. The hue setters keep the saturation
 * and value read from the body mesh's starting color, change only the hue, and save that hue in
 * PlayerPrefs; LoadColors reapplies the three saved hues. Start must run before LoadColors or any
 * hue setter, so that the defaults and material lists are filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarBodyParts : MonoBehaviour
{

   /// <summary>
   /// An anchor left unassigned makes GetBodyPartParentTransform return null, and then an accessory
   /// is instantiated at the scene root rather than on the avatar.
   /// </summary>
   [Header("Parent Body Parts")]
   public Transform head;
   public Transform eyes;
   public Transform ears;
   public Transform mouth;
   public Transform nose;
   public Transform body;
   public Transform waist;
   public Transform crotch;
   public Transform hair;
   public Transform arms;
   public Transform leftHandFinger;
   public Transform rightHandFinger;
   public Transform leftHand;
   public Transform rightHand;
   public Transform leftKnee;
   public Transform rightKnee;
   public Transform leftAnkle;
   public Transform rightAnkle;
   public Transform leftFoot;
   public Transform rightFoot;
   public Transform leftShoulder;
   public Transform rightShoulder;
   public Transform legs;
   public Transform leg_left;
   public Transform leg_right;
   public Transform external;
   
   /// <summary>
   /// Recolored together with the body mesh through each material's "_Color" property.
   /// </summary>
   public MeshRenderer[] eyelids;
   /// <summary>
   /// Its "_BaseColor" at Start supplies the saturation and value that every hue-based setter
   /// reuses. Reading .material gives this renderer its own material instance.
   /// </summary>
   public SkinnedMeshRenderer companionBodyMesh;

   /// <summary>
   /// Collected once at Start from the child MeshRenderers found then; GetComponentsInChildren
   /// skips inactive children by default, so renderers added or activated later are not included.
   /// </summary>
   private List<Material> skinMaterials = new List<Material>();
   private List<Material> extremitiesMaterials = new List<Material>();

   /// <summary>
   /// Stays at zero until Start runs, and HSVToRGB with zero value yields black, so hue setters
   /// called earlier paint everything black.
   /// </summary>
   private float defaultBodyHue, defaultBodySaturation, defaultBodyLuminance;

   private void Start()
   {
      // Both steps only read the scene, so their order does not matter; together they must finish
      // before any color is applied.
      InitDefaultBodyColor();
      GetSkinAndExtremitiesMaterials();
   }

   /// <summary>
   /// A body hue of exactly 0 counts as no save, since GetFloat returns 0 for a missing key; in
   /// that case the skin and extremities hues are not restored either. Each setter called here
   /// writes its hue back to PlayerPrefs unchanged.
   /// </summary>
   public void LoadColors()
   {
      float savedBodyHue = PlayerPrefs.GetFloat(DataManager.AVATAR_COLOR_BODY);
      if (savedBodyHue > 0)
      {
         SetBodyColorByHue(PlayerPrefs.GetFloat(DataManager.AVATAR_COLOR_BODY));
         SetSkinColorByHue(PlayerPrefs.GetFloat(DataManager.AVATAR_COLOR_SKIN));
         SetExtremitiesColorByHue(PlayerPrefs.GetFloat(DataManager.AVATAR_COLOR_EXT));
      }
   }

   private void InitDefaultBodyColor()
   {
      // RGBToHSV splits the color into hue, saturation and value; the third output, named
      // luminance here, is the HSV value.
      Color.RGBToHSV(companionBodyMesh.material.GetColor("_BaseColor"), out defaultBodyHue, out defaultBodySaturation, out defaultBodyLuminance);
   }

   private void GetSkinAndExtremitiesMaterials()
   {
      MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();

      foreach (MeshRenderer mesh in meshes)
      {
         // Reading mesh.materials gives the renderer instance copies, which is why the names carry
         // the " (Instance)" suffix and why the stored materials are the ones the renderer now
         // draws with.
         foreach (Material mat in mesh.materials)
         {
            // Matches exact material names; a material matching neither name is left out of both
            // lists.
            if (mat.name == "cc_body_arms (Instance)")
            {
               skinMaterials.Add(mat);
            }
            else if (mat.name == "cc_body_hands (Instance)")
            {
               extremitiesMaterials.Add(mat);
            }
         }
      }
   }

   #region color

   /// <summary>
   /// The body mesh uses "_BaseColor" but the eyelids use "_Color", because their shaders name the
   /// property differently. Nothing is saved, and the input color is returned unchanged.
   /// </summary>
   public Color SetBodyColor(Color color)
   {
      companionBodyMesh.material.SetColor("_BaseColor", color);

      for (int i = 0; i < eyelids.Length; i++)
      {
         for (int j = 0; j < eyelids[i].materials.Length; j++)
         {
            eyelids[i].materials[j].SetColor("_Color", color);
         }
      }
      return color;
   }

   /// <summary>
   /// Example: a starting color with saturation 0.6 and value 0.9, given hue 0.5 (180 degrees),
   /// becomes RGB (0.36, 0.9, 0.9), since the minimum channel is 0.9 × (1 − 0.6).
   /// </summary>
   public Color SetBodyColorByHue(float hue)
   {
      Color correctedColor = Color.HSVToRGB(hue, defaultBodySaturation, defaultBodyLuminance);
      SetBodyColor(correctedColor);
      PlayerPrefs.SetFloat(DataManager.AVATAR_COLOR_BODY, hue);
      return correctedColor;
   }

   public Color SetSkinColor(Color color)
   {
      foreach (Material mat in skinMaterials)
      {
         mat.SetColor("_Color", color);
      }
      return color;
   }

   /// <summary>
   /// Uses the body's default saturation and value rather than the skin's own, so the skin matches
   /// the body's brightness; it differs from SetSkinColor by also saving the hue.
   /// </summary>
   public Color SetSkinColorByHue(float hue)
   {
      Color correctedColor = Color.HSVToRGB(hue, defaultBodySaturation, defaultBodyLuminance);

      foreach (Material mat in skinMaterials)
      {
         mat.SetColor("_Color", correctedColor);
      }
      PlayerPrefs.SetFloat(DataManager.AVATAR_COLOR_SKIN, hue);
      return correctedColor;
   }

   public Color SetExtremitiesColor(Color color)
   {
      foreach (Material mat in extremitiesMaterials)
      {
         mat.SetColor("_Color", color);
      }
      return color;
   }

   /// <summary>
   /// Same hue conversion as the body and skin setters, applied to the extremities materials and
   /// saved under its own key.
   /// </summary>
   public Color SetExtremitiesColorByHue(float hue)
   {
      Color correctedColor = Color.HSVToRGB(hue, defaultBodySaturation, defaultBodyLuminance);

      foreach (Material mat in extremitiesMaterials)
      {
         mat.SetColor("_Color", correctedColor);
      }
      PlayerPrefs.SetFloat(DataManager.AVATAR_COLOR_EXT, hue);
      return correctedColor;
   }

   #endregion color

   /// <summary>
   /// Returns null for a value not handled in the switch or for an anchor left unassigned; PutItem
   /// uses the result as the instance's parent.
   /// </summary>
   public Transform GetBodyPartParentTransform(BodyParts bodyPart)
   {
      Transform transform = null;

      switch (bodyPart)
      {
         case BodyParts.HEAD:
            transform = this.head;
            break;
         case BodyParts.EYES:
            transform = this.eyes;
            break;
         case BodyParts.EARS:
            transform = this.ears;
            break;
         case BodyParts.MOUTH:
            transform = this.mouth;
            break;
         case BodyParts.NOSE:
            transform = this.nose;
            break;
         case BodyParts.BODY:
            transform = this.body;
            break;
         case BodyParts.WAIST:
            transform = this.waist;
            break;
         case BodyParts.CROTCH:
            transform = this.crotch;
            break;
         case BodyParts.HAIR:
            transform = this.hair;
            break;
         case BodyParts.LEFT_HAND:
            transform = this.leftHand;
            break;
         case BodyParts.RIGHT_HAND:
            transform = this.rightHand;
            break;
         case BodyParts.LEFT_KNEE:
            transform = this.leftKnee;
            break;
         case BodyParts.RIGHT_KNEE:
            transform = this.rightKnee;
            break;
         case BodyParts.LEFT_ANKLE:
            transform = this.leftAnkle;
            break;
         case BodyParts.RIGHT_ANKLE:
            transform = this.rightAnkle;
            break;
         case BodyParts.LEFT_FOOT:
            transform = this.leftFoot;
            break;
         case BodyParts.RIGHT_FOOT:
            transform = this.rightFoot;
            break;
         case BodyParts.LEFT_SHOULDER:
            transform = this.leftShoulder;
            break;
         case BodyParts.RIGHT_SHOULDER:
            transform = this.rightShoulder;
            break;
         case BodyParts.LEGS:
            transform = this.legs;
            break;
         case BodyParts.LEG_LEFT:
            transform = this.leg_left;
            break;
         case BodyParts.LEG_RIGHT:
            transform = this.leg_right;
            break;
         case BodyParts.EXTERNAL:
            transform = this.external;
            break;
      }

      return transform;
   }

   public void EnableBodyParts(BodyParts[] bodyPartsToEnable)
   {
      // Each listed part's anchor GameObject is activated; listed values not handled in the switch
      // are ignored, repeats do no harm, an empty array changes nothing, and a null array throws.
      foreach (BodyParts bodyPart in bodyPartsToEnable)
      {
         switch (bodyPart)
         {
            case BodyParts.HEAD:
               this.head.gameObject.SetActive(true);
               break;
            case BodyParts.EYES:
               this.eyes.gameObject.SetActive(true);
               break;
            case BodyParts.EARS:
               this.ears.gameObject.SetActive(true);
               break;
            case BodyParts.MOUTH:
               this.mouth.gameObject.SetActive(true);
               break;
            case BodyParts.NOSE:
               this.nose.gameObject.SetActive(true);
               break;
            case BodyParts.BODY:
               this.body.gameObject.SetActive(true);
               break;
            case BodyParts.WAIST:
               this.waist.gameObject.SetActive(true);
               break;
            case BodyParts.CROTCH:
               this.crotch.gameObject.SetActive(true);
               break;
            case BodyParts.HAIR:
               this.hair.gameObject.SetActive(true);
               break;
            case BodyParts.LEFT_HAND:
               this.leftHand.gameObject.SetActive(true);
               break;
            case BodyParts.RIGHT_HAND:
               this.rightHand.gameObject.SetActive(true);
               break;
            case BodyParts.LEFT_KNEE:
               this.leftKnee.gameObject.SetActive(true);
               break;
            case BodyParts.RIGHT_KNEE:
               this.rightKnee.gameObject.SetActive(true);
               break;
            case BodyParts.LEFT_ANKLE:
               this.leftAnkle.gameObject.SetActive(true);
               break;
            case BodyParts.RIGHT_ANKLE:
               this.rightAnkle.gameObject.SetActive(true);
               break;
            case BodyParts.LEFT_FOOT:
               this.leftFoot.gameObject.SetActive(true);
               break;
            case BodyParts.RIGHT_FOOT:
               this.rightFoot.gameObject.SetActive(true);
               break;
            case BodyParts.LEFT_SHOULDER:
               this.leftShoulder.gameObject.SetActive(true);
               break;
            case BodyParts.RIGHT_SHOULDER:
               this.rightShoulder.gameObject.SetActive(true);
               break;
            case BodyParts.LEGS:
               this.legs.gameObject.SetActive(true);
               break;
            case BodyParts.LEG_LEFT:
               this.leg_left.gameObject.SetActive(true);
               break;
            case BodyParts.LEG_RIGHT:
               this.leg_right.gameObject.SetActive(true);
               break;
            case BodyParts.EXTERNAL:
               this.external.gameObject.SetActive(true);
               break;
         }
      }
   }

   /*
    * Pass over the bodyparts that shouldn't be seen with the passed item wore
    */
   public void DisableBodyParts(BodyParts[] bodyPartsToDisable)
   {
      // Deactivating an anchor also hides everything parented under it, including accessories, so
      // an item that lists its own parent part also hides itself.
      foreach (BodyParts bodyPart in bodyPartsToDisable)
      {
         switch (bodyPart)
         {
            case BodyParts.HEAD:
               this.head.gameObject.SetActive(false);
               break;
            case BodyParts.EYES:
               this.eyes.gameObject.SetActive(false);
               break;
            case BodyParts.EARS:
               this.ears.gameObject.SetActive(false);
               break;
            case BodyParts.MOUTH:
               this.mouth.gameObject.SetActive(false);
               break;
            case BodyParts.NOSE:
               this.nose.gameObject.SetActive(false);
               break;
            case BodyParts.BODY:
               this.body.gameObject.SetActive(false);
               break;
            case BodyParts.WAIST:
               this.waist.gameObject.SetActive(false);
               break;
            case BodyParts.CROTCH:
               this.crotch.gameObject.SetActive(false);
               break;
            case BodyParts.HAIR:
               this.hair.gameObject.SetActive(false);
               break;
            case BodyParts.LEFT_HAND:
               this.leftHand.gameObject.SetActive(false);
               break;
            case BodyParts.RIGHT_HAND:
               this.rightHand.gameObject.SetActive(false);
               break;
            case BodyParts.LEFT_KNEE:
               this.leftKnee.gameObject.SetActive(false);
               break;
            case BodyParts.RIGHT_KNEE:
               this.rightKnee.gameObject.SetActive(false);
               break;
            case BodyParts.LEFT_ANKLE:
               this.leftAnkle.gameObject.SetActive(false);
               break;
            case BodyParts.RIGHT_ANKLE:
               this.rightAnkle.gameObject.SetActive(false);
               break;
            case BodyParts.LEFT_FOOT:
               this.leftFoot.gameObject.SetActive(false);
               break;
            case BodyParts.RIGHT_FOOT:
               this.rightFoot.gameObject.SetActive(false);
               break;
            case BodyParts.LEFT_SHOULDER:
               this.leftShoulder.gameObject.SetActive(false);
               break;
            case BodyParts.RIGHT_SHOULDER:
               this.rightShoulder.gameObject.SetActive(false);
               break;
            case BodyParts.LEGS:
               this.legs.gameObject.SetActive(false);
               break;
            case BodyParts.LEG_LEFT:
               this.leg_left.gameObject.SetActive(false);
               break;
            case BodyParts.LEG_RIGHT:
               this.leg_right.gameObject.SetActive(false);
               break;
            case BodyParts.EXTERNAL:
               this.external.gameObject.SetActive(false);
               break;
         }
      }
   }
}
