/*
 * Three shared avatar part colors, each channel given on a 0–255 scale and divided by 255.
 */
using UnityEngine;

public class AvatarConstants {
    public static Color BODY_COLOR = new Color(30f / 255f, 193f / 255f, 105f / 255f);
    public static Color SKIN_COLOR = new Color(241f/255f, 195f/255f, 0f/255f);
    public static Color EXTREMITIES_COLOR = new Color(247f/255f,96f/255f,44f/255f);
}
