// Stand-in for Google Play Games (GooglePlayGames plug-in) with Unity's Social API: a local user signs in,
// saved games keep their bytes in a file beside PlayerPrefs ($MIXDEFENCE_SAVE, default ~/.mixdefence),
// leaderboards keep the best score per id (leaderboards.json there), the leaderboard/achievement screens print.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    // 활성 플랫폼 = 구글 플레이 게임즈
    public static class Social
    {
        public static ILocalUser localUser { get { return PlayGamesPlatform.Instance.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI() { PlayGamesPlatform.Instance.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { PlayGamesPlatform.Instance.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        // 활성화된 뒤에만 로그인된다 (안드로이드의 기본 플랫폼처럼)
        public void Authenticate(Action<bool> callback)
        {
            authenticated = PlayGamesPlatform.Instance.activated;
            if (callback != null)
                callback(authenticated);
        }
    }

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_Instance;
        public static PlayGamesPlatform Instance
        {
            get { return s_Instance ?? (s_Instance = new PlayGamesPlatform()); }
        }

        internal bool activated;
        readonly PlayGamesLocalUser m_User = new PlayGamesLocalUser();
        readonly ISavedGameClient m_SavedGame = new LocalSavedGameClient();

        public static PlayGamesPlatform Activate()
        {
            Instance.activated = true;
            return Instance;
        }

        public ILocalUser localUser { get { return m_User; } }

        public ISavedGameClient SavedGame { get { return m_SavedGame; } }

        // 더 높은 점수만 남긴다
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = m_User.authenticated;
            if (ok)
            {
                Dictionary<string, long> scores = LoadScores();
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                {
                    scores[board] = score;
                    File.WriteAllText(ScoresPath(), JsonConvert.SerializeObject(scores));
                }
            }
            if (callback != null)
                callback(ok);
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Debug.Log(m_User.authenticated ? "[Play Games] Achievements: none unlocked"
                                                       : "[Play Games] ShowAchievementsUI: not signed in");
        }

        public void ShowLeaderboardUI()
        {
            if (!m_User.authenticated)
            {
                UnityEngine.Debug.Log("[Play Games] ShowLeaderboardUI: not signed in");
                return;
            }
            Dictionary<string, long> scores = LoadScores();
            if (scores.Count == 0)
                UnityEngine.Debug.Log("[Play Games] Leaderboards: no scores");
            foreach (KeyValuePair<string, long> pair in scores)
                UnityEngine.Debug.Log("[Play Games] Leaderboard " + pair.Key + ": " + pair.Value);
        }

        internal static string Folder()
        {
            string dir = Environment.GetEnvironmentVariable("MIXDEFENCE_SAVE");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mixdefence");
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string ScoresPath() { return Path.Combine(Folder(), "leaderboards.json"); }

        static Dictionary<string, long> LoadScores()
        {
            string path = ScoresPath();
            if (!File.Exists(path))
                return new Dictionary<string, long>();
            return JsonConvert.DeserializeObject<Dictionary<string, long>>(File.ReadAllText(path)) ?? new Dictionary<string, long>();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata metadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    // 저장 파일: <저장 폴더>/<이름>.savedgame (없으면 빈 데이터)
    class LocalSavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        static string PathOf(ISavedGameMetadata metadata)
        {
            return Path.Combine(PlayGamesPlatform.Folder(), metadata.Filename + ".savedgame");
        }

        public void OpenWithAutomaticConflictResolution(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!PlayGamesPlatform.Instance.localUser.authenticated)
                callback(SavedGameRequestStatus.AuthenticationError, null);
            else
                callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            byte[] data;
            try
            {
                string path = PathOf(metadata);
                data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
                callback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            callback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            try
            {
                File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
                callback(SavedGameRequestStatus.InternalError, metadata);
                return;
            }
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}
