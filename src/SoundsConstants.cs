/*
 * Sound keys whose string values equal their constant names.
 */
using UnityEngine;

public class SoundsConstants
{
    public const string WRONG_SOUND = "WRONG_SOUND";
    public const string SUCCESS_SOUND = "SUCCESS_SOUND";
}
