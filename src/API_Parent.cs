/*
 * Declares the serializable data shapes exchanged for parent login, registration, subscriptions,
 * phone, app and device details. They hold fields only, and Serializable lets Unity's JSON
 * serialization read and write them, including nested types and lists such as the language and
 * child fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

#region Login and Register password
[Serializable]
public class ParentCredentialDTO
{
    public string email;
    public string password;
    public string deviceUid;
}

[Serializable]
public class ParentPasswordDTO
{
    public string password;
}
#endregion

#region Register personal Data
[Serializable]
public class ParentPersonalDataDTO
{
    public string email;
    public string firstName;
    public string lastName;
    public int yearOfBirth;
    public string location;
    public bool confirmed;
    public string timezone;
    public bool receiveMarketingEmails;
    public bool receiveWeeklyEmails;
    /// <summary>
    /// LanguageDTO and ChildDTO must themselves be Serializable for these nested fields to be
    /// serialized.
    /// </summary>
    public LanguageDTO language;
    public LanguageDTO secondaryLanguage;
    public List<ChildDTO> childs;
}
#endregion

[Serializable]
public class ParentSubscriptionDTO
{
    public string email;
    public string receiptData;
    public string source;
    public string renewalType;
    public string deviceUid;

}

[Serializable]
public class Subscription
{
    /// <summary>
    /// Held as the raw string received; nothing here parses it as a date.
    /// </summary>
    public string expirationDate;
    public string reference;
    public string source;
    public int subscriptionId;
    public string type;
}

/// <summary>
/// Groups the Parent record with the access token and its token type.
/// </summary>
[Serializable]
public class ParentLogin
{
    public Parent parent;
    public string accessToken;
    public string tokenType;
}

#region Phone Info

[Serializable]
public class ParentPhoneInfo
{
    public string phone;
    public string carrierName;
    public string token;
}

#endregion

#region App Info

[Serializable]
public class UserAppInfo
{
    public string campaignName;
    public string campaignSource;
    public string campaignMedium;
    public string deviceUid;
    public string devicePlatform;
    public string deviceOsVersion;
    public string appVersion;
}

#endregion

[Serializable]
public class ParentDeviceInfo
{
    public string deviceUid;
    public string devicePlatform;
    public string deviceOsVersion;
    public string appVersion;
    public string pushToken;
    public string deviceName;
}
