/*
 * Maps accessory ids to prefab paths in the form Resources.Load takes: relative to a Resources
 * folder and without a file extension. AvatarAccessories picks random entries from it by position
 * and stores the chosen path strings in PlayerPrefs. The saved data therefore holds these values,
 * not the keys, so changing a value changes which prefab an existing saved outfit loads. The table
 * is static and shared by every caller, and nothing in the shown code adds or removes entries at
 * runtime.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only the static lookup table and no instance state, so callers use it through the class
/// name and never construct it.
/// </summary>
public class AccessoriesPaths
{
    /// <summary>
    /// Each key is an accessory id, and each value is that prefab's path under a Resources folder,
    /// grouped into folders by suit or item kind. Keys must be unique, because a repeated key in a
    /// collection initializer makes Add throw when the class is first used. The table has 52
    /// entries. WearRandomAccessories draws an index from 0 to 51 with Random.Range and reads that
    /// pair with ElementAt, so each entry has an equal chance on every draw. A value that matches
    /// no prefab makes Resources.Load return null, and WearItem ignores null. Folder names vary and
    /// some contain spaces, so a value cannot be rebuilt from its key.
    /// </summary>
    public static Dictionary<string, string> accessoriesPath = new Dictionary<string, string>
    {
        { "cc_accessory_arm_right_cane", "Items/Prefabs/Suits/Intrapersonal/cc_accessory_arm_right_cane" },
        { "cc_accessory_body_hair_old", "Items/Prefabs/Suits/Intrapersonal/cc_accessory_body_hair_old" },
        { "cc_accessory_arm_left_suit_kinesthetic", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_arm_left_suit_kinesthetic" },
        { "cc_accessory_arm_right_suit_kinesthetic", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_arm_right_suit_kinesthetic" },
        { "cc_accessory_body_suit_kinesthetic", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_body_suit_kinesthetic" },
        { "cc_accessory_container_football", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_container_football" },
        { "cc_accessory_leg_left_suit_kinesthetic", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_leg_left_suit_kinesthetic" },
        { "cc_accessory_leg_right_suit_kinesthetic", "Items/Prefabs/Suits/Kinesthetic/cc_accessory_leg_right_suit_kinesthetic" },
        { "cc_accessory_body_book", "Items/Prefabs/Suits/Linguistic/cc_accessory_body_book" },
        { "cc_accessory_body_eyeglass_linguistic", "Items/Prefabs/Suits/Linguistic/cc_accessory_body_eyeglass_linguistic" },
        { "cc_accessory_arm_left_suit_logical", "Items/Prefabs/Suits/Logical/cc_accessory_arm_left_suit_logical" },
        { "cc_accessory_arm_right_suit_logical", "Items/Prefabs/Suits/Logical/cc_accessory_arm_right_suit_logical 1" },
        { "cc_accessory_body_calculator", "Items/Prefabs/Suits/Logical/cc_accessory_body_calculator" },
        { "cc_accessory_body_eyeglass_logical", "Items/Prefabs/Suits/Logical/cc_accessory_body_eyeglass_logical" },
        { "cc_accessory_body_suit_logical", "Items/Prefabs/Suits/Logical/cc_accessory_body_suit_logical" },
        { "cc_accessory_leg_left_suit_logical", "Items/Prefabs/Suits/Logical/cc_accessory_leg_left_suit_logical" },
        { "cc_accessory_leg_right_suit_logical", "Items/Prefabs/Suits/Logical/cc_accessory_leg_right_suit_logical" },
        { "cc_accessory_body_guitar", "Items/Prefabs/Suits/Musical/cc_accessory_body_guitar" },
        { "cc_accessory_body_hat", "Items/Prefabs/Suits/Musical/cc_accessory_body_hat" },
        { "cc_accessory_arm_left_suit_naturalistic", "Items/Prefabs/Suits/Naturalistic/cc_accessory_arm_left_suit_naturalistic" },
        { "cc_accessory_arm_right_suit_naturalistic", "Items/Prefabs/Suits/Naturalistic/cc_accessory_arm_right_suit_naturalistic" },
        { "cc_accessory_body_suit_naturalistic", "Items/Prefabs/Suits/Naturalistic/cc_accessory_body_suit_naturalistic" },
        { "cc_accessory_leg_left_suit_naturalistic", "Items/Prefabs/Suits/Naturalistic/cc_accessory_leg_left_suit_naturalistic" },
        { "cc_accessory_leg_right_suit_naturalistic", "Items/Prefabs/Suits/Naturalistic/cc_accessory_leg_right_suit_naturalistic" },
        { "cc_accessory_body_magnifying_glass", "Items/Prefabs/Suits/Naturalistic/cc_accessory_body_magnifying_glass" },
        { "cc_accessory_body_beret", "Items/Prefabs/Suits/Visual/cc_accessory_body_beret" },
        { "cc_accessory_body_paint_brush", "Items/Prefabs/Suits/Visual/cc_accessory_body_paint_brush" },
        { "cc_accessory_body_paint_holder", "Items/Prefabs/Suits/Visual/cc_accessory_body_paint_holder" },
        { "cc_accessory_arm_left_skate_armor", "Items/Prefabs/Suits/Skate Suit/cc_accessory_arm_left_skate_armor" },
        { "cc_accessory_arm_right_skate_armor", "Items/Prefabs/Suits/Skate Suit/cc_accessory_arm_right_skate_armor" },
        { "cc_accessory_body_skate_helmet", "Items/Prefabs/Suits/Skate Suit/cc_accessory_body_skate_helmet" },
        { "cc_accessory_leg_left_skate_armor", "Items/Prefabs/Suits/Skate Suit/cc_accessory_leg_left_skate_armor" },
        { "cc_accessory_leg_right_skate_armor", "Items/Prefabs/Suits/Skate Suit/cc_accessory_leg_right_skate_armor" },
        { "cc_accessory_body_hat_sleep", "Items/Prefabs/Suits/Sleepy/cc_accessory_body_hat_sleep" },
        { "cc_accessory_body_sunglass", "Items/Prefabs/Suits/Beach/cc_accessory_body_sunglass" },
        { "cc_accessory_arm_left_suit_snow", "Items/Prefabs/Suits/Snow/cc_accessory_arm_left_suit_snow" },
        { "cc_accessory_arm_right_suit_snow", "Items/Prefabs/Suits/Snow/cc_accessory_arm_right_suit_snow" },
        { "cc_accessory_body_hat_snow", "Items/Prefabs/Suits/Snow/cc_accessory_body_hat_snow" },
        { "cc_accessory_body_suit_snow", "Items/Prefabs/Suits/Snow/cc_accessory_body_suit_snow" },
        { "cc_accessory_leg_left_suit_snow", "Items/Prefabs/Suits/Snow/cc_accessory_leg_left_suit_snow" },
        { "cc_accessory_leg_right_suit_snow", "Items/Prefabs/Suits/Snow/cc_accessory_leg_right_suit_snow" },
        { "cc_leg_left_context_dirt", "Items/Prefabs/Boots/Mud_Feet_1/cc_leg_left_context_dirt" },
        { "cc_leg_right_context_dirt", "Items/Prefabs/Boots/Mud_Feet_1/cc_leg_right_context_dirt" },
        { "cc_accessory_leg_left_boot_dirt", "Items/Prefabs/Boots/Boots_Black_1/cc_accessory_leg_left_boot_dirt" },
        { "cc_accessory_leg_right_boot_dirt", "Items/Prefabs/Boots/Boots_Black_1/cc_accessory_leg_right_boot_dirt" },
        { "cc_accessory_body_hat_chef", "Items/Prefabs/Hats/Chef_Hat_01/cc_accessory_body_hat_chef" },
        { "cc_accessory_hair_bow", "Items/Prefabs/Misc/cc_accessory_hair_bow" },
        { "cc_accessory_body_lifesaver", "Items/Prefabs/Misc/cc_accessory_body_lifesaver" },
        { "cc_accessory_arm_right_umbrella", "Items/Prefabs/Misc/cc_accessory_arm_right_umbrella" },
        { "music_companion_headphones", "Items/Prefabs/Head/Misc/music_companion_headphones" },
        { "music_companion_hair_afro", "Items/Prefabs/Hair/music_companion_hair_afro" } ,
        { "music_companion_hair_afro_headphones", "Items/Prefabs/Hair/music_companion_hair_afro_headphones" }
    };
}
