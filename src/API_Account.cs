/*
 * Wraps the account endpoints. Logout and profile update go through the base class's POST_Generic,
 * which passes the reply text, or the status and message, to the caller's callbacks.
 * ReviewUserLogged uses SameUserLogged to reset per-user preferences when a different user signs
 * in.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class API_Account : API
{
    public static string newUsernameLogged;
    public static string currentUsernameLogged;

    public void POST_User_Logout(Action<string> onSuccess, Action<long, string> onError)
    {
        Debug.Log("<api><login> MAKING USER LOGOUT");

        POST_Generic<string>("/user/logout", "", (s) =>
        {
            onSuccess(s);
        }, onError);
    }

    public void POST_User(Account user, Action<string> onSuccess, System.Action<long, string> onError) 
    {
        // Only these six fields of the account are copied into the DTO, so only they appear in the
        // JSON body.
        AccountDTO account = new AccountDTO
        {
            schoolUserId = user.schoolUserId,
            email = user.email,
            firstName = user.firstName,
            lastName = user.lastName,
            position = user.position,
            accessLevel = user.accessLevel
        };
        string dataJson = JsonUtility.ToJson(account);

        Debug.Log("<api><account> MAKING UPDATE INFO USER");
        Debug.Log($"<api><account> JSON SENT - POST_User: {dataJson}");

        POST_Generic<string>("/user", dataJson, (s) =>
        {
            onSuccess(s);
        }, onError);
    }

    public void ReviewUserLogged()
    {
        Debug.LogWarning("<login> = ProcessUserLogged()");

        // Preferences stay as they are when the same user logs in again. Any other case clears the
        // background sound flag and the open child set, sets pet view to VR and runs language
        // detection again.
        if (!SameUserLogged())
        {
            PlayerPrefs.SetInt(DataManager.SOUND_BACKGROUND, 0); // --> Reset background sound
            PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, "");
            PlayerPrefs.SetString(DataManager.MODE_VIEW_PET, "VR");
         
            DataManager.instance.DetectLanguage();
        }
     
    }

    /// <summary>
    /// Valida se o usuário que agora está realizando o login é o mesmo que já estava logado anteriormente.
    /// </summary>
    public bool SameUserLogged()
    {
        Debug.LogWarning("<login> = SameUserLogged()");

        // With no remembered username there was no previous session, so the login counts as new.
        if (string.IsNullOrEmpty(currentUsernameLogged))
        {
            Debug.Log($"<login> - New user");

            return false;
        }
        else
        {
            if (DataManager.instance.openUser.parent.email == newUsernameLogged)
            {
                Debug.Log("<login> - Same user");
                return true;
            }
            else
            {
                Debug.Log("<login> - New user");
                return false;
            }
        }
    }
}
