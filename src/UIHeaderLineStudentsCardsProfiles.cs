/*
 * Holds the header text for a row of student profile cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeaderLineStudentsCardsProfiles : MonoBehaviour
{
    public Text textHeader;
}
