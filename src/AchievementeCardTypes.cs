/*
 * Serializable holder that splits achievement cards into unique and composed lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class AchievementeCardTypes
{
	public List<ACUnique> unique;
	public List<ACComposed> composed;
}
