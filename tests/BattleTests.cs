using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The Battle scene as the game loads it from Main: notes, taps, lane objects, monsters, the hero
/// and the result popup, joined by PageBattle.
/// </summary>
public class BattleTests : Harness
{
    const float FRAME = 1 / 30f;

    /// <summary>Main, then the Battle scene with the given hero, run until the rhythm is ready.</summary>
    static PageBattle Battle(short sUnit = 0)
    {
        ToMain();
        Info.save.sEquipUnit = sUnit;
        SceneManager.LoadScene("Battle");
        Wait(0.6f);
        return PageBattle.obj;
    }

    static int Adj(CC.Adj eAdj) => Info.nAdjCount[(int)eAdj];

    static LineObject NewLine(CC.LineObj eObj, CC.Position ePos, short sID, float fPow = 0)
    {
        LineObject o = Object.Instantiate(Resources.Load<GameObject>("UI/LineObject"), PageBattle.obj.transform).GetComponent<LineObject>();
        o.SetObject(eObj, ePos, sID, fPow);
        return o;
    }

    static NoteElt NewNote() => Object.Instantiate(Resources.Load<GameObject>("UI/NoteElt"), PageBattle.obj.transform).GetComponent<NoteElt>();

    static LineObject[] Projectiles() => Object.FindObjectsOfType<LineObject>().Where(o => o.eObj == CC.LineObj.eProjectile && !(o is Unit)).ToArray();

    static void Item(CC.Special eItem) => PageBattle.obj.LineApproach(NewLine(CC.LineObj.eLineItem, PageBattle.obj.player.ePos, (short)eItem));

    [Fact]
    public void NotesResolveByAutoPlayOrAreMissed()
    {
        Info.bAutoPlay = true;
        PageBattle page = Battle();
        Wait(5);
        Assert.True(Adj(CC.Adj.ePerfect) >= 5);
        Assert.Equal(0, Adj(CC.Adj.eMiss));
        Assert.True(Info.nBattleScore > 0);

        Info.bAutoPlay = false;
        int nScore = Info.nBattleScore;
        Wait(3);
        Assert.True(Adj(CC.Adj.eMiss) > 0);
        Assert.Equal(nScore, (int)Info.nBattleScore);
        Assert.Equal("0", page.textCombo.text);
    }

    [Fact]
    public void TapsTimedToNotesScorePerfectAndCoolAndDamageTheTarget()
    {
        PageBattle page = Battle();
        int nHit = 0;
        for (int i = 0; i < 900 && nHit < 6; i++)
        {
            Wait(FRAME);
            NoteElt note = Object.FindObjectsOfType<NoteElt>().OrderBy(o => Mathf.Abs(o.fPos - o.nMax)).FirstOrDefault();
            if (note == null || page.Target == null || note.bLeft || note.bRight) continue;
            // Even hits aim at Perfect, odd ones at Cool; the tap is judged on the next frame's Update.
            float fGap = Mathf.Abs(note.fPos - note.nMax);
            CC.Adj eAdj = nHit % 2 == 0 ? CC.Adj.ePerfect : CC.Adj.eCool;
            bool bIn = eAdj == CC.Adj.ePerfect ? fGap <= Info.NOTE_PERFECT : fGap > Info.NOTE_PERFECT && fGap <= Info.NOTE_COOL;
            if (!bIn) continue;

            Monster mon = page.Target;
            float fHP = mon.fHP;
            int nCount = Adj(eAdj), nExp = Info.nBattleExp;
            Host.Tap();
            Wait(FRAME);
            Assert.Equal(nCount + 1, Adj(eAdj));
            // A killed monster comes back from the pool as the next one, at full health.
            Assert.True(page.Target == null ? Info.nBattleExp > nExp : mon.fHP < fHP);
            nHit++;
        }
        Assert.Equal(6, nHit);
    }

