// Stand-in for the ad service (UnityEngine.Advertisements): it shows no ad and reports every ad
// as watched to the end, unless a test sets Result. Not game logic.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; internal set; }
        /// <summary>Placements shown, in order.</summary>
        public static System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
        /// <summary>What every ad reports; Engine.Reset sets it back to Finished.</summary>
        public static ShowResult Result = ShowResult.Finished;
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static void Show(string placementId, ShowOptions options = null)
        {
            Shown.Add(placementId);
            options?.resultCallback?.Invoke(Result);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IScore { }
    public interface IAchievement { }
}
