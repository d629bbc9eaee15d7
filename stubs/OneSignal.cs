// Stand-in for the OneSignal push SDK: the host delivers notifications to the registered handlers.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OneSignal
{
    public enum LOG_LEVEL { NONE, VERBOSE }
    public enum OSInFocusDisplayOption { None }
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    static NotificationReceived received;
    static NotificationOpened opened;

    public class Builder
    {
        NotificationReceived r;
        NotificationOpened o;

        public Builder HandleNotificationReceived(NotificationReceived handler)
        {
            r = handler;
            return this;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            o = handler;
            return this;
        }

        public Builder InFocusDisplaying(OSInFocusDisplayOption option) => this;

        public void EndInit()
        {
            received = r;
            opened = o;
            Debug.Log("OneSignal: initialized");
        }
    }

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
    }

    public static Builder StartInit(string appId) => new Builder();

    public static void SendTag(string key, string value)
    {
        Tags[key] = value;
        Debug.Log("OneSignal: tag " + key + "=" + value);
    }

    public static void Deliver(Dictionary<string, object> additionalData, bool opened)
    {
        OSNotification n = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } };
        Debug.Log("OneSignal: notification " + (opened ? "opened" : "received"));
        if (opened)
            OneSignal.opened?.Invoke(new OSNotificationOpenedResult { notification = n });
        else
            received?.Invoke(n);
    }

    public static void Reset()
    {
        received = null;
        opened = null;
        Tags.Clear();
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string Serialize(object obj) => JsonSerializer.Serialize(obj, options);
    }
}
