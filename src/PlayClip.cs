/*
 * Plays clips on a set of audio sources by index; when bundle loading is on and an ABManager
 * exists, Start first replaces each source's clip with the asset at the same index in
 * clipsAsBundles, which must be at least as long.
 */
using UnityEngine;

public class PlayClip : MonoBehaviour
{
	public AudioSource[] audioSource;
	public bool loadAsAssetBundle;
	public AssetBundleValues[] clipsAsBundles;

	private void Start()
	{
		if (loadAsAssetBundle && ABManager.GetInstance() != null)
		{
			for (int i = 0; i < audioSource.Length; i++)
			{
				audioSource[i].clip= ABManager.GetInstance().GetAsset<AudioClip>(clipsAsBundles[i].bundle, clipsAsBundles[i].assetName);
			}
		}
	}

	public void Play(int i)
	{
		audioSource[i].Play();
	}

}

[System.Serializable]
public class AssetBundleValues
{
	public string bundle;
	public string assetName;
}
