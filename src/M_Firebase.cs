/*
 * Forwards game events to Firebase Analytics: screen views with their duration, button clicks by
 * name, the sign-up method, the user id and logins. Awake stores the instance in I, so other
 * scripts can reach it only once this object has been activated. The GameObject overload logs the
 * object's name.
 */
using Firebase.Analytics;
using UnityEngine;

public class M_Firebase : MonoBehaviour
{
    public static M_Firebase I;

    public void LogScreen(string screenName, float screenDuration)
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventScreenView,
            new Parameter(FirebaseAnalytics.ParameterScreenName, screenName),
            new Parameter("screen_duration", screenDuration));
    }

    public void ButtonClicked(GameObject button)
    {
        ButtonClicked(button.name);
    }

    public void ButtonClicked(string buttonName)
    {
        FirebaseAnalytics.LogEvent("button_clicked", new Parameter("button_name", buttonName));
    }

    public void SetUserProperty(string signUpMethod)
    {
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, signUpMethod);
    }

    public void SetUserId(string userId)
    {
        FirebaseAnalytics.SetUserId(userId);
    }

    public void Login()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    void Awake()
    {
        I = this;
    }
}
