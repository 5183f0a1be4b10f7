using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The start page, the popups a player meets on Main, the message popup and the Play Games jobs,
/// each reached as the player reaches it.
/// </summary>
public class PageTests : Harness
{
    /// <summary>The first root page of a run reloads the save file, so a wanted save is written first.</summary>
    static PopupItemEnchant OpenEnchant(out CC.PlayerEquipData item)
    {
        ToMain();
        // The later check that Info.save.nGold equals 100000 - 350 relies on this gold reaching
        // the save.
        PageMain.obj.nGold = 100000;
        item = Info.CreateRandomItem(10, 0);
        Info.AddPlayerItem(item);
        PopupItemEnchant popup = (PopupItemEnchant)UIMgr.AddPage("PopupItemEnchant");
        popup.RefreshItem(item.UID);
        return popup;
    }

    /// <summary>One attempt from +nEnchant whose roll is the seed's first draw, then its animation.</summary>
    static void Enchant(PopupItemEnchant popup, CC.PlayerEquipData item, int nEnchant, int nSeed)
    {
        item.nItemEnchant = nEnchant;
        popup.RefreshItem(item.UID);
        Random.InitState(nSeed);
        popup.Enchant();
        Wait(1.2f);
    }

    [Fact]
    public void StartBarFollowsPreloadsThenLanguageThenTapToMain()
    {
        Program.Start();
        PageStart page = (PageStart)UIMgr.single;
        Wait(0.4f);
        Assert.Equal(0f, page.imgFill.fillAmount);
        // Steps 1/30 s frames until the first preload shows on the bar. The 2 s cap on Time.time
        // ends the loop even if the bar never moves, and the next assertion then fails.
        while (page.imgFill.fillAmount == 0 && Time.time < 2)
        {
            Host.Frame(1f / 30f);
        }
        // The second clip cannot finish while its tracker is off: the bar stops at 1 clip of 2.
        page.rt.enabled = false;
        Wait(2);
        Assert.Equal(0.5f, page.imgFill.fillAmount);
        Assert.Same(page, UIMgr.focused);
        page.rt.enabled = true;
        Wait(2);
        Assert.Equal(1f, page.imgFill.fillAmount);
        PopupLang lang = Assert.IsType<PopupLang>(UIMgr.focused);
        // The two pages are the start page and the language popup above it.
        Assert.Equal(2, UIMgr.listPage.Count);

        // Before a choice neither Escape nor a tap does anything.
        Host.Key(KeyCode.Escape);
        Host.Tap();
        Wait(0.1f);
        Assert.Same(lang, UIMgr.focused);
        Assert.Equal("Start", Host.strScene);

        lang.SelectLang(1);
        lang.Confirm();
        Assert.Same(page, UIMgr.focused);
        // Reloading the save proves that the language choice was written to storage.
        SaveManager.Load();
        Assert.True(Info.save.bLang);
        Assert.Equal(1, Info.save.sLang);
        Host.Tap();
        Wait(0.1f);
        Assert.Equal("Main", Host.strScene);
    }

    [Fact]
    public void DailyPaysOnceAndAdRefreshesOnceADay()
    {
        ToMain();
        PopupDaily daily = (PopupDaily)UIMgr.AddPage("PopupDaily");
        // The three daily quests must all differ.
        Assert.Equal(3, Info.save.sDailyID.Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain("DAILY", daily.textQuestTitle[i].text);
            Assert.Contains(Info.save.nDailyGoal[i].ToString(), daily.textQuestTitle[i].text);
        }

        int nCash = Info.save.nCash;
        Assert.True(Info.save.nDailyReward[0] > 0);
        // Before its goal is reached, quest 0 pays nothing, so cash stays the same.
        daily.GetReward(0);
        Assert.Equal(nCash, Info.save.nCash);
        Info.save.nDailyProg[0] = Info.save.nDailyGoal[0];
        // With progress at its goal, two calls in a row pay only once: cash ends at nCash plus one
        // nDailyReward[0].
        daily.GetReward(0);
        daily.GetReward(0);
        Assert.Equal(nCash + Info.save.nDailyReward[0], Info.save.nCash);
        // Main's cash text uses the "N0" format, with group separators.
        Assert.Contains(Info.save.nCash.ToString("N0"), PageMain.obj.textCash.text);

        // The first confirmed refresh replaces quest 0, so its progress shows 0 of its goal, and
        // it disables the button.
        daily.AdRefresh();
        ((PopupMsg)UIMgr.focused).ClickYes();
        Assert.False(Info.save.bDailyComplete[0]);
        Assert.Equal("0 / " + Info.save.nDailyGoal[0], daily.textQuestProg[0].text);
        Assert.False(daily.btnRefresh.interactable);
        Info.save.nDailyProg[1] = 3;
        // A second refresh on the same day is confirmed but changes nothing: quest 1 keeps its
        // progress of 3.
        daily.AdRefresh();
        ((PopupMsg)UIMgr.focused).ClickYes();
        Assert.Equal(3, Info.save.nDailyProg[1]);
        Assert.Same(daily, UIMgr.focused);

        // With no ad network ready the refresh is refused with a message.
        AdColony.bV4VCReady = false;
        daily.AdRefresh();
        Assert.Equal(BData.GetString("UI0150"), Assert.IsType<PopupMsg>(UIMgr.focused).textMsg.text);
        ((PopupMsg)UIMgr.focused).ClickOK();

        Host.Key(KeyCode.Escape);
        Wait(0.1f);
        Assert.Same(PageMain.obj, UIMgr.focused);
    }

