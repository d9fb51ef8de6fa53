/*
 * At startup, requests a fixed spoken phrase as an MPEG clip from a web text-to-speech endpoint,
 * saves the raw response bytes to a file under the persistent data path, then plays the clip
 * through the required AudioSource.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(AudioSource))]
public class AudioTTS : MonoBehaviour
{
    AudioSource m_audiosource = null;

   void Awake()
   {
      m_audiosource = GetComponent<AudioSource>();
   }

   void Start()
   {
      // Awake has already cached the AudioSource, so the coroutine can assign the clip once the
      // download finishes.
      StartCoroutine(GetAudioClip());
   }
            
   IEnumerator GetAudioClip()
   {
      using (var www = UnityWebRequestMultimedia.GetAudioClip("http://translate.google.com/translate_tts?ie=UTF-8&total=1&idx=0&textlen=32&client=tw-ob&q=¡Hola! ¡soy el companion!.&tl=Es-es", AudioType.MPEG))
      {
         yield return www.SendWebRequest();
 
         if (www.isNetworkError) {
            Debug.Log(www.error);
         }
         else {
            var clip = DownloadHandlerAudioClip.GetContent(www);
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/TESTING.wav", www.downloadHandler.data);
            Debug.Log("Saved to: "  + Application.persistentDataPath);
            m_audiosource.clip = clip;
            m_audiosource.pitch = 1.5f;
            m_audiosource.Play();
         }
      }
   }
}
