// Stand-in for Firebase Analytics: keeps each call as a line in Sent and logs it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics;

public class Parameter
{
    internal readonly string text;

    public Parameter(string name, string value)
    {
        text = name + "=" + value;
    }

    // A float widened to double prints as the float would (0.6, not 0.6000000238418579).
    public Parameter(string name, double value) : this(name, Convert.ToString((float)value == value ? (object)(float)value : value, CultureInfo.InvariantCulture))
    {
    }
}

public static class FirebaseAnalytics
{
    public const string EventLogin = "login";
    public const string EventScreenView = "screen_view";
    public const string ParameterScreenName = "screen_name";
    public const string UserPropertySignUpMethod = "sign_up_method";
    public static readonly List<string> Sent = new List<string>();

    static void Add(string line)
    {
        Sent.Add(line);
        Debug.Log("Firebase: " + line);
    }

    /// <summary>
    /// Only records the line in Sent and logs it locally; real Firebase Analytics queues the event
    /// for upload.
    /// </summary>
    public static void LogEvent(string name, params Parameter[] parameters)
    {
        string s = "LogEvent " + name;
        foreach (Parameter p in parameters)
        {
            s += " " + p.text;
        }
        Add(s);
    }

    public static void SetUserProperty(string name, string value)
    {
        Add("SetUserProperty " + name + "=" + value);
    }

    public static void SetUserId(string id)
    {
        Add("SetUserId " + id);
    }

    public static void Reset()
    {
        Sent.Clear();
    }
}
