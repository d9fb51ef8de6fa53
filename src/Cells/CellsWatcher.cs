using UnityEngine;

namespace Cells
{
    /// <summary>
    /// Sits on the cells container and plays soundClip each time two cells merge, which CollisionDetector
    /// signals with mixingCellsSuccess.
    /// </summary>
    public class CellsWatcher : MonoBehaviour
    {
        public AudioClip soundClip;

        AudioSource source;

        void Awake()
        {
            source = GetComponent<AudioSource>();
            if (source == null)
                source = gameObject.AddComponent<AudioSource>();
        }

        void Update()
        {
            if (CollisionDetector.mixingCellsSuccess)
            {
                CollisionDetector.mixingCellsSuccess = false;
                source.PlayOneShot(soundClip);
            }
        }
    }
}
