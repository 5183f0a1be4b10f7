// Stand-in for Google Play Games (sign-in, achievements, leaderboards, cloud saves): a local player,
// reports kept in memory, each saved game a file "<name>.cloud" under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool bAuth;
            public bool authenticated => bAuth;
            public string userName => Environment.GetEnvironmentVariable("GPGS_NAME") ?? "Player";
            public Texture2D image => null;
            /// <summary>
            /// Sign-in here always succeeds at once with no UI. The real Play Games sign-in can
            /// fail or be cancelled and then calls back false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                bAuth = true;
                callback?.Invoke(true);
            }
        }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        LocalUser user = new LocalUser();
        public Dictionary<string, double> dictAchievement = new Dictionary<string, double>();
        public Dictionary<string, long> dictScore = new Dictionary<string, long>();
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser => user;
        public void Authenticate(Action<bool> callback) => user.Authenticate(callback);
        public void SignOut() => user.bAuth = false;

        public void ReportProgress(string strID, double fProgress, Action<bool> callback)
        {
            if (user.bAuth) dictAchievement[strID] = fProgress;
            callback?.Invoke(user.bAuth);
        }

        // A leaderboard keeps each board's best score.
        public void ReportScore(long nScore, string strBoard, Action<bool> callback)
        {
            if (user.bAuth) dictScore[strBoard] = dictScore.TryGetValue(strBoard, out long n) ? Math.Max(n, nScore) : nScore;
            callback?.Invoke(user.bAuth);
        }

        public void ShowAchievementsUI()
        {
            // The real call opens the Play Games achievements screen; this one only logs each
            // stored progress value.
            foreach (var kv in dictAchievement) Debug.Log("Achievement " + kv.Key + ": " + kv.Value + "%");
        }

        public void ShowLeaderboardUI()
        {
            foreach (var kv in dictScore) Debug.Log("Leaderboard " + kv.Key + ": " + kv.Value);
        }

        class SavedGameClient : ISavedGameClient
        {
            class Metadata : ISavedGameMetadata
            {
                public string Filename { get; set; }
            }

            static string GetPath(ISavedGameMetadata game) => Path.Combine(Application.persistentDataPath, game.Filename + ".cloud");

            public void OpenWithAutomaticConflictResolution(string strName, DataSource eSource, ConflictResolutionStrategy eStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (Instance.user.bAuth) callback(SavedGameRequestStatus.Success, new Metadata { Filename = strName });
                else callback(SavedGameRequestStatus.AuthenticationError, null);
            }

            // A saved game never written reads as no bytes, as the service does.
            public void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
            {
                if (game == null || !Instance.user.bAuth) callback(SavedGameRequestStatus.AuthenticationError, null);
                else callback(SavedGameRequestStatus.Success, File.Exists(GetPath(game)) ? File.ReadAllBytes(GetPath(game)) : new byte[0]);
            }

            public void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] data,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (game == null || !Instance.user.bAuth)
                {
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllBytes(GetPath(game), data);
                callback(SavedGameRequestStatus.Success, game);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public enum SavedGameRequestStatus
    {
        Success = 1, AuthenticationError = -3
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            /// <summary>
            /// The builder ignores the played time and description, and Build gives an empty
            /// update. The real builder carries both into the committed metadata.
            /// </summary>
            public Builder WithUpdatedPlayedTime(TimeSpan time) => this;
            public Builder WithUpdatedDescription(string strDesc) => this;
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string strName, DataSource eSource, ConflictResolutionStrategy eStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] data,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}
