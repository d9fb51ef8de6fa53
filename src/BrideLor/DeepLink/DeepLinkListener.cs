/*
 * Passes each opened URL string to the handlers wired to a Unity event, and can keep its object
 * across scene loads.
 */
using System;
using UnityEngine;

namespace BrideLor.DeepLink {
    public class DeepLinkListener : MonoBehaviour {
        public bool dontDestroyOnLoad = true;
        public StringEvent urlOpenedEvent;
        // Start is called before the first frame update
        private void Start() {
            // DontDestroyOnLoad only works on root objects, hence the parent check.
            if (transform.parent == null && dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
        }

        public void URLOpened(string url) {
            urlOpenedEvent.Invoke(url);
        }

        [Serializable] public class StringEvent : UnityEngine.Events.UnityEvent<string> { }
    }
}
