/*
 * Builds and runs the HTTP calls for a parent account: signup credentials and personal data,
 * subscription, login and logout, password recovery, profile create, read and delete, and device
 * and app info. Each call is split in two: a builder returns a configured UnityWebRequest, and the
 * matching WFR_ enumerator sends it, waits, and reports an int result to a callback. In that
 * result, 1 means success, 503 is passed through, and other failures become 0 or a call-specific
 * code. Successful login, signup and profile responses are parsed into the shared
 * DataManager.instance.openUser, which holds the token and the parent, so later authorized
 * requests depend on that parsing having run.
 */
namespace SimpleJSON
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System;

    using UnityEngine.Networking;

    /// <summary>
    /// Reads urlServer, the CONTENT_TYPE, CONTENT_TYPE_JSON and AUTHORIZATION header names, and
    /// GetToken from its base type API. None of these are declared in this class.
    /// </summary>
    public class API_Parent : API
    {
        /// <summary>
        /// JsonUtility serializes only the public fields of this [Serializable] class, so
        /// POST_Parent sends exactly these ten profile fields and nothing else from Parent, such as
        /// email or children.
        /// </summary>
        [Serializable]
        private class ParentProfileDTO
        {
            public long parentId;
            public string firstName;
            public string lastName;
            public int yearOfBirth;
            public string location;
            public string timezone;
            public bool receiveMarketingEmails;
            public bool receiveWeeklyEmails;
            public Language language;
            public Language secondaryLanguage;

            /// <summary>
            /// Copies the fields one by one from p. A null p throws NullReferenceException on the
            /// first read.
            /// </summary>
            public ParentProfileDTO(Parent p)
            {
                parentId = p.parentId;
                firstName = p.firstName;
                lastName = p.lastName;
                yearOfBirth = p.yearOfBirth;
                location = p.location;
                timezone = p.timezone;
                receiveMarketingEmails = p.receiveMarketingEmails;
                receiveWeeklyEmails = p.receiveWeeklyEmails;
                language = p.language;
                secondaryLanguage = p.secondaryLanguage;
            }
        }

        /// <summary>
        /// Written only by DoParse_TokenDTO, from the login or signup response, and otherwise only
        /// logged inside this class.
        /// </summary>
        private int parentIDAux;
        /// <summary>
        /// Static, so one value is shared by every API_Parent instance. SameUserLogged compares the
        /// stored parent's email against it. Nothing in this class assigns it.
        /// </summary>
        public static string newUsernameLogged;
        /// <summary>
        /// Static and never assigned in this class. SameUserLogged only tests whether it is null or
        /// empty and never compares its content.
        /// </summary>
        public static string currentUsernameLogged;


        /* --------------------------------------------------
         * - PUT CREDENTIAL
         * -------------------------------------------------- */
        public UnityWebRequest PUT_Parent_Credentials(string email, string password)
        {
            // Signup credentials are sent with PUT to the fixed path urlServer +
            // "/parent/signup/credentials".
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/signup/credentials", "PUT");

            // Unlike the login body, this one also carries SystemInfo.deviceUniqueIdentifier, so
            // signup is tied to the device that sends it.
            ParentCredentialDTO p = new ParentCredentialDTO() { email = email, password = password, deviceUid = SystemInfo.deviceUniqueIdentifier };

            string data = JsonUtility.ToJson(p);
            // If serialization yields an empty string, the request is returned with no body, no
            // download handler and no headers.
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                // The buffer handler is what lets WFR_PUT_Parent_Credentials read
                // downloadHandler.text on success.
                www.downloadHandler = new DownloadHandlerBuffer();

                // Only the content type is set, with no Authorization header; this call's response
                // is what supplies the token that later authorized calls use.
                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

                // Only the email is logged; the password stays out of the log.
                Debug.LogWarning("JSON - PUT_Parent_Credentials: " + email);
            }

            return www;
        }

        /// <summary>
        /// Sends a request built by PUT_Parent_Credentials and calls action exactly once, with 1 on
        /// success or a mapped failure code.
        /// </summary>
        public IEnumerator WFR_PUT_Parent_Credentials(UnityWebRequest data, Action<int> action)
        {
            // Suspends until the request completes or fails. Nothing after this line runs before
            // the response exists.
            yield return data.SendWebRequest();

            // Covers both transport failures and HTTP 4xx or 5xx status codes; either sends
            // control into the code mapping below.
            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("There was an error sending request: " + data.error + " " + data.responseCode);
                // 406 becomes 46, 422 becomes 22, and 503 passes through as 503. 401, 500 and any
                // other code become 0. A pure network failure usually has responseCode 0, which
                // falls to the default and also gives 0.
                switch (data.responseCode)
                {
                    case 406:
                        action(46);
                        break;
                    case 422:
                        action(22);
                        break;
                    case 401:
                        action(0);
                        break;
                    case 500:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }

            else
            {
                Debug.Log("- SUCCESSFUL - PUT_Parent_Credentials");
                // The token is parsed and stored before action(1), so the callback already sees it
                // in openUser.
                DoParse_TokenDTO(data.downloadHandler.text);

                action(1);
            }
        }

        /// <summary>
        /// Parses the response text as ParentLogin and copies its accessToken and tokenType into a
        /// fresh TokenDTO. It then stores the parent id and replaces
        /// DataManager.instance.openUser.token.
        /// </summary>
        public void DoParse_TokenDTO(string textToParse)
        {
            ParentLogin s = NotSoSimpleJSON.Parse<ParentLogin>(textToParse);

            var p = JSON.Parse(textToParse);
            Debug.LogWarning("<api><json> - DO PARSE - Token");

            // A new TokenDTO is built each time, so any earlier token object in openUser is
            // replaced rather than updated.
            TokenDTO token = new TokenDTO();
            token.accessToken = s.accessToken;
            token.tokenType = s.tokenType;

            // Reads s.parent before the token is stored; a response without a parent object throws
            // here, and openUser.token is then left unchanged.
            parentIDAux = s.parent.parentId;

            Debug.Log("DoParse_TokenDT: " + parentIDAux);
            // Every later builder that calls GetToken sends whatever token this line stored.
            DataManager.instance.openUser.token = token;
        }

        /// <summary>
        /// Parses a Parent from the response, has apiChild parse the children from the same text,
        /// attaches them, and replaces openUser.parent.
        /// </summary>
        public void DoParse_Parent(string textToParse)
        {
            Debug.LogWarning("<api><json> - DO PARSE - Parent: " + textToParse);

            Parent s = NotSoSimpleJSON.Parse<Parent>(textToParse);
            // Must run before the next line: it fills the static API_Child.childrenParse that the
            // next line reads. Swapping them would attach the list left from the previous parse.
            DataManager.instance.apiChild.DoParse_Children_From_Parent(textToParse);
            s.children = API_Child.childrenParse;
            // Replaces the whole stored parent object, not individual fields.
            DataManager.instance.openUser.parent = s;
        }

        /// <summary>
        /// Parses a login response as ParentLogin and stores its parent object as openUser.parent.
        /// When school is null, position on that object is set to an empty string.
        /// </summary>
        public void DoParse_Parent_Login(string textToParse)
        {
            var node = JSON.Parse(textToParse);

            Debug.LogWarning("<api><json> - DO PARSE - Parent");

            // Parses the same text that DoParse_TokenDTO has already parsed; here only s.parent is
            // used.
            ParentLogin s = NotSoSimpleJSON.Parse<ParentLogin>(textToParse);
            DataManager.instance.openUser.parent = s.parent;

            // An example: a parent whose school is null ends up with position "". If school is
            // set, position keeps whatever came from the response.
            if (s.parent.school == null)
            {
                s.parent.position = "";
            }

        }

        /* --------------------------------------------------
       * - PUT Parent Profile
       * -------------------------------------------------- */
        public UnityWebRequest PUT_Parent_Personal(Parent parent)
        {
            // Personal signup data is sent with PUT to urlServer + "/parent/signup/personal".
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/signup/personal", "PUT");



            // Languages are reduced to a LanguageDTO built from languageId alone. A null language
            // or secondaryLanguage on parent throws before any request data exists.
            ParentPersonalDataDTO p = new ParentPersonalDataDTO()
            {
                email = parent.email,
                firstName = parent.firstName,
                lastName = parent.lastName,
                yearOfBirth = parent.yearOfBirth,
                location = parent.location,
                confirmed = parent.confirmed,
                timezone = parent.timezone,
                receiveMarketingEmails = parent.receiveMarketingEmails,
                receiveWeeklyEmails = parent.receiveWeeklyEmails,
                language = new LanguageDTO(parent.language.languageId),
                secondaryLanguage = new LanguageDTO(parent.secondaryLanguage.languageId),
                childs = new List<ChildDTO>()
            };
            // The childs list always carries exactly one entry, the shared
            // DataManager.instance.childDTO, whatever children parent holds.
            p.childs.Add(DataManager.instance.childDTO);


            string data = JsonUtility.ToJson(p);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
                // Requires a token stored earlier by DoParse_TokenDTO. The header carries whatever
                // GetToken returns.
                www.SetRequestHeader(AUTHORIZATION, GetToken());

                Debug.LogWarning("<api><json> - PUT_Parent_Personal: " + data);
            }


            Debug.Log("<api><json> - PUT_Parent_Personal: " + data);
            return www;
        }

        /// <summary>
        /// Sends the personal-data request. On success it re-parses parent and children from the
        /// response and reports 1.
        /// </summary>
        public IEnumerator WFR_PUT_Parent_Personal(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Only 503 is reported as itself. 401, 402, 403, 404 and every other failure all
                // give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFUL - PUT_Parent_Personal");
                // The response is treated as a full parent with children. DoParse_Parent replaces
                // openUser.parent before action(1) runs.
                DoParse_Parent(data.downloadHandler.text);
                action(1);
            }


        }
        /* --------------------------------------------------
        * - PUT Parent Subscription
        * -------------------------------------------------- */
        public UnityWebRequest PUT_Parent_Signup_Subscription(ParentSubscriptionDTO subs)
        {
            // The subscription is sent with PUT to urlServer + "/parent/signup/subscription".
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/signup/subscription", "PUT");

            // Sets deviceUid on the passed subs object itself before serializing it.
            subs.deviceUid = SystemInfo.deviceUniqueIdentifier;
            // When a carrier billing token exists, three fields are overwritten with fixed values,
            // whatever the caller set: receiptData gets the token, source becomes
            // "dh_carrier_billing" and renewalType becomes "monthly".
            if (DataManager.instance.ExistsCarrierBillingToken())
            {
                subs.receiptData = DataManager.instance.GetCarrierBillingToken();
                subs.source = "dh_carrier_billing";
                subs.renewalType = "monthly";
            }

            string data = JsonUtility.ToJson(subs);
            // The exact JSON body is stored in ViewManager.instance.dataSentInCall before sending.
            // On failure, WFR_PUT_Parent_Signup_Subscription appends the error text and status
            // code to it.
            ViewManager.instance.dataSentInCall = data;

            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
                www.SetRequestHeader(AUTHORIZATION, GetToken());

                Debug.LogWarning("<api><json> - PUT_Parent_Subscription(): " + data);
            }


            return www;
        }

        /// <summary>
        /// Sends the subscription request. Success reports 1 without parsing the response body.
        /// </summary>
        public IEnumerator WFR_PUT_Parent_Signup_Subscription(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Extends the stored request body, so dataSentInCall then holds the body, the
                // error text and the code, separated by spaces.
                ViewManager.instance.dataSentInCall += " " + data.error + " " + data.responseCode;
                // 503 passes through as 503. 403 and 422 depend on DataManager.selectMethodCode.
                // Everything else, including 401 and 402, gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        // 403 becomes 11 when selectMethodCode is true and 0 when it is false.
                        if (DataManager.selectMethodCode)
                        {
                            action(11);
                        }
                        else
                        {
                            action(0);
                        }
                        break;
                    case 422:
                        // A 422 maps to 10 only when DataManager.selectMethodCode is set.
                        // Otherwise it maps to the generic failure code 0.
                        if (DataManager.selectMethodCode)
                        {
                            action(10);
                        }
                        else
                        {
                            action(0);
                        }
                        break;

                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                // Logs data.result, the request's result state, alongside the success message.
                Debug.Log("<api> - SUCCESSFUL - PUT_Subscription " + data.result);
                action(1);
            }
        }

        /* --------------------------------------------------
         * - GET Parent Profile
         * -------------------------------------------------- */
        public UnityWebRequest GET_Parent(string id)
        {
            // The id is appended as given with no escaping. For example, id "42" gives urlServer +
            // "/parent/42".
            string urlAux = urlServer + "/parent/" + id;

            Debug.Log("<api><parent> - urlAux: " + urlAux);

            // A GET with only a download handler; no upload handler is attached.
            UnityWebRequest www = new UnityWebRequest(urlAux, "GET");
            www.downloadHandler = new DownloadHandlerBuffer();

            www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
            www.SetRequestHeader(AUTHORIZATION, GetToken());

            return www;
        }
        /// <summary>
        /// Fetches the parent profile. On success it stores the parent and children through
        /// DoParse_Parent, then reports 1.
        /// </summary>
        public IEnumerator WFR_GET_Parent(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api><parent> There was an error sending request: " + data.error + " " + data.responseCode);
                // Only 503 is reported as itself; every other failure code gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api><parent> - SUCCESSFUL - GET_Parent");
                DoParse_Parent(data.downloadHandler.text);
                action(1);
            }
        }

        /* --------------------------------------------------
        * - POST Parent Login
        * -------------------------------------------------- */
        public UnityWebRequest POST_Parent_Login(string email, string password)
        {
            // Login is a POST to urlServer + "/parent/login" and sends no Authorization header.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/login", "POST");
            // Turns off chunked transfer, so the body is sent with a known length in one piece
            // rather than in chunks. The other POST builders here that set this do the same.
            www.chunkedTransfer = false;

            // Unlike signup, the login body carries only email and password, with no deviceUid.
            ParentCredentialDTO p = new ParentCredentialDTO() { email = email, password = password };

            string data = JsonUtility.ToJson(p);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

                Debug.LogWarning("<api><json> - POST_Parent_Login(): " + email);
            }

            return www;
        }

        /// <summary>
        /// Sends the login request. On success it stores the token, the parent and, outside school
        /// mode, the children, then reports 1.
        /// </summary>
        public IEnumerator WFR_POST_Parent_Login(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // 401, 404 and 503 are passed through as their own numbers, so callers can tell a
                // rejected login from a missing account. Any other failure gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(401);
                        break;
                    case 404:
                        action(404);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFULL - POST_Parent_Login()");
                // The token is stored first and the parent second, both parsed from the same
                // response text.
                DoParse_TokenDTO(data.downloadHandler.text);
                DoParse_Parent_Login(data.downloadHandler.text);

                // Children are parsed only when DataManager.instance.FromSchool() is false. This
                // check runs after the login parent has been stored.
                if (!DataManager.instance.FromSchool())
                {
                    DataManager.instance.apiChild.DoParse_Children_From_Parent(data.downloadHandler.text);
                }

                action(1);
            }
        }

        /// <summary>
        /// When SameUserLogged reports a different user, resets three PlayerPrefs and re-detects
        /// the language. A returning user keeps their settings.
        /// </summary>
        public void ProcessUserLogged()
        {
            Debug.LogWarning("<login> = ProcessUserLogged()");
            if (!SameUserLogged())
            {
                // Resets the stored settings for the new user: the background sound key becomes 0,
                // the open child set becomes an empty string, and the pet view mode becomes "VR".
                PlayerPrefs.SetInt(DataManager.SOUND_BACKGROUND, 0);
                PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, "");
                PlayerPrefs.SetString(DataManager.MODE_VIEW_PET, "VR");
                DataManager.instance.DetectLanguage();
            }
        }
        /// <summary>
        /// Returns false when currentUsernameLogged is null or empty. Otherwise it returns whether
        /// the stored parent's email equals newUsernameLogged.
        /// </summary>
        public bool SameUserLogged()
        {
            Debug.LogWarning("<login><user> = SameUserLogged()");

            // For example, with currentUsernameLogged empty the result is false even if the emails
            // match. The stored parent is not read in that case.
            if (string.IsNullOrEmpty(currentUsernameLogged))
            {
                Debug.Log("<login><user> - New user");
                return false;
            }

            // Reads openUser.parent.email, so a parent must already be stored when
            // currentUsernameLogged is non-empty; a null parent throws here.
            if (DataManager.instance.openUser.parent.email == newUsernameLogged)
            {
                Debug.Log("<login><user> - Same user");
                return true;
            }
            else
            {
                Debug.Log("<login><user> - New user");
                return false;
            }
        }

        /* --------------------------------------------------
        * - POST Parent Logout
        * -------------------------------------------------- */
        public UnityWebRequest POST_Parent_Logout()
        {
            // Logout is a POST with no body and no Authorization header, only the content type.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/logout", "POST");
            www.chunkedTransfer = false;
            www.downloadHandler = new DownloadHandlerBuffer();

            www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

            return www;
        }

        /// <summary>
        /// Sends the logout request. It reports 1 on success and changes no local state.
        /// </summary>
        public IEnumerator WFR_POST_Parent_Logout(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Same mapping as login: 401, 404 and 503 pass through as themselves, and anything
                // else gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(401);
                        break;
                    case 404:
                        action(404);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFULL - POST_Parent_Logout()");

                action(1);
            }
        }

        /* --------------------------------------------------
         * - POST Parent ResetPassword
         * -------------------------------------------------- */
        public UnityWebRequest POST_Parent_ResetPassword(string email)
        {
            // The email is URL-encoded before it is appended to the query string.
            string urlAux = urlServer + "/parent/reset-password?email=" + Uri.EscapeDataString(email);

            // The logged URL contains the escaped email.
            Debug.Log("<api> - urlAux " + urlAux);

            // The reset request carries the email only in the query string and has no body.
            UnityWebRequest www = new UnityWebRequest(urlAux, "POST");
            www.chunkedTransfer = false;
            www.downloadHandler = new DownloadHandlerBuffer();

            www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

            return www;
        }

        /// <summary>
        /// Sends the reset-password request. The response body is not read; only the status decides
        /// the result.
        /// </summary>
        public IEnumerator WFR_Parent_ResetPassword(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // 401, 404 and 503 are passed through; other failures give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(401);
                        break;
                    case 404:
                        action(404);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFULL - POST_Parent_ResetPassword()");
                action(1);
            }
        }

        /* --------------------------------------------------
        * - POST Parent ValidateRecoveyToken
        * -------------------------------------------------- */
        public UnityWebRequest POST_Parent_ValidateRecoveyToken(string token)
        {
            // Recovery tokens are checked under urlServer + "/recovery/", not under "/parent". The
            // token is appended as given.
            string urlAux = urlServer + "/recovery/" + token;

            Debug.Log("<api><deeplink> - urlAux " + urlAux);

            UnityWebRequest www = new UnityWebRequest(urlAux, "POST");
            www.chunkedTransfer = false;
            www.downloadHandler = new DownloadHandlerBuffer();

            www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

            return www;
        }

        /// <summary>
        /// Sends the recovery-token check and reports 1 when the server accepts the token.
        /// </summary>
        public IEnumerator WFR_Parent_ValidateRecoveyToken(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // 401, 404 and 503 are passed through; other failures give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(401);
                        break;
                    case 404:
                        action(404);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFULL - POST_Parent_ValidateRecoveyToken()");
                action(1);
            }
        }

        /* --------------------------------------------------
         * - POST Parent Change_Password
         * -------------------------------------------------- */
        public UnityWebRequest POST_Parent_ChangePassword(string token, string password)
        {
            // The recovery token goes in the path, and the new password goes in the JSON body
            // built below.
            string urlAux = urlServer + "/parent/change-password/" + token;

            Debug.Log("<api> - urlAux " + urlAux);

            UnityWebRequest www = new UnityWebRequest(urlAux, "POST");
            www.chunkedTransfer = false;

            // The body holds only the password field.
            ParentPasswordDTO p = new ParentPasswordDTO() { password = password };

            string data = JsonUtility.ToJson(p);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

                // Logs only the label, not the body, so the password stays out of the log.
                Debug.LogWarning("<api> JSON - POST_Parent_ChangePassword");
            }

            return www;
        }

        /// <summary>
        /// Sends the change-password request. As with the other recovery calls, only the status
        /// decides the result.
        /// </summary>
        public IEnumerator WFR_Parent_ChangePassword(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // 401, 404 and 503 are passed through; other failures give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(401);
                        break;
                    case 404:
                        action(404);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFULL - POST_Parent_ValidateRecoveyToken()");
                action(1);
            }
        }

        /* --------------------------------------------------
         * - POST Parent (Create)
         * -------------------------------------------------- */
        public UnityWebRequest POST_Parent(Parent parent)
        {
            // Profile creation is a POST to urlServer + "/parent" with an Authorization header.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent", "POST");

            // Wrapping the parent in ParentProfileDTO limits the body to the ten profile fields
            // that DTO declares.
            ParentProfileDTO p=new ParentProfileDTO(parent);

            string data = JsonUtility.ToJson(p);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
                www.SetRequestHeader(AUTHORIZATION, GetToken());

                Debug.LogWarning("<api> JSON - POST_Parent: " + data);
            }

            return www;
        }

        /// <summary>
        /// Sends the create request. On success it stores the returned parent and children through
        /// DoParse_Parent.
        /// </summary>
        public IEnumerator WFR_POST_Parent(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // 401 becomes 41 and 503 stays 503; 402, 403, 404 and any other failure give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(41);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFUL - POST_Parent");
                DoParse_Parent(data.downloadHandler.text);
                action(1);
            }


        }
        /* --------------------------------------------------
         * - DELETE Parent
         * -------------------------------------------------- */
        public UnityWebRequest DELETE_Parent()
        {
            // A DELETE with no body. The only thing that identifies the account is the
            // Authorization token.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent", "DELETE");
            www.downloadHandler = new DownloadHandlerBuffer();

            www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
            www.SetRequestHeader(AUTHORIZATION, GetToken());

            Debug.LogWarning("<api> JSON - DELETE_Parent: ");


            return www;
        }

        /// <summary>
        /// Sends the delete request. It reports 1 on success and leaves openUser as it was.
        /// </summary>
        public IEnumerator WFR_DELETE_Parent(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                // Because a download handler was attached, the server's error body can be read
                // here and is added to the log.
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode + " " + data.downloadHandler.text);
                // Same mapping as POST_Parent: 401 becomes 41, 503 stays 503, and every other
                // failure gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(41);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                action(1);
            }
        }


        /// <summary>
        /// Carries the Obsolete attribute with its message, so any caller gets a deprecation
        /// warning at build time. The method itself still builds a complete authorized PUT.
        /// </summary>
        [Obsolete("Not used anymore, phone and carrier will not be saved. Only Token. Token will be saved on PUT_Subscription")]
        /* --------------------------------------------------
        * - PUT Parent Info Phone
        * -------------------------------------------------- */

        public UnityWebRequest PUT_Parent_PhoneInfo(ParentPhoneInfo phoneInfo)
        {
            // Phone info is sent with PUT to urlServer + "/parent/info/phone", using the
            // serialized phoneInfo as the body.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/info/phone", "PUT");

            string data = JsonUtility.ToJson(phoneInfo);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
                www.SetRequestHeader(AUTHORIZATION, GetToken());

                Debug.LogWarning("<api><json> - PUT_Parent_Personal: " + data);
            }


            Debug.Log("<api><json> - PUT_Parent_PhoneInfo: " + data);
            return www;
        }

        /// <summary>
        /// Sends the phone-info request. It reports 1 on success without reading the body.
        /// </summary>
        public IEnumerator WFR_PUT_Parent_PhoneInfo(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Only 503 is reported as itself; every other failure gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFUL - PUT_Parent_PhoneInfo");
                action(1);
            }


        }

        /* --------------------------------------------------
        * - PUT Parent Info Device
        * -------------------------------------------------- */

        public UnityWebRequest PUT_Parent_DeviceInfo(ParentDeviceInfo deviceInfo)
        {
            // Device info is sent with PUT to urlServer + "/parent/info/device", with a token
            // header like the phone-info call.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/info/device", "PUT");

            string data = JsonUtility.ToJson(deviceInfo);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
                www.SetRequestHeader(AUTHORIZATION, GetToken());

                Debug.LogWarning("<api><json> - PUT_Parent_DeviceInfo: " + data);
            }


            Debug.Log("<api><json> - PUT_Parent_DeviceInfo: " + data);
            return www;
        }

        /// <summary>
        /// Sends the device-info request. It reports 1 on success without reading the body.
        /// </summary>
        public IEnumerator WFR_PUT_Parent_DeviceInfo(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Only 503 is reported as itself; every other failure gives 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFUL - PUT_Parent_DeviceInfo");
                action(1);
            }


        }

        /* --------------------------------------------------
         * - PUT User AppInfo
         * -------------------------------------------------- */

        public UnityWebRequest PUT_User_AppInfo(UserAppInfo info)
        {
            // App info is sent with PUT to urlServer + "/parent/info/user". Unlike the phone and
            // device info calls, no Authorization header is set.
            UnityWebRequest www = new UnityWebRequest(urlServer + "/parent/info/user", "PUT");

            string data = JsonUtility.ToJson(info);
            if (!string.IsNullOrEmpty(data))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();

                www.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

                Debug.LogWarning("<api><json> - PUT_User_AppInfo: " + data);
            }


            Debug.Log("<api><json> - PUT_User_AppInfo: " + data);
            return www;
        }

        /// <summary>
        /// Sends the app-info request. It reports 1 on success without reading the response body.
        /// </summary>
        public IEnumerator WFR_PUT_User_AppInfo(UnityWebRequest data, Action<int> action)
        {
            yield return data.SendWebRequest();

            if (data.isNetworkError || data.isHttpError)
            {
                Debug.LogError("<api> There was an error sending request: " + data.error + " " + data.responseCode);
                // Only 503 is reported as itself. 401 to 404 and any other failure give 0.
                switch (data.responseCode)
                {
                    case 401:
                        action(0);
                        break;
                    case 402:
                        action(0);
                        break;
                    case 403:
                        action(0);
                        break;
                    case 404:
                        action(0);
                        break;
                    case 503:
                        action(503);
                        break;
                    default:
                        action(0);
                        break;
                }
            }
            else
            {
                Debug.Log("<api> - SUCCESSFUL - PUT_User_AppInfo");
                action(1);
            }


        }

    }
}
