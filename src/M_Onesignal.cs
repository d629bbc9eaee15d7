/*
 * Sets up OneSignal push notifications when the scene starts and writes each received or opened
 * notification, serialized to JSON, into the on-screen log kept by M_Response. Both handlers are
 * registered on the init builder before EndInit completes it. SendTag passes a key and value
 * straight to the SDK.
 */
using OneSignalPush.MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class M_Onesignal : MonoBehaviour
{
    static OneSignal.NotificationReceived _notificationReceivedDelegate;
    static OneSignal.NotificationOpened _notificationOpenedDelegate;
    void Start()
    {
        //setting
        OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);
        // The handlers have to be chained before EndInit. With in-focus display set to None, the
        // SDK does not display a notification that arrives while the app is in front.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
            .EndInit();
    }
    private static void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        Dictionary<string, object> additionalDataDictionary = payload.additionalData;
        // Only notifications that carry additional data are logged here. Others pass without
        // output.
        if (additionalDataDictionary != null)
        {
            M_Response.I.Print("[HandleNotificationReceived] message , additionalData: " + Json.Serialize(additionalDataDictionary));
        }
    }

    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        M_Response.I.Print(" Json.Serialize(result) as string;" + Json.Serialize(result));

        Dictionary<string, object> additionalDataDictionary = result.notification.payload.additionalData;
        if (additionalDataDictionary != null)
        {
            M_Response.I.Print("[HandleNotificationOpened] message , additionalData: " + Json.Serialize(additionalDataDictionary));
        }
    }

    public static void SendTag(string key, string value)
    {
        OneSignal.SendTag(key, value);
    }
}
