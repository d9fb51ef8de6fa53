/*
 * Builds HTTP requests to the server with Unity's UnityWebRequest, sends them in coroutines and
 * reports each outcome to a caller's callback. Every request joins the static urlServer with a
 * path and carries a JSON content type and an Authorization header from GetToken. The WFR/WFRC
 * pair and WFR_GET_Languages turn each outcome into an integer status for an Action. The *_Generic
 * methods pass the HTTP response code and error text to onError, or a body parsed by JsonUtility
 * to onSuccess. All coroutines are started on this MonoBehaviour, so it must sit on an active
 * GameObject for StartCoroutine to work.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;
using System.IO;
using Firebase.Analytics;
using SimpleJSON;
using UnityEngine.Networking;
using System.Text;
using UnityEngine.UI;
using System.Linq;

public class API : MonoBehaviour {

	public static bool disconnect = false;
	public static string urlServer = "https://api.learning-app.example";

	public HttpWebRequest http;

	public static string CONTENT_TYPE = "Content-Type";
	public static string CONTENT_TYPE_JSON = "application/json";
	public static string AUTHORIZATION = "Authorization";
	public static string authorization;

	/// <summary>
	/// Joins the token type, a space and the access token, so tokenType "Bearer" and accessToken
	/// "abc" give "Bearer abc". In free mode it returns an empty string and requests go out with an
	/// empty Authorization header. Otherwise DataManager.instance.openUser must already hold a
	/// token.
	/// </summary>
	public string GetToken () {

		if (DataManager.instance.InFreeMode ()) {
			return "";
		}

		string aux = DataManager.instance.openUser.token.tokenType + " " + DataManager.instance.openUser.token.accessToken;
		Debug.LogWarning("<api><token> - [token set]");
		return aux;
	}

	/// <summary>
	/// Only the exact lowercase text "true" gives true; "True", "1" or anything else gives false,
	/// and a null value throws because Equals is called on it.
	/// </summary>
	public bool GetBoolValue(string value){
		return value.Equals ("true");
	}

	/// <summary>
	/// Maps the literal text "null" to an empty string; any other value, including a real null
	/// reference, is returned unchanged.
	/// </summary>
	public string GetStringValue(string value){
		if (value == "null") {
			return "";
		}
		return value;
	}

	/// <summary>
	/// A node whose text form is "null" counts as 0; otherwise SimpleJSON's integer reading of the
	/// node is returned.
	/// </summary>
	public int GetIntValue (JSONNode node) {
		if (node.ToString () == "null") {
			return 0;
		}
		return node.AsInt;
	}

	/// <summary>
	/// Reads the whole body of a synchronous HttpWebResponse as text; disposing the reader also
	/// closes the response stream.
	/// </summary>
	public string GetJSONResponse (HttpWebResponse resp) {
		using (var reader = new StreamReader (resp.GetResponseStream ())) {
			return reader.ReadToEnd ();
		}
	}

	#region GET LANGUAGES
        /// <summary>
        /// Only builds the GET request for the language list and does not send it; the caller hands
        /// it to WFR or WFR_GET_Languages. The token is read here at build time, not when the
        /// request is sent.
        /// </summary>
        public UnityWebRequest GET_Languages () {

            UnityWebRequest UWR = new UnityWebRequest (urlServer + "/language", "GET");
            UWR.downloadHandler = new DownloadHandlerBuffer ();
            UWR.SetRequestHeader (CONTENT_TYPE, CONTENT_TYPE_JSON);
            UWR.SetRequestHeader (AUTHORIZATION, GetToken ());

            return UWR;
        }

        /// <summary>
        /// Reduces the outcome to one integer for action: 1 on success, 41 for HTTP 401 and 403,
        /// and 0 for every other error, including 429 and 500. The response body is never read
        /// here.
        /// </summary>
        public static IEnumerator WFRC (UnityWebRequest data, Action<int> action) {

            yield return data.SendWebRequest ();

			if (data.isNetworkError || data.isHttpError) {
				//No internet connection or response error send signal for that.

                Debug.LogError("There was an error sending request: " + data.error+" "+data.responseCode);

				switch (data.responseCode) {
					case 401:
						//Reauthenticate
						action (41);
						break;
					case 403:
						action (41);
						break;
					case 429:
					case 500:
						action (0);
						break;
					default:
						action (0);
						break;
					}
			} else {
                //Internet Connection has successful data downloaded send the actions
                action(1);
            }
		}

		/// <summary>
		/// Sends the request the same way as the non-generic WFRC, but on success deserializes the
		/// body into T with JsonUtility and passes it with code 1. On failure it passes null, with
		/// 503 only for HTTP 503 and 41 for every other error. T must be a class so that null can
		/// be passed.
		/// </summary>
		public static IEnumerator WFRC<T> (UnityWebRequest data, Action<int, T> action) where T: class {

			yield return data.SendWebRequest ();

			if (data.isNetworkError || data.isHttpError) {
				//No internet connection or response error send signal for that.

                Debug.LogError("There was an error sending request: " + data.error+" "+data.responseCode);

				switch (data.responseCode) {
					case 401:
						//Reauthenticate
						action (41, null);
						break;
					case 403:
					case 405:
					case 406:
						action (41, null);
						break;
					case 429:
						action (41, null);
						break;
					case 503:
						action (503, null);
						break;
					case 500:
					default:
						action (41, null);
						break;
				}
			} else {
				//Internet Connection has successful data downloaded send the actions

				action (1, JsonUtility.FromJson<T> (data.downloadHandler.text));
			}
		}

		/// <summary>
		/// Callers get the result only through action, once the coroutine has finished, which is at
		/// least one frame later.
		/// </summary>
		public void WFR (UnityWebRequest data, Action<int> action) {
        
			StartCoroutine (WFRC (data, action));
		}

		public void WFR<T> (UnityWebRequest data, Action<int, T> action)where T: class {

			StartCoroutine (WFRC<T> (data, action));
		}
	#endregion

    #region Languages
        /// <summary>
        /// Must be started as a coroutine, usually on the request from GET_Languages. On success it
        /// stores the parsed list through DoParse_Language before calling action(1), so the
        /// callback can already read DataManager.instance.languages. Errors give 41 for 401, 503
        /// for 503 and 0 otherwise, and the stored list is left as it was.
        /// </summary>
        public IEnumerator WFR_GET_Languages (UnityWebRequest data, Action<int> action) {

            yield return data.SendWebRequest ();

            if (data.isNetworkError || data.isHttpError) {
                //No internet connection or response error send signal for that.

                Debug.LogError ("<api><languages> - There was an error sending request: " + data.error+" "+data.responseCode);

                switch (data.responseCode) {
                    case 401:
                        //Reauthenticate
                        action (41);
						break;
                    case 403:
                    case 405:
                    case 406:
                        action (0);
                        break;
                    case 429:
                        action (0);
                        break;
                    case 503:
                        action (503);
                        break;
                    case 500:
                    default:
                        action (0);
                        break;
                }
            } else {
                //Internet Connection has successful data downloaded send the actions

                Debug.Log ("<api><languages> - SUCCESSFUL - GET_Languages");

                this.DoParse_Language (data.downloadHandler.text);//Data Text

                action (1);
            }
        }

        public void DoParse_Language (string textToParse) {
            Debug.LogWarning ("<api><languages> JSON - DO PARSE - Language: " + textToParse);

            // The body is expected to be a bare JSON array. Wrapping it under an "Items" key turns
            // it into an object, because JsonUtility cannot parse a top-level array.
            textToParse = "{ \"Items\": " + textToParse + "}";

            var node = JSON.Parse (textToParse);
            Language[] items = JsonHelper.FromJson<Language> (textToParse);

            // A new list replaces the old one on each call, so parsing twice does not add
            // duplicate entries.
            DataManager.instance.languages = new List<Language> ();

            for (int x = 0; x < items.Length; x++) {

                DataManager.instance.languages.Add (items[x]);
            }

            Debug.Log ("<languages> - Languages count: " + DataManager.instance.languages.Count);
        }
        #endregion

	#region Generic Methods
		/// <summary>
		/// The url is a path relative to urlServer, for example "/language" becomes urlServer +
		/// "/language". The result arrives through onSuccess or onError after the coroutine
		/// finishes.
		/// </summary>
		public void GET_Generic<T> (string url, Action<T> onSuccess, Action<long, string> onError ) {
			Debug.Log("<api> GET Generic: "+url);
			StartCoroutine(GET_Generic_CRT<T>(url, onSuccess, onError));
		}

		private IEnumerator GET_Generic_CRT<T> (string url, Action<T> onSuccess, Action<long, string> onError ) {
			
			string completeURL = API.urlServer + url;

			UnityWebRequest UWR = new UnityWebRequest (completeURL, "GET");
			UWR.downloadHandler = new DownloadHandlerBuffer ();
			UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			UWR.SetRequestHeader (API.AUTHORIZATION, GetToken());
			
			yield return UWR.SendWebRequest ();
			
			if (UWR.isNetworkError || UWR.isHttpError) {
	
				Debug.LogError ("There was an error sending request: " + UWR.error+" "+UWR.responseCode);

				onError(UWR.responseCode, UWR.error);
			}else {
				Debug.Log("<api> - Received response: "+UWR.downloadHandler.text);
				// JsonUtility fills a new T from the body, and fields absent from the JSON keep
				// their defaults. Text that cannot be parsed makes FromJson throw, which ends the
				// coroutine so that neither callback runs.
				onSuccess(JsonUtility.FromJson<T> (UWR.downloadHandler.text));
			}
		}

		/// <summary>
		/// body must already be JSON text; a null or empty body sends the POST with no upload
		/// handler.
		/// </summary>
		public void POST_Generic<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			
			StartCoroutine(POST_Generic_CRT<T>(url, body, onSuccess, onError));
		}

		private IEnumerator POST_Generic_CRT<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			string completeURL = API.urlServer + url;

			Debug.Log("<api> - Sending POST "+completeURL);

			UnityWebRequest UWR = new UnityWebRequest (completeURL, "POST");
			UWR.downloadHandler = new DownloadHandlerBuffer ();
			UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			UWR.SetRequestHeader (API.AUTHORIZATION, GetToken());

			// The body is attached only when there is one, so an empty string and null behave the
			// same.
			if (!string.IsNullOrEmpty(body)) {
				// The body is encoded as UTF-8, so non-ASCII characters are sent as written.
				byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(body);

				UWR.uploadHandler = new UploadHandlerRaw(bodyRaw);
				UWR.downloadHandler = new DownloadHandlerBuffer ();

				UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			}

			yield return UWR.SendWebRequest ();

			if (UWR.isNetworkError || UWR.isHttpError) {

                Debug.LogError("<api> - There was an error sending request: "+ UWR.error+" "+UWR.responseCode);

				onError(UWR.responseCode, UWR.error);

			} else {
				Debug.Log("<api> - Received response: "+UWR.downloadHandler.text);
				onSuccess(JsonUtility.FromJson<T> (UWR.downloadHandler.text));
			}
		}

		public void PUT_Generic<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			StartCoroutine(PUT_Generic_CRT<T>(url, body, onSuccess, onError));
		}

		private IEnumerator PUT_Generic_CRT<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			string completeURL = API.urlServer + url;

			Debug.Log("<api> - Sending PUT "+completeURL);
			
			UnityWebRequest UWR = new UnityWebRequest (completeURL, "PUT");
			UWR.downloadHandler = new DownloadHandlerBuffer ();
			UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			UWR.SetRequestHeader (API.AUTHORIZATION, GetToken());

			// Body handling matches POST_Generic_CRT: a null or empty body leaves the request with
			// no upload handler.
			if (!string.IsNullOrEmpty(body)) {
				byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(body);

				UWR.uploadHandler = new UploadHandlerRaw(bodyRaw);
				UWR.downloadHandler = new DownloadHandlerBuffer ();

				UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			}

			yield return UWR.SendWebRequest ();

			if (UWR.isNetworkError || UWR.isHttpError) {

                Debug.LogError("<api> - There was an error sending request: "+ UWR.error+" "+UWR.responseCode);

				onError(UWR.responseCode, UWR.error);
			} else {
				Debug.Log("<api> - Received response: "+UWR.downloadHandler.text);
				onSuccess(JsonUtility.FromJson<T> (UWR.downloadHandler.text));
			}
		}

		public void DELETE_Generic<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			
			StartCoroutine(DELETE_Generic_CRT<T>(url, body, onSuccess, onError));
		}

		/// <summary>
		/// Unlike the other generic coroutines, this one logs the relative url before urlServer is
		/// put in front of it.
		/// </summary>
		private IEnumerator DELETE_Generic_CRT<T> (string url, string body, Action<T> onSuccess, Action<long, string> onError ) {
			
			Debug.Log("<api> - Sending DELETE "+url);
			string completeURL = API.urlServer + url;

			// The request starts from UnityWebRequest.Delete, then gets a buffer download handler,
			// headers and an optional body just as the POST and PUT paths do.
			UnityWebRequest UWR = UnityWebRequest.Delete (completeURL);
			UWR.downloadHandler = new DownloadHandlerBuffer ();
			UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			UWR.SetRequestHeader (API.AUTHORIZATION, GetToken());

			if (!string.IsNullOrEmpty(body)) {
				byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(body);

				UWR.uploadHandler = new UploadHandlerRaw(bodyRaw);
				UWR.downloadHandler = new DownloadHandlerBuffer ();

				UWR.SetRequestHeader (API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
			}

			yield return UWR.SendWebRequest ();

			if (UWR.isNetworkError || UWR.isHttpError) {

                Debug.LogError("<api> - There was an error sending request: "+ UWR.error+" "+UWR.responseCode);

				onError(UWR.responseCode, UWR.error);

			}else{
				Debug.Log("<api> - Received response: "+UWR.downloadHandler.text);
				onSuccess(JsonUtility.FromJson<T> (UWR.downloadHandler.text));
			}
		}
	#endregion
}