    [Fact]
    public void LevelUpPaysTenCashALevelUntilNoneIsLeft()
    {
        // Levels 2 and 3 are unpaid, so two level-up popups come in order. Each pays 10 cash: 0,
        // then 10, then 20.
        Info.save.nExp = 170;
        Info.save.nLastRewardedLevel = 1;
        ToMain();
        PopupLevelUp popup = Assert.IsType<PopupLevelUp>(UIMgr.focused);
        Assert.Equal("2", popup.textLevel.text);
        popup.ClickNormal();
        Assert.Equal(10, Info.save.nCash);
        popup = Assert.IsType<PopupLevelUp>(UIMgr.focused);
        Assert.Equal("3", popup.textLevel.text);
        popup.ClickNormal();
        Assert.Equal(20, Info.save.nCash);
        Assert.Same(PageMain.obj, UIMgr.focused);
        Assert.Equal(3, Info.save.nLastRewardedLevel);
    }

    [Fact]
    public void EnchantCostsGoldAndAFailureFromFiveResetsUntilRepairedByCash()
    {
        PopupItemEnchant popup = OpenEnchant(out CC.PlayerEquipData item);
        // The price at +0 is 350 gold, which the attempt below takes from the save.
        Assert.Equal("350G", popup.textEnchantPrice.text);
        Enchant(popup, item, 0, 1);
        Assert.Equal(100000 - 350, Info.save.nGold);
        Assert.Equal(1, item.nItemEnchant);

        // Seed 10 rolls 95: a failure below +5 keeps the level and offers no repair.
        Enchant(popup, item, 4, 10);
        Assert.Equal(4, item.nItemEnchant);
        Assert.False(popup.goFail.activeSelf);

        // Seed 2 rolls 77, above the 70% of +5.
        Enchant(popup, item, 5, 2);
        Assert.Equal(0, item.nItemEnchant);
        Assert.True(popup.goFail.activeSelf);
        Assert.False(popup.goEnchant.activeSelf);
        // The repair price is 11 cash. With 10 cash the repair is refused with UI0002 and the
        // level stays 0; with 100 it restores +5 and leaves 100 - 11 = 89.
        Assert.Equal("11", popup.textRepairPrice.text);

        PageMain.obj.nCash = 10;
        popup.CallRepair(true);
        PopupMsg msg = Assert.IsType<PopupMsg>(UIMgr.focused);
        Assert.Equal(BData.GetString("UI0002"), msg.textMsg.text);
        Assert.Equal(0, item.nItemEnchant);
        msg.ClickOK();

        PageMain.obj.nCash = 100;
        popup.CallRepair(true);
        Assert.Equal(5, item.nItemEnchant);
        Assert.Equal(89, Info.save.nCash);
        Assert.True(popup.goEnchant.activeSelf);
        SaveManager.Load();
        Assert.Equal(5, Info.GetPlayerItem(item.UID).nItemEnchant);
    }

    [Fact]
    public void EnchantRepairByAdIsFreeAndEscapeCancelsThenClosesToDetail()
    {
        PopupItemEnchant popup = OpenEnchant(out CC.PlayerEquipData item);
        // Seed 2 also fails from +6. Repairing by ad (false) restores +6 without spending any
        // cash.
        Enchant(popup, item, 6, 2);
        Assert.Equal(0, item.nItemEnchant);
        popup.CallRepair(false);
        Assert.Equal(6, item.nItemEnchant);
        Assert.Equal(0, Info.save.nCash);
        Assert.True(popup.goEnchant.activeSelf);

        Enchant(popup, item, 5, 2);
        // The first Escape declines the repair: the level stays 0 and the enchant view returns.
        // The second Escape closes the popup to Main, which shows the item's detail differences.
        Host.Key(KeyCode.Escape);
        Wait(0.1f);
        Assert.Equal(0, item.nItemEnchant);
        Assert.True(popup.goEnchant.activeSelf);
        Assert.Same(popup, UIMgr.focused);

        Host.Key(KeyCode.Escape);
        Wait(0.1f);
        Assert.Same(PageMain.obj, UIMgr.focused);
        Assert.Equal(Info.GetEquipDiffDesc(item.UID, true), PageMain.obj.textDetail.Select(t => t.text));
    }

