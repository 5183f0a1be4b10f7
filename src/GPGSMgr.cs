/*
 * Wraps Google Play Games sign-in, achievement and leaderboard reporting, and cloud save and load
 * behind one persistent Unity object. Awake keeps the first instance in the static field and
 * destroys later copies, so other code reaches it through that field across scene loads. Sign-in
 * results land in bLogin through LoginCallBackGPGS, and the two reporting methods return early
 * unless that flag is set. A cloud save or load pushes the "PopupBlock" page, then chains
 * asynchronous callbacks: open the named snapshot, then either commit bytes from SaveManager or
 * read bytes and pass them to SaveManager.
 */
using UnityEngine;

public class GPGSMgr : MonoBehaviour
{
    /// <summary>
    /// Shared instance assigned by the first Awake; it stays null until some copy of this component
    /// has awoken.
    /// </summary>
    public static GPGSMgr single;

	void Awake()
	{
		// A later copy destroys its own GameObject and returns before assignment, so the first
		// instance is never replaced.
		if( single != null )
		{
			Destroy ( gameObject ); return;
		}

		single = this;
		// Keeps the object, and with it bLogin, alive across scene changes.
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// One snapshot name is used by both CloudSave and CloudLoad, so a load reads back what the
	/// last save committed.
	/// </summary>
	string strCloud = "BeatFantasyFreeCloud";

    /// <summary>
    /// Set false by InitializeGPGS and LogoutGPGS and set to the result by LoginCallBackGPGS;
    /// CheckAchievement and ReportLeaderBoard do nothing while it is false.
    /// </summary>
    public bool bLogin { get; set; }

    /// <summary>
    /// Activate must run before Authenticate so Social.Active becomes the Play Games platform;
    /// LogoutGPGS casts Social.Active to that type and depends on this call having happened.
    /// </summary>
    public void InitializeGPGS()
    {
        bLogin = false;
        GooglePlayGames.PlayGamesPlatform.Activate();
        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(LoginCallBackGPGS);
    }

    public void LoginGPGS()
    {
        // When the user is already authenticated no request is made, so the callback does not run
        // and bLogin keeps its current value.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
    }

    public void LoginCallBackGPGS(bool result)
    {
        bLogin = result;
        // Called only for its side effect of caching the user name in PlayerPrefs; the returned
        // string is discarded.
        if(bLogin) GetNameGPGS();
    }

    public void LogoutGPGS()
    {
        // The explicit cast on the next line requires Social.Active to be PlayGamesPlatform, which
        // InitializeGPGS arranges.
        if (Social.localUser.authenticated)
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
            bLogin = false;
        }
    }

    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.image;
        }

        return null;
    }

    public string GetNameGPGS()
    {        
        if (Social.localUser.authenticated)
        {
            // Caching the name lets later calls return it while signed out.
            PlayerPrefs.SetString("UserName" , Social.localUser.userName);
            return Social.localUser.userName;
        }

        // Falls back to the last cached name, or "You" if none was ever stored.
        return PlayerPrefs.GetString("UserName", "You");
    }

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI()
    {        
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Every threshold that is met is reported at 100 on each call, including ones already
    /// unlocked, and the callbacks ignore the result. For example, nLevel 25 reports LEVEL_5,
    /// LEVEL_10 and LEVEL_20 but not LEVEL_30.
    /// </summary>
    public void CheckAchievement()
    {
        if (!bLogin) return;
        if (Info.nLevel >= 5)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_5",
                100,
                (bool success) => { return; }
            );
        }
        if (Info.nLevel >= 10)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_10",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 20)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_20",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 30)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_30",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 40)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_40",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 50)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_50",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 60)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_60",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 70)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_70",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 80)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_80",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 90)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_90",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nLevel >= 99)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_LEVEL_99",
                100,
                (bool success) => { return; }
            );
        }

        // Completion is measured against the number of keys in the matching BData dictionary; an
        // empty dictionary makes 0 >= 0 true and triggers the report.
        if (Info.nCountChar >= BData.dictUnit.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_CHAR",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountItem >= BData.dictEquip.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_ITEM",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountPet >= BData.dictPet.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_PET",
                100,
                (bool success) => { return; }
            );
        }

        // Reached as soon as at least one entry has been maxed; the ALL_MAX checks further down
        // use the full dictionary size instead.
        if (Info.nCountMaxChar >= 1)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_FIRST_MAX_CHAR",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountMaxItem >= 1)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_FIRST_MAX_ITEM",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountMaxPet >= 1)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_FIRST_MAX_PET",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountMaxChar >= BData.dictUnit.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_MAX_CHAR",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountMaxItem >= BData.dictEquip.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_MAX_ITEM",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.nCountMaxPet >= BData.dictPet.Keys.Count)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_ALL_MAX_PET",
                100,
                (bool success) => { return; }
            );
        }

        // The stage achievements form a ladder: nMaxStage 3 reports STAGE_1, STAGE_2 and STAGE_3
        // in one call.
        if (Info.save.stat.nMaxStage >= 1)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_1",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 2)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_2",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 3)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_3",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 4)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_4",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 5)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_5",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 6)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_6",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 7)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_7",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 8)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_8",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 9)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_9",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 10)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_10",
                100,
                (bool success) => { return; }
            );
        }

        if (Info.save.stat.nMaxStage >= 11)
        {
            Social.ReportProgress(
                "ACHIEVEMENT_ID_STAGE_11",
                100,
                (bool success) => { return; }
            );
        }
    }

    /// <summary>
    /// Submits all four stored best values on each call whether or not they changed; the callbacks
    /// discard the success flag.
    /// </summary>
    public void ReportLeaderBoard()
    {
        if (!bLogin) return;
        Social.ReportScore(
            (int)Info.save.nMaxScore,
            "LEADERBOARD_ID_MAX_SCORE",
            (bool obj) => { return; }
        );

        Social.ReportScore(
            (int)Info.save.stat.nMaxCombo,
            "LEADERBOARD_ID_MAX_COMBO",
            (bool obj) => { return; }
        );

        Social.ReportScore(
            (int)Info.save.stat.nMaxPerfect,
            "LEADERBOARD_ID_MAX_PERFECT",
            (bool obj) => { return; }
        );

        Social.ReportScore(
            (int)Info.save.nMaxGold,
            "LEADERBOARD_ID_MAX_GOLD",
            (bool obj) => { return; }
        );
    }

    public void CloudSave()
    {
        OpenSavedGame( strCloud, true );
    }

    public void CloudLoad()
    {
        OpenSavedGame( strCloud, false );
    }

    /// <summary>
    /// The blocking page pushed here has to be removed by a later step in the chain. bSave only
    /// picks the callback; both branches open the same snapshot with the same source and conflict
    /// strategy, which keeps the version with the longer recorded playtime.
    /// </summary>
    void OpenSavedGame(string filename, bool bSave)
    {
        UIMgr.AddPage("PopupBlock");
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;

        if(bSave)        
            savedGameClient.OpenWithAutomaticConflictResolution(filename, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
        else        
            savedGameClient.OpenWithAutomaticConflictResolution(filename, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, OnSavedLoadOpened);   
    }

    /// <summary>
    /// On success the save continues in SaveGame, which removes the block page itself on bad data
    /// or via OnSavedGameWritten; on failure the page is removed here.
    /// </summary>
    public void OnSavedGameOpened(
         GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
         GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {            
            SaveGame(game, SaveManager.GetSaveData(), System.TimeSpan.Zero);
        }
        else
        {
            UIMgr.RemoveTop();
        }
    }

    /// <summary>
    /// On success the load continues through LoadGameData, ReadBinaryData and OnSavedGameDataRead.
    /// </summary>
    public void OnSavedLoadOpened(
         GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
         GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {                        
            LoadGameData(game);
        }
        else
        {
            UIMgr.RemoveTop();
        }
    }
    
    /// <summary>
    /// The metadata handed back by the open step is what ReadBinaryData needs to find the
    /// snapshot's contents.
    /// </summary>
    void LoadGameData(GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;        
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    public void OnSavedGameDataRead(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            // The raw bytes are passed unchanged to SaveManager.GetLoadData for decoding.
            SaveManager.GetLoadData(data);            
        }
        else
        {
            // A failed read removes the block page pushed in OpenSavedGame.
            UIMgr.RemoveTop();
        }        
    }

    /// <summary>
    /// Null and zero-length data are both refused before anything is committed, so an empty payload
    /// never overwrites the stored snapshot; each refusal removes the block page.
    /// </summary>
    void SaveGame(GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game, byte[] savedData, System.TimeSpan totalPlaytime)
    {
        if (savedData == null)
        {
            UIMgr.RemoveTop();
            return;
        } 
        if(savedData.Length == 0)
        {
            UIMgr.RemoveTop();
            return;
        } 

        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;

        GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder builder;
        builder = new GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder();

        GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate updatedMetadata;
        // The played time written is the value passed in, which OnSavedGameOpened gives as
        // TimeSpan.Zero; the description records the local time of this save.
        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)            
            .WithUpdatedDescription("Saved game at " + System.DateTime.Now.ToString());
        updatedMetadata = builder.Build();
        
        // Commits metadata and bytes together; OnSavedGameWritten runs when the write finishes.
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);      
    }
    
    public void OnSavedGameWritten(
         GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
         GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {        
        // The block page is removed before checking status, so it is cleared on success and
        // failure alike; only success shows the confirmation text looked up through
        // BData.GetString.
        UIMgr.RemoveTop();
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {            
            UIMgr.GetMsg().SetMsg(BData.GetString("UI0213"));
        }
        else
        {
        }        
    }        
}
