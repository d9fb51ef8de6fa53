/*
 * Serializable shapes for school login data: a user pairs an Account with a TokenDTO, a login
 * carries the account plus token fields, and AccountDTO holds profile fields.
 */
using SimpleJSON;
using UnityEngine;
using System;
using Firebase.Analytics;
using UnityEngine.Networking;

[Serializable]
public class SchoolUser {

    public Account account;
    public TokenDTO token;
}

[Serializable]
public class AccountLogin {

    public Account schoolUser;
    public string accessToken;
    public string tokenType;
}

[Serializable]
public class AccountDTO {

    public long schoolUserId;

    public string email;
    public string firstName;
    public string lastName;
    public string position;
    public string accessLevel;
}