    [Fact]
    public void LineObjectReportsItsArrivalOnce()
    {
        PageBattle page = Battle();
        Info.save.sDailyID = new short[] { (short)CC.Daily.eEvadeTime, (short)CC.Daily.eGetChar, (short)CC.Daily.eGetPet };
        Info.save.nDailyProg = new int[3];
        Player player = page.player;
        float fHP = player.fHP;

        LineObject proj = NewLine(CC.LineObj.eProjectile, player.ePos, -1, 7);
        for (int i = 0; i < 5; i++) proj.NextTurn(Info.BASIC_DIST);
        Wait(0.3f);
        Assert.Equal(fHP, player.fHP);
        proj.NextTurn(Info.BASIC_DIST);
        Assert.Equal(proj.fMaxDist, proj.fDist);
        // Every move's tween ends and a further turn all see the end; only one report hits.
        Wait(0.3f);
        proj.NextTurn(Info.BASIC_DIST);
        Assert.Equal(fHP - 7, player.fHP);
        Assert.False(proj.gameObject.activeSelf);

        LineObject side = NewLine(CC.LineObj.eProjectile, CC.Position.eLeft, -1, 7);
        for (int i = 0; i < 7; i++) side.NextTurn(Info.BASIC_DIST);
        Assert.Equal(fHP - 7, player.fHP);
        Assert.False(side.gameObject.activeSelf);
        Assert.Equal(1, Info.save.nDailyProg[0]);
    }

    [Fact]
    public void MonsterApproachesFiresItsPatternAndFreezes()
    {
        PageBattle page = Battle();
        Monster mon = Object.FindObjectsOfType<Monster>().Single();
        // Skill 1: projectiles on "1", "2", "3", "13", "0", "2", one step every third turn; drawn
        // again until its lanes are flipped, so that "1" is the right lane as CalcProj reads it.
        for (int i = 0; i < 20 && (i == 0 || !mon.CalcProj()[CC.Position.eRight].Contains(7)); i++) mon.SetCharacter(1, false, 0);
        Assert.Contains(7, mon.CalcProj()[CC.Position.eRight]);
        mon.NextTurn(Info.BASIC_DIST);
        Assert.Equal((float)Info.BASIC_DIST, mon.fDist);
        for (int i = 0; i < 3; i++) mon.NextTurn(Info.BASIC_DIST);
        Assert.Null(page.Target);
        mon.NextTurn(Info.BASIC_DIST);
        Assert.Same(mon, page.Target);
        Assert.Equal(Monster.State.eBattle, mon.eState);

        mon.NextTurn(Info.BASIC_DIST);
        mon.NextTurn(Info.BASIC_DIST);
        Assert.Empty(Projectiles());
        mon.NextTurn(Info.BASIC_DIST);
        LineObject first = Assert.Single(Projectiles());
        Assert.Equal(CC.Position.eRight, first.ePos);
        Assert.Equal(mon.fPow, first.fPow);
        for (int i = 0; i < 9; i++) mon.NextTurn(Info.BASIC_DIST);
        LineObject[] proj = Projectiles();
        Assert.Equal(new[] { 2, 1, 2 }, new[] { CC.Position.eLeft, CC.Position.eCenter, CC.Position.eRight }.Select(e => proj.Count(o => o.ePos == e)));

        // Frozen turns from the page: the next two steps ("0", "2") wait and nothing moves.
        Item(CC.Special.eFreeze);
        Assert.True(page.GetFreeze() > 0);
        NoteElt note = NewNote();
        for (int i = 0; i < 6; i++) page.MissNote(note);
        Assert.Equal(5, Projectiles().Length);
        Assert.All(Projectiles(), o => Assert.Equal(0, o.fDist));
        while (page.GetFreeze() > 0) page.MissNote(note);
        for (int i = 0; i < 6; i++) page.MissNote(note);
        Assert.Contains(Projectiles(), o => o.fDist > 0);
        Assert.Equal(2, Projectiles().Count(o => o.ePos == CC.Position.eCenter));

        // Reused for a new monster, it enters battle again when it reaches the end.
        mon.SetCharacter(2, false, 0);
        Assert.Equal(Monster.State.eMoving, mon.eState);
        for (int i = 0; i < 5; i++) mon.NextTurn(Info.BASIC_DIST);
        Assert.Equal(Monster.State.eBattle, mon.eState);
    }

