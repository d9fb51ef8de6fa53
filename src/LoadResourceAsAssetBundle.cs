/*
 * Fills a component on this GameObject, when the scene starts, with an asset fetched from
 * ABManager by bundle and asset name. Start switches on componentType: it sets an Image or
 * SpriteRenderer sprite, sets an AudioSource clip, or instantiates a prefab as a child. When
 * ABManager.GetInstance() returns null, nothing is loaded.
 */
using UnityEngine.UI;
using UnityEngine;

public class LoadResourceAsAssetBundle : MonoBehaviour {

    public ComponentType componentType;
    public string bundleName;
    public string assetName;

    public bool disableGameobjectOnLoad;

    [ConditionalHide("disableGameobjectOnLoad", true)]
    public GameObject gameObjectToDisable;

    public bool disableInstancedGO;
	void Start () {

        if (ABManager.GetInstance() != null)
        {
            switch (componentType)
            {
                case ComponentType.SpriteRenderer:
                    SetSpriteRenderer();
                    break;
                case ComponentType.AudioClip:
                    SetAudioClip();
                    break;
                case ComponentType.Image:
                    SetImage();
                    break;
                case ComponentType.GameObject:
                    InstantiateGameObject();
                    break;
            }
        }
	}

    void SetImage()
    {
        GetComponent<Image>().sprite = ABManager.GetInstance().GetSprite(bundleName, assetName);
    }

    void SetAudioClip()
    {
        AudioSource audioSource = GetComponent<AudioSource>(); // the audiosource you're going to change the clip of
        audioSource.clip = ABManager.GetInstance().GetAsset<AudioClip>(bundleName, assetName);

        // Assigning a clip does not start it, so a source that is enabled and marked play on awake
        // is started here.
        if (audioSource.enabled && audioSource.playOnAwake)
        {
            audioSource.Play();
        }
    }

    void SetSpriteRenderer()
    {
        GetComponent<SpriteRenderer>().sprite = ABManager.GetInstance().GetSprite(bundleName, assetName);
    }

    void InstantiateGameObject()
    {
        GameObject go = Instantiate(ABManager.GetInstance().GetAsset<GameObject>(bundleName, assetName), this.transform) ;
        // Resetting the local transform places the instance at this object's origin, with matching
        // orientation and unit scale.
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        if(disableGameobjectOnLoad)
            gameObjectToDisable.SetActive(false);

        if(disableInstancedGO)
            go.SetActive(false);

    }


}
