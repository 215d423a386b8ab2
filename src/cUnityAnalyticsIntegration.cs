using UnityEngine;
using UnityEngine.Cloud.Analytics; // for use analytics

public class cUnityAnalyticsIntegration : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // The SDK starts once, when this component's Start runs.
        UnityAnalytics.StartSDK("YOUR_ANALYTICS_GAME_KEY");

        Debug.Log("Analytics init");
    }
}
