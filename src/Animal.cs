/*
 * Holds the model, icon, i18n and acchievementId identifiers of one animal and its ecosystem, all
 * set once by the constructor.
 */
using UnityEngine;

public class Animal
{
	public string modelId;
	public string iconId;
	public string i18nId;
	public string acchievementId;
	public Ecosystem ecosystem;

	public Animal(string modelId, string iconId, string i18nId, string acchievementId, Ecosystem ecosystem)
	{
		this.modelId = modelId;
		this.iconId = iconId;
		this.i18nId = i18nId;
		this.acchievementId = acchievementId;
		this.ecosystem = ecosystem;
	}
}
