using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// 구글 플레이 게임즈 (로그인, 클라우드 저장/불러오기, 리더보드, 업적)
/// </summary>
public class GoogleManager
{
    public bool isNowLogin;     //로그인 시도 끝
    public bool CloudSave;      //저장 완료
    public bool CloudLoad;      //불러오기 완료
    public bool CloudFail;      //저장/불러오기 실패

    const string m_SaveName = "MixDefenceSave";

    public void Init()
    {
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// 로그인 (MyObject.isPlatformLogin : not platform = 1, login = 2)
    /// </summary>
    public void Login()
    {
        Social.localUser.Authenticate((bool _success) =>
        {
            MyObject.myChar.isPlatformLogin = _success ? 2 : 1;
            MyObject.myChar.SavePlatform();
            isNowLogin = true;
        });
    }

    public void ReportScore(int _score, string _id, Action<bool> _callback)
    {
        Social.ReportScore(_score, _id, _callback);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// 클라우드 저장
    /// </summary>
    public void AutoSave()
    {
        CloudSave = false;
        CloudLoad = false;
        CloudFail = false;

        byte[] data = GoogleCloud.LoadFromDisk().ToBytes();
        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;

        savedGame.OpenWithAutomaticConflictResolution(m_SaveName, (SavedGameRequestStatus _status, ISavedGameMetadata _game) =>
        {
            if (_status != SavedGameRequestStatus.Success)
            {
                EndCloud(false);
                return;
            }

            savedGame.CommitUpdate(_game, data, (SavedGameRequestStatus _commit, ISavedGameMetadata _saved) =>
            {
                CloudSave = _commit == SavedGameRequestStatus.Success;
                EndCloud(CloudSave);
            });
        });
    }

    /// <summary>
    /// 클라우드 불러오기 (이 기기에 저장)
    /// </summary>
    public void AutoLoad()
    {
        CloudSave = false;
        CloudLoad = false;
        CloudFail = false;

        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;

        savedGame.OpenWithAutomaticConflictResolution(m_SaveName, (SavedGameRequestStatus _status, ISavedGameMetadata _game) =>
        {
            CloudLoad = true;

            if (_status != SavedGameRequestStatus.Success)
            {
                EndCloud(false);
                return;
            }

            savedGame.ReadBinaryData(_game, (SavedGameRequestStatus _read, byte[] _data) =>
            {
                if (_read != SavedGameRequestStatus.Success)
                {
                    EndCloud(false);
                    return;
                }

                try
                {
                    GoogleCloud cloud = GoogleCloud.FromBytes(_data);   //실패하면 CloudFail = true
                    if (!CloudFail)
                    {
                        GoogleCloud local = GoogleCloud.LoadFromDisk();
                        local.MergeWith(cloud);
                        local.SaveToDisk();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    CloudFail = true;
                }

                EndCloud(!CloudFail);
            });
        });
    }

    /// <summary>
    /// 결과 팝업은 LobbyManager.SaveLoad 가 띄운다
    /// </summary>
    void EndCloud(bool _success)
    {
        if (!_success)
        {
            CloudFail = true;
        }
        MyObject.myChar.flagCloud = true;
    }
}
