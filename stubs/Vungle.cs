// Stand-in for the Vungle ads SDK: never has an ad; its events are never raised.
using System;

public class AdFinishedEventArgs : EventArgs
{
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<bool> adPlayableEvent;
    public static event Action<string> onLogEvent;

    public static void init(string strAndroidID, string strIosID, string strWinID)
    {
    }

    public static bool isAdvertAvailable() => false;
}
