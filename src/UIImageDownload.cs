/*
 * Shows a remote image in a UI Image and caches it as a PNG under the persistent data path's
 * Resources folder. LoadImgByUrl checks the cache by file name. On a hit it loads the file at
 * once. On a miss a coroutine shows the loader, downloads the image, saves it to disk, hides the
 * loader and then loads from that same file. The texture field holds the texture currently shown,
 * and it is destroyed before a replacement is made.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Collections;

public class UIImageDownload : MonoBehaviour
{
    public GameObject loader;
    public Image imageView;
    private Texture2D texture;

    public void LoadImgByUrl(string url,string nameFile) {
        string directoryFiles = Application.persistentDataPath + "/Resources/";
        string pathToSave = directoryFiles + nameFile;
        if(!Directory.Exists(directoryFiles)) {
            Directory.CreateDirectory(directoryFiles);
        }
        Debug.LogWarning("<img> = LoadImgByUrl() [" + url + "] for " + nameFile);
        // The cache key is nameFile alone, so a different url stored under the same name reuses
        // the existing file.
        if(File.Exists(pathToSave)) {
            Debug.Log("<img> - Found in cache");
            LoadTextureFromFile(nameFile);
        } else {
            Debug.Log("<img> - Downloading");
            if(loader != null) loader.SetActive(true);
            StartCoroutine(DownloadImage(url,nameFile));
        }
    }

    IEnumerator DownloadImage(string url,string nameFile) {
        using(UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url)) {
            yield return uwr.SendWebRequest();
            // On a network or HTTP error the loader is hidden and the shown image is left
            // unchanged.
            if(uwr.isNetworkError || uwr.isHttpError) {
                Debug.Log(uwr.error);
                if(loader != null) loader.SetActive(false);
            } else {
                Texture2D textureDownloaded = DownloadHandlerTexture.GetContent(uwr);
                SaveTextureToFile(textureDownloaded,nameFile);
                if(loader != null) loader.SetActive(false);
                LoadTextureFromFile(nameFile);
            }
        }
    }

    public void LoadTextureFromFile(string nameFile) {
        byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/Resources/" + nameFile);
        if(fileData != null) {
            if(texture != null) {
                // The current sprite is destroyed only when it wraps the texture about to be
                // destroyed.
                if(imageView.sprite != null && imageView.sprite.texture == texture) Destroy(imageView.sprite);
                Destroy(texture);
            }
            // LoadImage resizes the texture to the decoded image, so this starting size is
            // replaced.
            texture = new Texture2D(1537,2048);
            texture.LoadImage(fileData);
            texture.filterMode = FilterMode.Point;// If you are dealing with a pixeled game, this will prevent the noisy image you would get otherwise.
            imageView.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
        }
    }


    /// <summary>
    /// Re-encodes the texture as PNG whatever format was downloaded, and overwrites any file with
    /// the same name.
    /// </summary>
    public void SaveTextureToFile(Texture2D texture,string fileName) {
        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "/Resources/" + fileName,bytes);
    }

}
