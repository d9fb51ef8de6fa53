/*
 * SetParameters picks where the picture comes from according to whether a bundle manager exists,
 * loads it by cardId, stores the name clip and hides the card. CardPop later shows the card,
 * overshooting to 1.2 times its size over 0.25 s and settling back over 0.15 s. Only after that
 * does it silence the companion and play the name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace K5_LVN_DCC_Scripts
{
    /// <summary>
    /// The picture card of the drawing being painted. It stays hidden until CardPop, when it pops up and
    /// says the picture's name over the companion.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public K5_LVN_DCC mainScript;
        public RawImage picture;
        public AudioSource audioSource;

        AudioClip nameClip;

        public void SetParameters(string id, string cardId, AudioClip name)
        {
            VFS vfs = new VFS();
            if (ABManager.GetInstance() != null)
            {
                vfs.useAB = true;
                vfs.AddLocation("Drawings/");
            }
            else
            {
                vfs.AddLocation("AssetBundle/K5_LVN_DCC/Drawings/");
            }

            picture.texture = vfs.Get<Texture2D>(cardId);
            nameClip = name;
            gameObject.SetActive(false);
        }

        public void CardPop()
        {
            // Activated first, since Unity can't start a coroutine on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(PopCR());
        }

        IEnumerator PopCR()
        {
            transform.localScale = Vector3.zero;
            yield return StartCoroutine(transform.ScaleAnim(Vector3.one * 1.2f, 0.25f, LERP_TYPE.EASE_OUT));
            yield return StartCoroutine(transform.ScaleAnim(Vector3.one, 0.15f, LERP_TYPE.EASE_IN));

            mainScript.StopMsgCompanion();
            audioSource.clip = nameClip;
            audioSource.Play();
        }
    }
}
