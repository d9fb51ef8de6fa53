/*
 * Exposes a row's book scroll viewport and content rects for UIPassportGrid to size and fill.
 */
using UnityEngine;

public class UIPassportRowActivities : MonoBehaviour
{
    #region Scroll Books
    [Header("SCROLL BOOKS")]
    public RectTransform rectScrollBooks;
    public RectTransform contentScrollBooks;
    #endregion
}
