/*
 * Handles one selectable goal button tied to an intelligence slug, used either in the sign-up flow
 * through mainScript or in the parents section. Touch toggles between Enabled and Disable, which
 * show or hide the heart mark and add or remove the goal. Sign-up stores numeric intelligence ids
 * looked up by slug, while the parents section stores the slug strings. The sign-up flow also
 * updates the cloud message and colour and plays a companion transformation that ends by dressing
 * the avatar in the matching suit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGoalIntelligenceOption : MonoBehaviour {

    [Header("MAIN SCRIPT")]
    public LsuManager mainScript;
    public UIParentsSection parentsSection;
    public SlugIntelligences slugIntelligence;
    public CloudMsgGoals cloudMessage;

    [Header("UI")]
    public Image button;
    public Image icon;
    public Image heart;

    /// <summary>
    /// Tracks the toggle state; Touch flips it after running the matching method.
    /// </summary>
    [HideInInspector]
    public bool actived;
    public List<Intelligence> infoIntelligences;

    public void Touch () {
		if (!actived) {
			Enabled ();
			actived = true;
		} else {
			Disable ();
			actived = false;
		}
	}

    /// <summary>
    /// When both mainScript and parentsSection are assigned, only the sign-up path runs. A goal
    /// already in the list is neither added again nor logged again.
    /// </summary>
    public void Enabled(){
        heart.enabled = true;
        LoadFileInfoIntelligences ();
        // Resolves to -1 when no loaded intelligence has this slug, and that -1 is then what gets
        // stored in sign-up.
        int idIntelligence = GetIDIntelligenceBySlug (slugIntelligence.ToString ());
        string slugID = slugIntelligence.ToString ();
        if (mainScript != null) {
            if (!mainScript.lsuRegister.goalsSelected.Contains (idIntelligence)) {
                DataManager.instance.LogEvent("sign_up", "goal_selected", slugIntelligence.ToString(), 1);
                mainScript.lsuRegister.goalsSelected.Add (idIntelligence);
            }
            mainScript.lsuCloud.cloud.SetMsgGoal (cloudMessage, icon.sprite);
            mainScript.lsuCloud.cloud.SetColor (button.color);
			StartCoroutine (RunAnimSuitIntelligence ());
            //ESTE VA AL FINAL, TILDE DE GOALS SELECTED
            mainScript.lsuRegister.ReviewGoalsChild ();
        //parents section
        } else if(parentsSection != null) {
            if (!parentsSection.goalsSelected.Contains (slugID)) {
                DataManager.instance.LogEvent("parent_section", "goal_selected", slugIntelligence.ToString(), 1);
                parentsSection.goalsSelected.Add (slugID);
            }
            parentsSection.ReviewGoalsChild ();
        }
    }

    /// <summary>
    /// Both branches reload the list, so every call replaces infoIntelligences with fresh base
    /// data.
    /// </summary>
    void LoadFileInfoIntelligences(){
        Debug.Log ("<goals><intelligences> = LoadFileInfoIntelligences()");
        if(DataManager.instance.apiInte.intelligencesInfoBase.Count == 0){
            DataManager.instance.LoadInfoBaseIntelligencesData ();
        }
        if (infoIntelligences == null) {
            Debug.LogWarning ("<goals><intelligences> - NULL intelligences we load info");
            FillInfoIntelligences ();
        } else {
            Debug.Log ("<goals><intelligences> - Is empty, we load and set info");
            FillInfoIntelligences (); 
        }
    }

    void FillInfoIntelligences(){
        DataManager.instance.LoadInfoBaseIntelligencesData();
        infoIntelligences = new List<Intelligence> ();
        // The new List from the line above is discarded and replaced by the list DataManager
        // returns.
        infoIntelligences = DataManager.instance.GetInfoBaseIntelligences();
        Debug.Log ("<goals><intelligences> - infoIntelligences: " + infoIntelligences.Count);
    }

    /// <summary>
    /// slugIntelligence.ToString() gives the enum member name, such as "LIN", which is compared
    /// with Equals against each slug, case-sensitively. The first match wins; no match gives -1.
    /// </summary>
    public int GetIDIntelligenceBySlug(string s){
        if(DataManager.instance.apiInte.intelligencesInfoBase.Count == 0){
            DataManager.instance.LoadInfoBaseIntelligencesData ();
        }
        if (DataManager.instance.apiInte.intelligencesInfoBase != null) {
            foreach (Intelligence i in DataManager.instance.apiInte.intelligencesInfoBase) {
                if (i.slug.Equals (s)) {
                    return i.intelligenceId;
                }
            }
        } else {
            Debug.Log ("<goals><intelligences> = GetIDIntelligenceBySlug() - Info null");
        }
        return -1;
    }

	/// <summary>
	/// Removal mirrors Enabled: ids for sign-up, slugs for the parents section. Review is still
	/// called when nothing was removed.
	/// </summary>
	public void Disable(){
        heart.enabled = false;
        int idIntelligence = GetIDIntelligenceBySlug (slugIntelligence.ToString ());
        string slugID = slugIntelligence.ToString ();
        if (mainScript != null) {
            if (mainScript.lsuRegister.goalsSelected.Contains (idIntelligence)) {
                mainScript.lsuRegister.goalsSelected.Remove (idIntelligence);
            }
            //ESTE VA AL FINAL, TILDE DE GOALS SELECTED
            mainScript.lsuRegister.ReviewGoalsChild ();
        } else if (parentsSection != null) {
            if (parentsSection.goalsSelected.Contains (slugID)) {
                parentsSection.goalsSelected.Remove (slugID);
            }
            parentsSection.ReviewGoalsChild ();
        }
	}

	/// <summary>
	/// The 0.3 s pause lets the transformation animation start before the suit changes.
	/// </summary>
	IEnumerator RunAnimSuitIntelligence(){
		mainScript.lsuCompanion.companionExpressions.SetTransformationAnimation ();
		yield return new WaitForSeconds (0.3f);
		SetSuitIntelligence ();
	}

	/// <summary>
	/// Maps each of the eight slug values to its suit; any other value leaves the suit as it is.
	/// </summary>
	public void SetSuitIntelligence(){
		switch (slugIntelligence) {
		case SlugIntelligences.LIN:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.LINGUISTIC);
			break;
		case SlugIntelligences.MAT:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.LOGICAL);
			break;
		case SlugIntelligences.KIN:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.KINESTHETIC);
			break;
		case SlugIntelligences.NAT:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.NATURALISTIC);
			break;
		case SlugIntelligences.VIS:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.VISUAL);
			break;
		case SlugIntelligences.MUS:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.MUSICAL);
			break;
		case SlugIntelligences.INTER:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.INTERPERSONAL);
			break;
		case SlugIntelligences.INTRA:
			mainScript.lsuCompanion.companionAvatar.SetIntelligenceSuit (IntelligencesSuits.INTRAPERSONAL);
			break;
		}
	}
		
}
