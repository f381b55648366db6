// Stand-ins for the store's services: the WelbeVel rating prompt, Google Analytics and the ad
// network. None of them reaches a server; each says what it would show or send.
using UnityEngine;

namespace WelbeVel.Common {

    public class Singleton<T> where T : new() {
        public static T Instance { get; } = new T();
    }
}

namespace WelbeVel.Rateme {

    public class RatemeHandler {
        public void ShowNow () {
            Debug.Log("Rating prompt shown");
        }
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour {
    public static GoogleAnalyticsV4 instance;

    void Awake () {
        instance = this;
    }

    public void LogEvent (string category, string action, string label, long value) {
        Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
    }
}

/// <summary>The ad network: every ad is shown and every rewarded video is watched to the end.</summary>
public static class AdNetwork {
    public static void Show (string placement, System.Action<bool> onFinished = null) {
        Debug.Log("Ad shown: " + placement);
        onFinished?.Invoke(true);
    }
}
