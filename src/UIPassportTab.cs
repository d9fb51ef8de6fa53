/*
 * A tab button of the passport screen. Touching it unselects every tab in the grid's list, then
 * highlights itself and moves to the front. It builds the matching grid the first time that grid
 * is shown, shows its canvas group while hiding the other, and records itself as the last tab
 * opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPassportTab : MonoBehaviour
{
    #region VARIABLES
    [Header("Tab")]
    public Image backgroundTab;
    [Header("Color")]
    public Color colorSelected;
    public Color colorNormal;

    [Header("Main Script")]
    public UIPassportGrid uiPassportGrid;
    public bool selected;
    public CASE_TAB caseTab;
    #endregion    

    #region FUNCTIONS   

    public void TouchTab()
    {
        if (uiPassportGrid != null)
        {
            foreach (UIPassportTab upt in uiPassportGrid.tabs)
            {
                upt.SetUnselected();
            }
        }
        else
        {
            Debug.LogError(" - Need set UIPassportGrid");
        }

        SetSelected();

        // Each grid is built only on its first showing; after that the tab just swaps which canvas
        // group is visible.
        if (caseTab.Equals(CASE_TAB.GAMES))
        {
            if (!uiPassportGrid.createdActivitiesGrid)
            {
                uiPassportGrid.BuildGridGames();
            }
            uiPassportGrid.ShowTabView(uiPassportGrid.canvasGroupGames, true);
            uiPassportGrid.ShowTabView(uiPassportGrid.canvasGroupStories, false);
        }
        else if (caseTab.Equals(CASE_TAB.STORIES))
        {
            if (!uiPassportGrid.createdStoriesGrid)
            {
                uiPassportGrid.BuildGridStories();
            }
            uiPassportGrid.ShowTabView(uiPassportGrid.canvasGroupStories, true);
            uiPassportGrid.ShowTabView(uiPassportGrid.canvasGroupGames, false);
        }

        uiPassportGrid.lastTabOpen = this;
    }
    public void SetUnselected()
    {
        backgroundTab.color = colorNormal;
        selected = false;
        // Unselected tabs move to the back of the sibling order, so the selected one, set last,
        // draws over its neighbours.
        gameObject.transform.SetAsFirstSibling();
    }
    public void SetSelected()
    {
        Debug.Log("<passport> TAB - SetSelected() " + gameObject.name);
        backgroundTab.color = colorSelected;
        selected = true;
        gameObject.transform.SetAsLastSibling();
    }
    #endregion

    public enum CASE_TAB
    {
        GAMES,
        STORIES
    }
}
