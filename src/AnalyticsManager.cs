using UnityEngine;

/// <summary>
/// Singleton that forwards screen, event, timing and social hits to the assigned GoogleAnalyticsV3
/// component.
/// </summary>
public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
    
    public enum Screens
    {
        mainMenu
    };
    
    /// <summary>
    /// Every Log method uses this without a null check, so it must be assigned before any call.
    /// </summary>
    public GoogleAnalyticsV3 googleAnalytics;

    void Awake()
    {
    }

    protected override void Destroy() 
    {
    }

    public void LogScreen(string screenName)
    {
        googleAnalytics.LogScreen(screenName);
    }
    
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, float value = 0)
    {        
        // The cast drops the fraction toward zero, so a value of 2.9 is sent as 2; LogTiming does
        // the same with its interval.
        googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, (long)value);
    }

    public void LogTiming(string timingCategory, float timingInterval, string timingName, string timingLabel)
    {
        googleAnalytics.LogTiming(timingCategory, (long)timingInterval, timingName, timingLabel);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        googleAnalytics.LogSocial(socialNetwork, socialAction, socialTarget);
    }
}
