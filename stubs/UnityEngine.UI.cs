// Plain stand-in of the Unity engine's UI, ads and social parts for running these scripts without Unity:
// values are kept for the scripts to read back; it renders, shows and reports nothing.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
        /// <summary>
        /// Width is a flat 20 per character, and null or empty text gives 0. Unity measures the
        /// rendered text with its font, size and style.
        /// </summary>
        public float preferredWidth => (text ?? "").Length * 20;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Filled }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>No ad network here: never ready.</summary>
        public static bool IsReady(string strPlacement) => false;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string strID, double fProgress, Action<bool> callback);
        void ReportScore(long nScore, string strBoard, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform active until another is: its user never signs in and nothing is reported.</summary>
    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string userName => "";
        public Texture2D image => null;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string strID, double fProgress, Action<bool> callback) => callback?.Invoke(false);
        public void ReportScore(long nScore, string strBoard, Action<bool> callback) => callback?.Invoke(false);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string strID, double fProgress, Action<bool> callback) => Active.ReportProgress(strID, fProgress, callback);
        public static void ReportScore(long nScore, string strBoard, Action<bool> callback) => Active.ReportScore(nScore, strBoard, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
