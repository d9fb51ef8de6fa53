/*
 * Sends app analytics to two places, Unity Analytics custom events and Firebase Analytics, and
 * prepares Firebase before it is used. Firebase calls are gated by the static firebaseInitialized
 * flag. That flag is set only after CheckAndFixDependeciesFirebase finds the dependencies
 * available and InitializeFirebase runs, so events sent earlier reach Unity only. All event names
 * and labels pass through GetString, which lowercases them and turns null or empty text into
 * "empty".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Firebase;
using Firebase.Analytics;
using Firebase.Extensions;


public class ABCWorldAnalytics : MonoBehaviour{

	/// <summary>
	/// Static, so every instance and every caller shares one readiness state; it stays false until
	/// InitializeFirebase runs and is set false again when the dependency check fails.
	/// </summary>
	public static bool			firebaseInitialized = false;
	public bool					fbCanRun;
	public FirebaseApp			fbApp;

	/// <summary>
	/// Per-instance switches for the two destinations, both on by default and not changed in the
	/// shown code; runUnity gates the Unity Analytics calls and runFirebase is checked together
	/// with EnabledFB.
	/// </summary>
	private bool				runUnity = true;
	private bool				runFirebase = true;

	private	DependencyStatus	dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

	public void Awake(){
	}

	/// <summary>
	/// Sends one Firebase event whose name, parameter name and parameter value all come from
	/// _event; for "Level_Done" it logs event "level_done" with parameter "level_done_pn" set to
	/// "level_done_ll". Nothing goes to Unity Analytics.
	/// </summary>
	public void DHEvent(string _event){
		Debug.Log ("<firebase> DHEvent: [" + _event + "] "+EnabledFB().ToString()+" "+runFirebase.ToString());
		if (EnabledFB() && runFirebase) {
			FirebaseAnalytics.LogEvent (GetString (_event), GetString (_event + "_pn"), GetString (_event + "_ll"));
		}
	}

	public void LogEvent(string _category, string _event, string _label, int n=1){
		Debug.Log ("<analytics> = LogEvent() " + _category + " " + _event + " " + _label);

		var modeStr = GetMode ();

		// Unity gets the same event name on every call, with the event, label, language and mode
		// carried as parameters.
		if (runUnity) {
			string unityEventName = "abcworld_event";
			Dictionary<string, object> moreDicValues = new Dictionary<string, object>{
				{ "name_event", this.GetString(_event) },
				{ "name_label", this.GetString(_label) },
				{ "language_app" , this.GetLanguage ()},
				{ "mode_app", modeStr}
			};

			AnalyticsEvent.Custom (unityEventName, moreDicValues);
		}

		// Firebase's three-string overload is used: the category becomes the event name, the event
		// becomes the parameter name and the label becomes its string value.
		if (EnabledFB() && runFirebase) {
			FirebaseAnalytics.LogEvent ( this.GetString(_category), this.GetString(_event), this.GetString(_label));
		}
	}

	public void LogScreen(string nameValue){
		Debug.Log ("<analytics> = LogScreen() " + nameValue);

		var modeStr = GetMode ();
		if (runUnity) {
			string nameEvent = "abcworld_screen_view";
			Dictionary<string, object> moreDicValues = new Dictionary<string, object>{
				{ "name_screen_view", this.GetString(nameValue) },
				{ "language_app" , this.GetLanguage()}
			};

			AnalyticsEvent.Custom (nameEvent, moreDicValues);
		}

		// Firebase logs the screen name itself as the event name, with a views_app parameter
		// always set to 1.
		if (EnabledFB() && runFirebase) {
			FirebaseAnalytics.LogEvent ( this.GetString(nameValue), new Parameter("views_app", 1));
		}
	}
	/// <summary>
	/// Normalizes analytics text so that null or empty becomes "empty" and anything else is
	/// lowercased, e.g. "MainMenu" becomes "mainmenu".
	/// </summary>
	private string	GetString(string s){
		if (string.IsNullOrEmpty (s)) {
			return "empty";
		}
		return s.ToLower();
	}
	private string GetLanguage(){
		var s = DataManager.lang.ToString();
		if (string.IsNullOrEmpty (s)) {
			return "empty";
		}
		return s.ToLower();
	}
	/// <summary>
	/// Desktop is checked first, so a desktop build reports pc_normal even when MENA_MODE is set;
	/// mobile_store is the fallback.
	/// </summary>
	private string GetMode(){
		if (ViewManager.instance.IsDesktop()) {
			return "pc_normal";
		}else if (DataManager.instance.MENA_MODE) {
			return "mobile_mena";
		}
		return "mobile_store";
	}
	/// <summary>
	/// Must run before any Firebase event can be logged. The check completes asynchronously, and
	/// only when the status is Available does it call InitializeFirebase on
	/// DataManager.instance.AWAnalytics, which need not be this component; any other status logs an
	/// error and leaves the flag false. The result is handled through ContinueWithOnMainThread, so
	/// the callback runs on Unity's main thread.
	/// </summary>
	public void CheckAndFixDependeciesFirebase(){
		Debug.Log ("<firebase> - CheckAndFixDependeciesFirebase()");
		//Check that all of the necessary dependencies for Firebase are present on the system.
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
			dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available) {
				//If they are available, InitializeFirebase() will be called to set up the app.
				DataManager.instance.AWAnalytics.InitializeFirebase ();
			} else {
				UnityEngine.Debug.LogError (System.String.Format ("<firebase> - Could not resolve all Firebase dependencies: {0}", dependencyStatus));
				firebaseInitialized = false;
			}
			Debug.Log ("<firebase> - CheckAndFixDependeciesFirebase() OUT "+firebaseInitialized.ToString());
		});
	}

	/// <summary>
	/// Turns on collection, sets a 30-minute session timeout, marks Firebase ready for EnabledFB,
	/// then subscribes DataManager's dynamicLink handler to incoming dynamic links; each call adds
	/// another subscription to that event.
	/// </summary>
	public void InitializeFirebase(){
		Debug.Log ("<analytics><firebase> = InitializeFirebase() - Enabling data collection.");

		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		FirebaseAnalytics.SetSessionTimeoutDuration(new System.TimeSpan(0, 30, 0));

		firebaseInitialized = true;
		Debug.Log ("<analytics><firebase> = InitializeFirebase() OUT "+EnabledFB().ToString());

		//Create listener to Dynamic Links
		if (firebaseInitialized) {
			Debug.Log ("<firebase><dynamic_links> = Dynamic Links Listener Created OnDynamicLink");
			Firebase.DynamicLinks.DynamicLinks.DynamicLinkReceived += DataManager.instance.dynamicLink.OnDynamicLink;	
		}
	}
	public bool EnabledFB(){
		if (firebaseInitialized) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// This method and FirebaseUserSignUp log Firebase's predefined login and sign-up events, and
	/// only when Firebase is ready and runFirebase is on.
	/// </summary>
	public void FirebaseUserLogin(){
		if (EnabledFB() && runFirebase) {
			Debug.Log ("<analytics><firebase> = UserLogin()");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);	
		}
	}
	public void FirebaseUserSignUp(){
		if (EnabledFB() && runFirebase) {
			Debug.Log ("<analytics><firebase> = UserSignUp()");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp);
		}
	}
}
