/*
 * Serializable shapes for an open user with token and parent, a child list, and the token whose
 * type and access fields GetToken joins into the Authorization header.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using System;

[System.Serializable]
public class OpenUser {

	public TokenDTO token;
	public Parent parent;
}

[System.Serializable]
public class OpenChilds {
	public List<ChildDTO> childs;
}

[System.Serializable]
public class TokenDTO {

	public string accessToken;
	public string tokenType;
}
