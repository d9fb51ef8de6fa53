/*
 * Data model for a parent account as exchanged with the server: identity, contact preferences,
 * languages, subscription, children, promotions and school. It is marked Serializable so that
 * JsonUtility can read and write its public fields. The short constructor sets only the id, the
 * names and the access level.
 */
using System;
using System.Collections.Generic;


using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net.Http.Headers;

[System.Serializable]
public class Parent
{
    public int parentId;

    public string email;

    public string password;

    public string firstName;

    public string lastName;
    
    public int yearOfBirth;
    
    public string location;
    
    public bool confirmed;
    
    public string timezone;
    
    public bool receiveMarketingEmails;
    
    public bool receiveWeeklyEmails;

    public Language language;

    public Language secondaryLanguage;

    public Subscription subscription;

    public List<OpenChild> children;
    
    public List<ParentPromotion> promotions;
    
    public string position;
    
    public string accessLevel;

    public School school;

    public Parent() {}
    
    public Parent(int id, string fn, string ln, string al)
    {
        this.parentId = id;
        this.firstName = fn;
        this.lastName = ln;
        this.accessLevel = al;
    }
}

/// <summary>
/// A promotion is identified by its slug alone. ParentPromotion wraps it in the nested shape the
/// parent's promotions list uses.
/// </summary>
[System.Serializable]
public class Promotion
{
    public string slug;
}

[System.Serializable]
public class ParentPromotion
{
    public Promotion promotion;
}
