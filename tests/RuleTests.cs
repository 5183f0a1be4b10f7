/*
 * Exercises the game's rule methods on Info, BData and SaveManager: level from experience, the
 * daily mission draw and its progress, item generation and stat conversion, equipment comparison
 * text, unlock checks, traits, NPC choice, saving and loading, and the language prompt. Most facts
 * write fields of Info.save directly, call one rule, and then assert on the returned value or the
 * saved state. ToMain, StartGame, Click, Wait and Host.Reset come from the Harness base and drive
 * real scenes and popups. Item and DrawUntil are local helpers that build an owned item and force
 * a wanted daily mission.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Several facts assert absolute values, such as the first item UID being 1, so each fact expects
/// to start from an untouched save.
/// </summary>
public class RuleTests : Harness
{
    /// <summary>
    /// Builds an item with chosen stat slots and roll factors and registers it, so lookups by UID
    /// such as GetEquipDiffDesc find it. CopyTo writes into the arrays the new object already
    /// holds, so the inputs must not be longer than those arrays, and shorter inputs leave the
    /// remaining slots at their defaults.
    /// </summary>
    static CC.PlayerEquipData Item(long uid, short sID, int nLevel, CC.Stat[] eStat, float[] fFactor)
    {
        var eq = new CC.PlayerEquipData { UID = uid, sID = sID, nItemLevel = nLevel };
        eStat.CopyTo(eq.eStat, 0);
        fFactor.CopyTo(eq.fFactor, 0);
        Info.AddPlayerItem(eq);
        return eq;
    }

    /// <summary>
    /// Clearing strDailyRefreshDay makes CheckNewDaily treat the day as new and draw again. The
    /// loop repeats until the wanted mission lands in a slot and returns that slot, and after 200
    /// misses the fact fails instead of looping forever.
    /// </summary>
    static int DrawUntil(CC.Daily eType)
    {
        for (var n = 0; n < 200; n++)
        {
            Info.save.strDailyRefreshDay = "";
            Info.CheckNewDaily();
            var i = System.Array.IndexOf(Info.save.sDailyID, (short)eType);
            if (i >= 0)
            {
                return i;
            }
        }
        throw new Xunit.Sdk.XunitException("never drawn: " + eType);
    }

    [Fact]
    public void CheckLevelWalksTheTableAndCapsAt99()
    {
        // Each tuple is total experience, expected level and the experience left inside that
        // level: 10 reaches level 2 exactly, so level 1 costs 10; 200 minus 10 leaves 190, of
        // which level 2 takes 160, leaving 30 at level 3. CanLevelUp must be false afterwards, so
        // no level is left pending.
        foreach (var (nExp, nLv, nCur) in new[] { (9L, 1, 9), (10L, 2, 0), (200L, 3, 30), (950L, 5, 10), (1727759L, 99, 55499) })
        {
            Info.save.nExp = nExp;
            Assert.Equal(nLv, Info.CheckLevel());
            Assert.Equal(nCur, (int)Info.nCurExp);
            Assert.False(Info.CanLevelUp());
        }
        // Experience far beyond the table still gives 99.
        Info.save.nExp = 1000000000;
        Assert.Equal(99, Info.CheckLevel());
    }

    [Fact]
    public void DailyDrawsThreeDistinctMissionsOnceADayAndOneAdRefresh()
    {
        Info.save.nExp = 400000;
        // The expected scale runs from 0 at level 1 to 1 at level 99; goals and rewards
        // interpolate between the table's min and max and are truncated by the int cast.
        var fFactor = (Info.CheckLevel() - 1) / 98f;
        // At most one mission from this group may appear among the three drawn.
        string[] group = { "eGetChar", "eGetGold", "eGetPet", "eUpgChar", "eUpgEquip", "eUpgPet" };
        // Forty redraws sample the random draw rather than trusting a single result.
        for (var n = 0; n < 40; n++)
        {
            Info.save.strDailyRefreshDay = "";
            Info.CheckNewDaily();
            Assert.False(Info.save.bDailyRefreshed);
            Assert.Equal(3, Info.save.sDailyID.Distinct().Count());
            Assert.True(Info.save.sDailyID.Count(s => group.Contains(((CC.Daily)s).ToString())) <= 1);
            for (var i = 0; i < 3; i++)
            {
                var d = BData.GetDaily(Info.save.sDailyID[i]);
                Assert.InRange(d.sID, 0, 11);
                Assert.Equal((int)(d.nNumMin + (d.nNumMax - d.nNumMin) * fFactor), Info.GetDailyNum(i));
                Assert.Equal((int)(d.nRewardMin + (d.nRewardMax - d.nRewardMin) * fFactor), Info.GetDailyReward(i));
                Assert.Equal(0, Info.GetDailyProg(i));
            }
        }
        // The same day keeps the draw and its progress.
        Info.save.nDailyProg[0] = 4;
        // strDailyRefreshDay was set by the last draw, so this call keeps the current missions.
        Info.CheckNewDaily();
        Assert.Equal(4, Info.GetDailyProg(0));
        // One ad refresh a day.
        Info.DailyRefresh();
        // The first DailyRefresh of the day redraws and clears progress; the second does nothing,
        // so progress stays at 4.
        Assert.Equal(0, Info.GetDailyProg(0));
        Assert.True(Info.save.bDailyRefreshed);
        Info.save.nDailyProg[0] = 4;
        Info.DailyRefresh();
        Assert.Equal(4, Info.GetDailyProg(0));
    }

    [Fact]
    public void DailyProgressOnTheMatchingSlotAndCheckDaily()
    {
        // Goals are set directly, so completion is judged against these values rather than the
        // table's.
        Info.save.sDailyID = new short[] { (short)CC.Daily.eKill, (short)CC.Daily.eArrive, (short)CC.Daily.eGetGold };
        Info.save.nDailyGoal = new[] { 3, 5, 100 };
        // eAdd accumulates to 2 + 2 = 4, eMax keeps the larger value 3 over 2, eOverwrite keeps
        // the last value 40, and eCoolTime is in no slot, so it changes nothing.
        Info.AddDailyProgress(CC.Daily.eKill, 2, CC.Operation.eAdd);
        Info.AddDailyProgress(CC.Daily.eKill, 2, CC.Operation.eAdd);
        Info.AddDailyProgress(CC.Daily.eArrive, 3, CC.Operation.eMax);
        Info.AddDailyProgress(CC.Daily.eArrive, 2, CC.Operation.eMax);
        Info.AddDailyProgress(CC.Daily.eGetGold, 90, CC.Operation.eOverwrite);
        Info.AddDailyProgress(CC.Daily.eGetGold, 40, CC.Operation.eOverwrite);
        Info.AddDailyProgress(CC.Daily.eCoolTime, 50, CC.Operation.eAdd);
        Assert.Equal(new[] { 4, 3, 40 }, Info.save.nDailyProg);

        // Only slot 0 has reached its goal, at 4 of 3; once it is marked in bDailyComplete
        // CheckDaily is false, and the DailyChanged preference set to 1 makes it true again.
        Assert.True(Info.CheckDaily());
        Info.save.bDailyComplete[0] = true;
        Assert.False(Info.CheckDaily());
        ObscuredPrefs.SetInt("DailyChanged", 1);
        Assert.True(Info.CheckDaily());
    }

    [Fact]
    public void DrawnGoldAndEnchantMissionsProgressFromTheirPopups()
    {
        ToMain();
        var i = DrawUntil(CC.Daily.eUpgEquip);
        var eq = Info.CreateRandomItem(1, 0);
        Info.AddPlayerItem(eq);
        Info.save.nGold = 10000;
        (UIMgr.AddPage("PopupItemEnchant") as PopupItemEnchant).RefreshItem(eq.UID);
        // With 10000 gold the enchant succeeds, raising nItemEnchant to 1 and counting once toward
        // the drawn eUpgEquip mission.
        PopupItemEnchant.obj.Enchant();
        Assert.Equal(1, eq.nItemEnchant);
        Assert.Equal(1, Info.GetDailyProg(i));

        i = DrawUntil(CC.Daily.eGetGold);
        SceneManager.LoadScene("Battle");
        // Wait lets the Battle scene finish loading before the result popup is opened.
        Wait(0.1f);
        Info.nBattleGold = 321;
        Info.nLastStat = new CC.Statistics();
        // Opening the popup with 321 battle gold is enough to record that amount as progress on
        // the gold mission.
        UIMgr.AddPage("PopupGameResult");
        Assert.Equal(321, Info.GetDailyProg(i));
    }

    [Fact]
    public void GetStatAddsHpStartHealthTraitsAndEquipment()
    {
        Info.SetPlayerUnit(1, true, 3);
        Info.save.nStartItem[0] = 2;
        Info.save.nStartItem[1] = 4;
        Info.AddTrait(CC.Trait.eTrait03, false);     // +5 HP
        Info.AddTrait(CC.Trait.eTrait20, false);     // +1 eRAtk
        var eq = Info.CreateRandomItem(1, 0);
        Info.AddPlayerItem(eq);
        Info.save.nEquipItem[0] = eq.UID;
        var stat = Info.GetStat(1);
        // Expected totals are written as sums of terms so that each source stays visible;
        // eBStartH, for example, is 4 * 5 + 50, tying it to nStartItem[1] = 4.
        Assert.Equal(3 * 12 + 110 + 5 * 3 + 5, (float)stat[(int)CC.Stat.eBHP]);
        Assert.Equal(10 + 1 * 3, (float)stat[(int)CC.Stat.eBMisFeRe]);
        Assert.Equal(9, (float)stat[(int)CC.Stat.eBAtk]);
        Assert.Equal(5, (float)stat[(int)CC.Stat.eBComb1]);
        Assert.Equal(4 * 5 + 50, (float)stat[(int)CC.Stat.eBStartH]);
        // The equipped item's main stat at enchant 0 plus the +1 from eTrait20.
        Assert.Equal(Info.GetStatConvert(eq, 0, 0) + 1, (float)stat[(int)CC.Stat.eRAtk]);
    }

    [Fact]
    public void CreateRandomItemWeaponFirstDistinctStatsLevelByGrade()
    {
        // The first item ever created is a weapon with eRAtk as its main stat, and it takes UID 1.
        var eq = Info.CreateRandomItem(20, 3);
        Assert.Equal(CC.Equip.eWeapon, BData.GetEquip(eq.sID).eType);
        Assert.Equal(CC.Stat.eRAtk, eq.eStat[0]);
        Assert.Equal(1, eq.UID);
        Info.AddPlayerItem(eq);
        var setType = new System.Collections.Generic.HashSet<CC.Equip>();
        for (var n = 0; n < 40; n++)
        {
            // Grades cycle 0 to 3; each grade adds 0, 1, 3 or 5 levels and has grade + 1 distinct
            // stats, and the stats after the main one come from GetAvailableStat for that
            // equipment type.
            var byGrade = (byte)(n % 4);
            eq = Info.CreateRandomItem(7, byGrade);
            Assert.Equal(2 + n, eq.UID);
            Assert.Equal(7 + new[] { 0, 1, 3, 5 }[byGrade], eq.nItemLevel);
            var e = BData.GetEquip(eq.sID);
            setType.Add(e.eType);
            var listStat = eq.eStat.Where(s => s != CC.Stat.eNone).ToList();
            Assert.Equal(byGrade + 1, listStat.Distinct().Count());
            Assert.All(listStat.Skip(1), s => Assert.Contains(s, Info.GetAvailableStat(e.eType)));
        }
        // Forty draws cover four equipment types, and 41 items leave ItemUID at 41.
        Assert.Equal(4, setType.Count);
        Assert.Equal(41, Info.save.ItemUID);
    }

    [Fact]
    public void StatConvertFollowsEnchantAndSellPrice()
    {
        var eq = Item(1, 1, 9, new[] { CC.Stat.eRAtk, CC.Stat.eCrRate, CC.Stat.eNone }, new[] { 0.5f, 0.5f, 0.9f });
        // eRAtk 2..4 → 60..100, rounded: 10.7 at +0, 16.09 at +6.
        Assert.Equal(11, Info.GetStatConvert(eq, 0, 0));
        Assert.Equal(16, Info.GetStatConvert(eq, 0, 6));
        // eCrRate, not rounded: 1.9 + 1.9 * 0.5.
        Assert.Equal(2.85f, Info.GetStatConvert(eq, 1, 0), 3);
        // The slot holding eNone converts to 0.
        Assert.Equal(0, Info.GetStatConvert(eq, 2, 0));
        eq.nItemEnchant = 6;
        // With nItemEnchant at 6, GetStatEquip reports the same 16 as the conversion at +6.
        Assert.Equal(16, Info.GetStatEquip(1)[(int)CC.Stat.eRAtk]);
        // 180 * (0.5 + 1.0 * 0.5): the empty slot's factor is not counted.
        Assert.Equal(180, Info.GetEquipSellPrice(1));
    }

    [Fact]
    public void EquipDiffDescComparesWithTheEquippedItem()
    {
        var strAtk = Info.GetStatName(CC.Stat.eRAtk);
        var a = Item(1, 1, 0, new[] { CC.Stat.eRAtk, CC.Stat.eCrRate }, new[] { 0f, 1f });
        Item(2, 1, 0, new[] { CC.Stat.eRAtk, CC.Stat.eScore }, new[] { 1f, 0.4f });
        // Nothing equipped: values only, no diff.
        var str = Info.GetEquipDiffDesc(2, true);
        // Index 2 holds the main stat line, index 0 the secondary names marked with ◈, and index 1
        // their values.
        Assert.Equal("5 " + strAtk, str[2]);
        Assert.Equal("◈" + Info.GetStatName(CC.Stat.eScore), str[0]);
        Assert.DoesNotContain("(", str[1]);

        Info.save.nEquipItem[0] = 1;
        str = Info.GetEquipDiffDesc(2, true);
        // Item 1's eRAtk at factor 0 is 2 lower than item 2's 5, which shows as a rise of 2.
        Assert.Contains("5 " + strAtk + " <size='30'>▲(+2)</size>", str[2]);
        Assert.Contains(Info.GetStatName(CC.Stat.eCrRate), str[0]);
        Assert.Matches("^<color='#64FF00'>1.5%▲\\(\\+1.5%\\)</color>\n<color='#F3235B'>0%▼\\(-2.2%\\)</color>$", str[1]);
        // The overload taking the item itself shows no rises and marks its values with "(-)".
        Assert.All(Info.GetEquipDiffDesc(a), s => Assert.DoesNotContain("▲", s));
        Assert.Contains("(-)", Info.GetEquipDiffDesc(a)[1]);

        // A ring has no main line.
        Item(3, 5, 0, new[] { CC.Stat.eCrRate, CC.Stat.eEvade }, new[] { 0f, 0f });
        str = Info.GetEquipDiffDesc(3, true);
        Assert.Equal("", str[2]);
        // Both of the ring's stats go to the secondary lines, one line each.
        Assert.Equal(2, str[0].Split('\n').Length);
    }

    [Fact]
    public void CheckUnlockEachKind()
    {
        (CC.Lock, int, int)[] arr =
        {
            (CC.Lock.ePetOwn, 1, 0), (CC.Lock.eCharOwn, 2, 0), (CC.Lock.ePetMaxLv, 1, 0), (CC.Lock.eCharMaxLv, 2, 0),
            (CC.Lock.eCountMaxLvPet, 1, 0), (CC.Lock.eCountMaxLvChar, 1, 0), (CC.Lock.eCountAllChar, 1, 0),
            (CC.Lock.eCountAllPet, 1, 0), (CC.Lock.eMaxScore, 1000, 0), (CC.Lock.eStartItem, 2, 3),
        };
        // Every requirement is set just below its threshold here and just at it below: level 9
        // against 10, score 999 against 1000, start item 2 at 2 against 3.
        Info.SetPlayerPet(1, false, 9);
        Info.SetPlayerUnit(2, false, 9);
        Info.save.nMaxScore = 999;
        Info.save.nStartItem[2] = 2;
        Assert.All(arr, x => Assert.False(Info.CheckUnlock(x.Item1, x.Item2, x.Item3), x.Item1.ToString()));
        Assert.False(Info.CheckUnlockUnit(1));
        Info.SetPlayerPet(1, true, 10);
        Info.SetPlayerUnit(2, true, 10);
        Info.save.nMaxScore = 1000;
        Info.save.nStartItem[2] = 3;
        Assert.All(arr, x => Assert.True(Info.CheckUnlock(x.Item1, x.Item2, x.Item3), x.Item1.ToString()));
        Assert.True(Info.CheckUnlockUnit(1));
        // Only one unit is owned, so a count of two fails.
        Assert.False(Info.CheckUnlock(CC.Lock.eCountAllChar, 2));
        Assert.True(Info.CheckUnlock(CC.Lock.eAccountLv, 99));
        // eNone needs nothing, so it always passes.
        Assert.True(Info.CheckUnlock(CC.Lock.eNone, 0));
    }

    [Fact]
    public void AddTraitCostMaxAndStatSum()
    {
        Info.save.nTrait = 5;
        Assert.True(Info.AddTrait(CC.Trait.eTrait03));
        Assert.True(Info.AddTrait(CC.Trait.eTrait03, false));
        // The call without false spent one of the five points and the call with false spent none;
        // the new total is written to PlayerPrefs as well.
        Assert.Equal(4, Info.save.nTrait);
        Assert.Equal(4, PlayerPrefs.GetInt("Trait", 0));
        Assert.True(Info.AddTrait(CC.Trait.eRangers));
        // A second eRangers is refused and costs nothing.
        Assert.False(Info.AddTrait(CC.Trait.eRangers));
        Assert.Equal(3, Info.save.nTrait);
        Info.AddTrait(CC.Trait.eTrait04, false);
        var stat = Info.GetTraitStat();
        Assert.Equal(10f, stat[(int)CC.Stat.eBHP]);
        Assert.Equal(0.5f, stat[(int)CC.Stat.eCrRate]);
        // Two ranks of eTrait03 at +5 give 10 HP, and with 0.5 crit the sum is 10.5, so no other
        // stat is touched.
        Assert.Equal(10.5f, stat.Sum());
    }

    [Fact]
    public void GetBeatNpcHighestReachableUnbeaten()
    {
        Info.save.nMaxScore = 999;
        // Score 999 reaches no NPC; 5000 reaches NPC 1, the highest one reachable, and after it is
        // beaten the next lower unbeaten one, 0, is chosen, until none is left.
        Assert.Equal(-1, Info.GetBeatNPC());
        Info.save.nMaxScore = 5000;
        Assert.Equal(1, Info.GetBeatNPC());
        Info.save.listBeatNPC.Add(1);
        Assert.Equal(0, Info.GetBeatNPC());
        Info.save.listBeatNPC.Add(0);
        Assert.Equal(-1, Info.GetBeatNPC());
    }

    [Fact]
    public void SaveLoadRoundTripAndFreshWithoutFile()
    {
        var save = Info.save;
        save.bLang = true;
        save.sLang = 1;
        save.nGold = 1234;
        save.nExp = 200;
        var eq = Info.CreateRandomItem(5, 2);
        Info.AddPlayerItem(eq);
        Info.SetPlayerPet(1, true, 4);
        Info.AddTrait(CC.Trait.eTrait05, false);
        SaveManager.Save();
        Info.save = new CC.SaveData();
        // nLevel is zeroed so that Load must recompute it: 200 experience gives level 3 with 30
        // left over, as in the level table fact.
        Info.nLevel = 0;
        SaveManager.Load();
        save = Info.save;
        Assert.True(save.bLang);
        Assert.Equal(1, save.sLang);
        Assert.Equal(1234, save.nGold);
        Assert.Equal(eq.eStat, save.dictEquip[eq.UID].eStat);
        Assert.Equal(eq.fFactor, save.dictEquip[eq.UID].fFactor);
        Assert.Equal(4, save.dictPet[1].nLevel);
        Assert.Equal(1, save.dictTrait[CC.Trait.eTrait05]);
        Assert.Equal(3, (int)Info.nLevel);
        Assert.Equal(30, (int)Info.nCurExp);

        File.Delete(Path.Combine(Application.persistentDataPath, "save.json"));
        // Without save.json Load starts a blank save at level 1.
        SaveManager.Load();
        Assert.Equal(0, Info.save.nGold);
        Assert.Empty(Info.save.dictEquip);
        Assert.Equal(1, (int)Info.nLevel);
    }

    [Fact]
    public void LanguageChosenInOneRunIsNotAskedInTheNext()
    {
        StartGame();
        Assert.IsType<PopupLang>(UIMgr.focused);
        Click("PopupLang.SelectLang", "1");
        Click("PopupLang.Confirm");
        Assert.Single(UIMgr.listPage);

        // The next process reads the save before the Start scene.
        Host.Reset();
        Info.save = new CC.SaveData();
        SaveManager.Load();
        StartGame();
        // The saved language choice skips PopupLang, so only PageStart is shown.
        Assert.Single(UIMgr.listPage);
        Assert.IsType<PageStart>(UIMgr.focused);
        Assert.Equal(1, Info.save.sLang);
    }
}