    [Fact]
    public void PlayerTakesDamageMovesLanesAndFillsTheSkillGauge()
    {
        PageBattle page = Battle(14);
        Player player = page.player;
        Assert.Equal(3, player.fSkillMax);
        player.DoPerfect();
        player.DoPerfect();
        Assert.Equal(2, player.fSkillGauge);
        Assert.Equal(0, player.nRemain);
        player.DoPerfect();
        Assert.Equal(0, player.fSkillGauge);
        Assert.Equal(4, player.nRemain);
        page.MissNote(NewNote());
        Assert.Equal(3, player.nRemain);

        player.MoveTo(true);
        Assert.Equal(CC.Position.eLeft, player.ePos);
        player.MoveTo(true);
        Assert.Equal(CC.Position.eLeft, player.ePos);
        player.MoveTo(false);
        player.MoveTo(false);
        player.MoveTo(false);
        Assert.Equal(CC.Position.eRight, player.ePos);

        float fMax = player.fMaxHP;
        Assert.False(player.SetDamage(10));
        Assert.Equal(fMax - 10, player.fHP);
        player.SetDamage(-50, false);
        Assert.Equal(fMax, player.fHP);
        // Death at 0; the escape skill brings the hero back at half health, each time.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(player.SetDamage(fMax));
            Assert.Equal(0, player.fHP);
            Assert.False(player.SetDamage(1));
            page.OnPlayerSkill(14);
            Assert.Equal(fMax * 0.5f, player.fHP);
            Assert.True(player.gameObject.activeSelf);
        }
    }

    [Fact]
    public void RunEndsInResultWithTotalsChestsAndBackToMain()
    {
        PageBattle page = Battle();
        Info.save.nGold = 100;
        Info.save.stat.nMaxPerfect = 1000;
        Info.bAutoPlay = true;
        Wait(4);
        Info.bAutoPlay = false;
        for (int i = 0; i < 300 && !(UIMgr.focused is PopupGameResult); i++) Wait(1);

        PopupGameResult popup = Assert.IsType<PopupGameResult>(UIMgr.focused);
        Assert.Equal(0, page.player.fHP);
        Assert.True(Info.fPlayTime > 10);
        Assert.True(Adj(CC.Adj.eMiss) > 0);
        Assert.Equal(Enumerable.Range(0, 5).Select(i => Info.nAdjCount[i].ToString()), Info.nLastStat.nAdj.Select(n => n.ToString()));
        Assert.True(Info.nLastStat.nMaxCombo >= 5);
        Assert.Equal(Info.nLastStat.nMaxCombo, Info.save.stat.nMaxCombo);
        Assert.True(Info.bNewRecordCombo);
        Assert.False(Info.bNewRecordPerfect);
        Assert.Equal(1000, Info.save.stat.nMaxPerfect);
        Assert.Equal((int)Info.nBattleExp, (int)Info.save.nExp);
        Wait(1);
        Assert.Equal(100 + Info.nBattleGold, (int)Info.save.nGold);
        Assert.DoesNotContain(popup.btnChest, b => b.interactable);

        // Two cleared bosses: two chests, their items credited, opened one by one, then Main.
        Info.nLastStat.nBoss = 2;
        int nEquip = Info.save.dictEquip.Count;
        popup = (PopupGameResult)UIMgr.AddPage("PopupGameResult");
        Assert.Equal(new[] { true, true, false }, popup.btnChest.Select(b => b.interactable));
        Assert.Equal(nEquip + 2, Info.save.dictEquip.Count);
        // Past the last stage the stages repeat, so thirteen cleared bosses still give three chests.
        Info.nLastStat.nBoss = 13;
        Assert.Equal(3, ((PopupGameResult)UIMgr.AddPage("PopupGameResult")).btnChest.Count(b => b.interactable));
        UIMgr.RemoveTop();
        popup.ClickChest(0);
        Assert.True(popup.imgChestOpen[0].gameObject.activeSelf);
        popup.ClickOK();
        Assert.DoesNotContain(popup.btnChest, b => b.interactable);
        Assert.True(popup.imgChestOpen[1].gameObject.activeSelf);
        Assert.Equal("Battle", Host.strScene);
        popup.ClickOK();
        Wait(0.1f);
        Assert.Equal("Main", Host.strScene);
        Assert.NotNull(PageMain.obj);
    }

    [Fact]
    public void TapJudgesNearestNoteByDistanceAndCounterIsBlocked()
    {
        PageBattle page = Battle();
        float[] fGap = { 8, 32, 72, 150, 151 };
        CC.Adj[] eAdj = { CC.Adj.ePerfect, CC.Adj.eCool, CC.Adj.eGood, CC.Adj.eBad, CC.Adj.eMiss };
        string[] strCombo = { "1", "2", "3", "4", "0" };
        for (int i = 0; i < fGap.Length; i++)
        {
            while (Object.FindObjectsOfType<NoteElt>().Length < 2) Wait(FRAME);
            NoteElt[] notes = Object.FindObjectsOfType<NoteElt>().OrderByDescending(o => o.fPos).ToArray();
            foreach (NoteElt o in notes) o.fPos = -1000;
            notes[0].fPos = notes[0].nMax + fGap[i];
            notes[1].fPos = notes[1].nMax - fGap[i] - 20;
            int nCount = Adj(eAdj[i]);
            Host.Tap();
            Wait(FRAME);
            Assert.Equal(nCount + 1, Adj(eAdj[i]));
            Assert.False(notes[0].gameObject.activeSelf);
            Assert.True(notes[1].gameObject.activeSelf);
            Assert.Equal(strCombo[i], page.textCombo.text);
        }
        Assert.Equal(100 + 90 + 50 + 10, (int)Info.nBattleScore);

        // A counter skill (monster 2: every fourth turn) due on the turn of a counter note:
        // blocked when the note is judged Good, a hit of fPow when it is judged Bad.
        Monster mon = Object.FindObjectsOfType<Monster>().Single();
        mon.SetCharacter(2, false, 0);
        for (int i = 0; i < 8; i++) mon.NextTurn(Info.BASIC_DIST);
        Assert.Same(mon, page.Target);
        Player player = page.player;
        foreach (float fTap in new[] { 50f, 100f })
        {
            Assert.True(mon.ReadyCounter());
            float fHP = player.fHP;
            while (Object.FindObjectsOfType<NoteElt>().Length == 0) Wait(FRAME);
            NoteElt note = Object.FindObjectsOfType<NoteElt>().OrderByDescending(o => o.fPos).First();
            note.bCounter = true;
            note.fPos = note.nMax + fTap;
            Host.Tap();
            Wait(FRAME);
            Assert.False(mon.ReadyCounter());
            Assert.Equal(fTap < Info.NOTE_GOOD ? fHP : fHP - mon.fPow, player.fHP);
            for (int i = 0; i < 3; i++) mon.NextTurn(Info.BASIC_DIST);
        }
        // Whatever was foreseen when a note was sent, the next one to be judged is a counter note
        // exactly when the counter skill is ready for its turn.
        for (int i = 0; i < 4; i++)
        {
            while (Object.FindObjectsOfType<NoteElt>().Length == 0) Wait(FRAME);
            page.MissNote(NewNote());
            Assert.Equal(mon.ReadyCounter(), Object.FindObjectsOfType<NoteElt>().OrderByDescending(o => o.fPos).First().bCounter);
        }
    }

    [Fact]
    public void ItemsKillsBossesAndStages()
    {
        PageBattle page = Battle();
        Player player = page.player;

        // The bubble takes one hit only.
        Item(CC.Special.eBubble);
        float fHP = player.fHP;
        page.LineApproach(NewLine(CC.LineObj.eProjectile, player.ePos, -1, 7));
        Assert.Equal(fHP, player.fHP);
        page.LineApproach(NewLine(CC.LineObj.eProjectile, player.ePos, -1, 7));
        Assert.Equal(fHP - 7, player.fHP);

        // Every hit kills; golden time is taken just after the first kill.
        player.fStat[(int)CC.Stat.eBAtk] = 10000;
        NoteElt note = NewNote();
        List<int> listGold = new List<int>(), listExp = new List<int>();
        List<short> listID = new List<short>();
        List<float> listMaxHP = new List<float>();
        for (int i = 0; i < 100 && listID.Count < 6; i++)
        {
            // Monsters come back from a pool: what is killed is read before the hit.
            Monster mon = page.Target;
            if (mon == null)
            {
                page.AutoNote(note);
                continue;
            }
            int nGold = Info.nBattleGold, nExp = Info.nBattleExp;
            listID.Add(mon.sID);
            listMaxHP.Add(mon.fMaxHP);
            page.AutoNote(note);
            Assert.Null(page.Target);
            listGold.Add(Info.nBattleGold - nGold);
            listExp.Add(Info.nBattleExp - nExp);
            if (listID.Count == 1) Item(CC.Special.eGoldenTime);
        }
        // Golden time lasts ten turns: two kills five turns apart.
        Assert.Equal(new[] { 5, 10, 10, 5, 5, 5 }, listGold);
        // The fifth is stage 1's boss (three times its health); its kill starts stage 2.
        Assert.Equal(new[] { 1, 1, 1, 1, 3, 2 }, listExp);
        Assert.Equal(BData.GetStage(1).sBoss, listID[4]);
        Assert.Equal(BData.GetMonster(BData.GetStage(1).sBoss).nHP * 3, listMaxHP[4]);
    }
}