    [Fact]
    public void MessageOkClosesAndAdsGoldGoesOnToMain()
    {
        Info.save.bLang = true;
        StartGame();
        PopupMsg msg = UIMgr.GetMsg();
        msg.SetMsg("Hi");
        Assert.True(msg.goOK.activeSelf);
        Assert.False(msg.goYesNo.activeSelf);
        msg.ClickOK();
        Assert.Single(UIMgr.listPage);

        // Yes plays the ad, pays the run's gold once more, saves it and goes on to Main.
        Info.nBattleGold = 6000;
        Info.save.nGold = 100;
        // Yes adds the run's 6000 gold to 100, giving 6100. The ad result that arrives later does
        // not pay a second time.
        UIMgr.GetMsg().SetYesNo("AdsGold", "", "", "", true);
        ((PopupMsg)UIMgr.focused).ClickYes();
        Assert.Equal("Main", Host.strScene);
        Assert.Equal(6100, Info.save.nGold);
        UIMgr.OnV4VCResult(true, "", 1);
        Assert.Equal(6100, Info.save.nGold);
        Wait(0.1f);

        PageMain main = PageMain.obj;
        UIMgr.GetMsg().SetYesNo("AdsGold", "", "", "", true);
        ((PopupMsg)UIMgr.focused).ClickNo();
        // This uses Object's == operator, which is true for a destroyed object. So the old Main
        // page was destroyed, and PageMain.obj is a new one.
        Assert.True(main == null);
        Assert.NotNull(PageMain.obj);
        Assert.Equal(6100, Info.save.nGold);
        SaveManager.Load();
        Assert.Equal(6100, Info.save.nGold);
    }

    [Fact]
    public void SignInAtStart()
    {
        StartGame();
        Assert.True(GPGSMgr.single.bLogin);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void NameIsStoredAndKeptAfterSignOut()
    {
        StartGame();
        // The old stored name is set first, so the test shows that GetNameGPGS overwrites it with
        // the signed-in user's name.
        PlayerPrefs.SetString("UserName", "Old");
        string strName = GPGSMgr.single.GetNameGPGS();
        Assert.Equal(Social.localUser.userName, strName);
        Assert.Equal(strName, PlayerPrefs.GetString("UserName"));
        GPGSMgr.single.LogoutGPGS();
        Assert.False(GPGSMgr.single.bLogin);
        Assert.Equal(strName, GPGSMgr.single.GetNameGPGS());
    }

    [Fact]
    public void MainReportsTheAchievementsLevelAndStagesMeet()
    {
        Info.save.nExp = 5490;
        Info.save.stat.nMaxStage = 2;
        ToMain();
        // Only level and stage achievements are compared. The string sort puts LEVEL_10 ahead of
        // LEVEL_5.
        string[] strMet = PlayGamesPlatform.Instance.dictAchievement.Keys.Where(s => s.Contains("LEVEL") || s.Contains("STAGE")).OrderBy(s => s).ToArray();
        Assert.Equal(new[] { "ACHIEVEMENT_ID_LEVEL_10", "ACHIEVEMENT_ID_LEVEL_5", "ACHIEVEMENT_ID_STAGE_1", "ACHIEVEMENT_ID_STAGE_2" }, strMet);
        // Every reported achievement has progress 100.
        Assert.All(PlayGamesPlatform.Instance.dictAchievement.Values, f => Assert.Equal(100, f));
    }

    [Fact]
    public void ReportLeaderBoardSendsTheFourScores()
    {
        StartGame();
        Info.save.nMaxScore = 1000;
        Info.save.stat.nMaxCombo = 20;
        Info.save.stat.nMaxPerfect = 30;
        Info.save.nMaxGold = 400;
        GPGSMgr.single.ReportLeaderBoard();
        var dictScore = PlayGamesPlatform.Instance.dictScore;
        Assert.Equal(4, dictScore.Count);
        Assert.Equal(1000, dictScore["LEADERBOARD_ID_MAX_SCORE"]);
        Assert.Equal(20, dictScore["LEADERBOARD_ID_MAX_COMBO"]);
        Assert.Equal(30, dictScore["LEADERBOARD_ID_MAX_PERFECT"]);
        Assert.Equal(400, dictScore["LEADERBOARD_ID_MAX_GOLD"]);
    }

    [Fact]
    public void CloudLoadBringsTheCloudSaveBackAndClosesTheBlock()
    {
        Info.save.bLang = true;
        StartGame();
        Info.save.nGold = 500;
        // A cloud save confirms with the UI0213 message, which must be closed before loading.
        GPGSMgr.single.CloudSave();
        PopupMsg msg = Assert.IsType<PopupMsg>(UIMgr.focused);
        Assert.Equal(BData.GetString("UI0213"), msg.textMsg.text);
        msg.ClickOK();
        Info.save.nGold = 1;
        GPGSMgr.single.CloudLoad();
        Assert.Equal(500, Info.save.nGold);
        // Only the root page is left, so the blocking popup shown during the load has closed.
        Assert.Single(UIMgr.listPage);

        // Signed out the load fails: the block still closes and the save stays.
        GPGSMgr.single.LogoutGPGS();
        Info.save.nGold = 2;
        GPGSMgr.single.CloudLoad();
        Assert.Equal(2, Info.save.nGold);
        Assert.Single(UIMgr.listPage);
    }
}
