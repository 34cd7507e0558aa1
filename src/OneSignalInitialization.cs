/*
 * When this component starts, it initializes OneSignal push notifications with an app ID, a Google
 * project number and a static notification callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneSignalInitialization : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }

}
