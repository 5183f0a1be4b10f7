/*
 * Runs one battle as a turn loop driven by the beat. Start resets the run totals, sets up the hero
 * and the first monster, and preloads the music; RhythmTool then calls OnReadyToPlay, and from
 * that point Update calls OnBeat whenever BeatTimer rises. OnBeat sends a pooled note whose arrows
 * and counter flag are foreseen from the projectiles in flight and the target's patterns. Every
 * judgement, from a tap, AutoNote or MissNote, goes through Judge, which scores the note, moves
 * the hero or attacks, and then runs NextTurn to advance lane objects, monsters and the item
 * timers. Arrivals come back through LineApproach, monster skills through UseSkill, and EndBattle
 * stops everything by clearing bPlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root page of the Battle scene: sends a note on every beat, judges it, and passes a turn for the
/// hero, the monsters and the objects on the lanes after every judgement.
/// </summary>
public class PageBattle : UIMgr
{
    /// <summary>
    /// Set in Awake to the page that woke last, and read from outside as PageBattle.obj.
    /// </summary>
    public static PageBattle obj;

    // Turns a timed item lasts, and the odds of an item on a beat (one in ITEM_ODDS).
    const int ITEM_TURN = 10;
    const int ITEM_ODDS = 8;
    /// <summary>
    /// Stages per loop: beating stage 12's boss goes back to stage 1 and raises nInfi.
    /// </summary>
    const int STAGE_MAX = 12;

    public RhythmTool rhythmTool;
    public Player player;
    public Text textScore;
    public Text textCombo;

    // A property, so that building the view does not fill it with a monster of its own.
    public Monster Target { get; private set; }

    /// <summary>
    /// Pools: an inactive entry is free and GetPool reuses it before making a new one; entries are
    /// never removed.
    /// </summary>
    private List<NoteElt> listNote = new List<NoteElt>();
    private List<Monster> listMonster = new List<Monster>();
    private List<LineObject> listLine = new List<LineObject>();

    /// <summary>
    /// nMonster counts 0 to 4 within a stage, with 4 being the boss; nBoss counts the bosses killed
    /// this run.
    /// </summary>
    private int nStage, nMonster, nInfi, nBoss;
    private int nCombo, nMaxCombo;
    /// <summary>
    /// Turns left for each timed item and for the hero's skill; NextTurn counts each of them down
    /// to a floor of 0.
    /// </summary>
    private int nFreeze, nStop, nGolden, nInvincible, nPerfectAll, nSkill;
    private float fSkillAtk, fSkillCrit;
    private float fLastBeat = 1;
    /// <summary>
    /// bPlay is false until the music is ready and again after EndBattle. bBlock is only true
    /// between a counter note's judgement and the end of that turn's NextTurn.
    /// </summary>
    private bool bPlay, bBubble, bBlock;

    protected override void Awake()
    {
        base.Awake();
        obj = this;
    }

    protected override void Start()
    {
        base.Start();

        // These totals are static and outlive scenes, so each run zeroes them before it plays.
        Info.nBattleScore = 0;
        Info.nBattleGold = 0;
        Info.nBattleExp = 0;
        Info.nBattleTPExp = 0;
        Info.fPlayTime = 0;
        for (int i = 0; i < Info.nAdjCount.Length; i++) Info.nAdjCount[i] = 0;

        player.ePos = CC.Position.eCenter;
        player.SetPlayer(Info.save.sEquipUnit);

        nStage = 1;
        NextMonster();
        RefreshText();
        rhythmTool.PreLoad(RSMgr.GetAudio("BGM_Battle"));
    }

    /// <summary>
    /// Reached by SendMessageUpwards from RhythmTool. Taking the current timer here keeps the first
    /// frame from seeing a rise.
    /// </summary>
    void OnReadyToPlay()
    {
        bPlay = true;
        fLastBeat = rhythmTool.BeatTimer();
    }

    protected override void Update()
    {
        base.Update();
        if (!bPlay) return;

        Info.fPlayTime += Time.deltaTime;
        // The timer counts down through a beat, so a rise means a new beat has begun.
        float fBeat = rhythmTool.BeatTimer();
        // Example: 0.04 on the last frame and 0.97 now means a beat has just passed.
        if (fBeat > fLastBeat) OnBeat();
        fLastBeat = fBeat;

        // Taps only count while no popup is stacked above this page.
        if (Input.GetMouseButtonDown(0) && UIMgr.focused == this) Tap();
    }

    public void PlaySound(string strName)
    {
        AudioSource.PlayClipAtPoint(RSMgr.GetAudio(strName), Vector3.zero);
    }

    public int GetFreeze()
    {
        return nFreeze;
    }

    /// <summary>
    /// A reused object keeps its old fields, so every caller resets what it needs.
    /// </summary>
    T GetPool<T>(List<T> list, string strView) where T : Component
    {
        foreach (T o in list)
        {
            if (o.gameObject.activeSelf) continue;
            o.gameObject.SetActive(true);
            return o;
        }
        T t = Instantiate(Resources.Load<GameObject>(strView), transform).GetComponent<T>();
        list.Add(t);
        return t;
    }

    void OnBeat()
    {
        // The lane is 0 to 2; the item id is drawn from the Special values 0 through eFreeze.
        if (Random.Range(0, ITEM_ODDS) == 0)
        {
            GetPool(listLine, "UI/LineObject").SetObject(CC.LineObj.eLineItem, (CC.Position)Random.Range(0, 3), (short)Random.Range(0, (int)CC.Special.eFreeze + 1));
        }

        // Every note ahead is judged first, one turn each, so this one is judged just before turn
        // nAhead + 1; the arrows on the notes ahead tell the lane the hero will then be in.
        int nAhead = 0;
        // ePlan is the lane the hero reaches once every active note has been judged and its arrow
        // followed.
        CC.Position ePlan = player.ePos;
        foreach (NoteElt o in listNote)
        {
            if (!o.gameObject.activeSelf) continue;
            nAhead++;
            if (o.bLeft) ePlan--;
            else if (o.bRight) ePlan++;
        }

        NoteElt note = GetPool(listNote, "UI/NoteElt");
        note.SetNote(true, 0, nGolden > 0);
        note.bLeft = note.bRight = false;
        // Only a first guess: Judge rewrites the flag of the next note to be judged.
        note.bCounter = Target != null && Target.CalcDanger(CC.PatternType.eCounter).Contains(nAhead);
        Dictionary<CC.Position, List<int>> dictProj = Target != null ? Target.CalcProj() : new Dictionary<CC.Position, List<int>>();
        int nTurn = nAhead + 1;
        // A dangerous planned lane gets an arrow to a safe neighbour, with a coin flip when both
        // are safe and no arrow when neither is. Example: planned eLeft, centre safe, gives a
        // right arrow.
        if (IsDanger(dictProj, ePlan, nTurn))
        {
            bool bLeft = ePlan != CC.Position.eLeft && !IsDanger(dictProj, ePlan - 1, nTurn);
            bool bRight = ePlan != CC.Position.eRight && !IsDanger(dictProj, ePlan + 1, nTurn);
            if (bLeft && bRight) bLeft = Random.Range(0, 2) == 0;
            note.bLeft = bLeft;
            note.bRight = bRight && !bLeft;
        }

        LineObject item = null;
        foreach (LineObject o in listLine)
        {
            if (!o.gameObject.activeSelf) continue;
            // This marks any active projectile in the planned lane, whatever its timing.
            if (o.eObj == CC.LineObj.eProjectile && o.ePos == ePlan) note.SetProjectile(true);
            // The item that has travelled furthest is shown, with its side taken relative to
            // ePlan.
            if (o.eObj == CC.LineObj.eLineItem && (item == null || o.fDist > item.fDist)) item = o;
        }
        if (item != null) note.SetSpecial(item.sID, Info.ComparePos(ePlan, item.ePos));
        note.RefreshColor();
    }

    bool IsDanger(Dictionary<CC.Position, List<int>> dictProj, CC.Position ePos, int nTurn)
    {
        // A projectile in flight lands once it has covered the rest of its way, after the turns of
        // freeze; those still to be sent are read from the target's patterns.
        foreach (LineObject o in listLine)
        {
            if (!o.gameObject.activeSelf || o.eObj != CC.LineObj.eProjectile || o.ePos != ePos) continue;
            // Example: three BASIC_DIST steps left and two turns of freeze means it lands on turn
            // 5.
            if (nFreeze + Mathf.RoundToInt((o.fMaxDist - o.fDist) / Info.BASIC_DIST) == nTurn) return true;
        }
        return dictProj.ContainsKey(ePos) && dictProj[ePos].Contains(nTurn);
    }

    void Tap()
    {
        NoteElt note = null;
        foreach (NoteElt o in listNote)
        {
            if (!o.gameObject.activeSelf) continue;
            // The active note nearest its nMax is judged, whichever one was sent first.
            if (note == null || Mathf.Abs(o.fPos - o.nMax) < Mathf.Abs(note.fPos - note.nMax)) note = o;
        }
        // A tap with no active note is ignored, and the combo is kept.
        if (note == null) return;

        float fGap = Mathf.Abs(note.fPos - note.nMax);
        CC.Adj eAdj = CC.Adj.eMiss;
        if (fGap <= Info.NOTE_PERFECT) eAdj = CC.Adj.ePerfect;
        else if (fGap <= Info.NOTE_COOL) eAdj = CC.Adj.eCool;
        else if (fGap <= Info.NOTE_GOOD) eAdj = CC.Adj.eGood;
        else if (fGap <= Info.NOTE_BAD) eAdj = CC.Adj.eBad;
        Judge(note, eAdj);
    }

    public void AutoNote(NoteElt note)
    {
        Judge(note, CC.Adj.ePerfect);
    }

    public void MissNote(NoteElt note)
    {
        Judge(note, CC.Adj.eMiss);
    }

    void Judge(NoteElt note, CC.Adj eAdj)
    {
        // Hidden first, so notes still clear after the run has ended.
        note.SetNote(false);
        if (!bPlay) return;
        // Perfect-all even turns a miss into a Perfect.
        if (nPerfectAll > 0) eAdj = CC.Adj.ePerfect;

        Info.nAdjCount[(int)eAdj]++;
        nCombo = eAdj == CC.Adj.eMiss ? 0 : nCombo + 1;
        nMaxCombo = Mathf.Max(nMaxCombo, nCombo);
        // The weight scales 100 points; a weight of 0.9, for example, adds 90.
        Info.nBattleScore += Mathf.RoundToInt(100 * Info.fAdjScore[(int)eAdj]);
        if (eAdj == CC.Adj.eCool) Info.AddDailyProgress(CC.Daily.eCoolTime, 1, CC.Operation.eAdd);

        // Grades rise in the enum's order, so this means Good or better; a Bad counter note is
        // hit.
        bBlock = note.bCounter && eAdj >= CC.Adj.eGood;
        // An arrowed note judged Good or better moves the hero instead of attacking; a Bad one
        // attacks.
        if ((note.bLeft || note.bRight) && eAdj >= CC.Adj.eGood) player.MoveTo(note.bLeft);
        else if (eAdj != CC.Adj.eMiss && Target != null) Attack(eAdj);

        // Moving comes before the turn, so projectiles landing now test the new lane.
        NextTurn();
        RefreshText();

        // The next note to be judged is a counter note exactly when the counter skill is ready for
        // its turn: the cooldown may have come round again, or the target changed, since it was sent.
        NoteElt next = null;
        foreach (NoteElt o in listNote)
        {
            // The note with the largest fPos is the next one to be judged.
            if (o.gameObject.activeSelf && (next == null || o.fPos > next.fPos)) next = o;
        }
        if (next == null) return;
        next.bCounter = Target != null && nFreeze == 0 && Target.ReadyCounter();
        next.RefreshColor();
    }

    void Attack(CC.Adj eAdj)
    {
        // Example: BAtk 50, a weight of 1 and fSkillAtk 20 give 60; a crit with fSkillCrit 0
        // doubles that to 120.
        float fDmg = player.fStat[(int)CC.Stat.eBAtk] * Info.fAdjDmg[(int)eAdj] * (1 + fSkillAtk * 0.01f);
        if (Random.Range(0f, 100f) < player.fStat[(int)CC.Stat.eBCrRate])
        {
            // DoCritical may run the second skill, which raises this very critical.
            fSkillCrit = 0;
            player.DoCritical();
            fDmg *= 2 * (1 + fSkillCrit * 0.01f);
        }
        player.DoAttack();
        if (eAdj == CC.Adj.ePerfect) player.DoPerfect();

        // Kept in a local because Kill clears Target.
        Monster mon = Target;
        if (mon.SetDamage(fDmg)) Kill(mon);
    }

    void Kill(Monster mon)
    {
        Target = null;
        // Decided before nMonster is raised: killing the fifth monster, at index 4, is a boss
        // kill.
        bool bBoss = nMonster >= 4;
        // Example: second loop (nInfi 1), stage 3 gives level 15, so a boss pays 45 exp and 4.5 TP
        // exp.
        int nLevel = nInfi * STAGE_MAX + nStage;
        AddGold(Info.GOLD_MONSTER);
        Info.nBattleExp += nLevel * (bBoss ? 3 : 1);
        Info.nBattleTPExp += nLevel * (bBoss ? 0.3f : 0.1f);
        Info.AddDailyProgress(CC.Daily.eKill, 1, CC.Operation.eAdd);
        player.DoKill();

        nMonster++;
        if (bBoss)
        {
            nBoss++;
            nMonster = 0;
            // After stage 12's boss, nStage wraps to 1 and the loop count rises.
            if (++nStage > STAGE_MAX)
            {
                nStage = 1;
                nInfi++;
            }
        }
        NextMonster();
    }

    void NextMonster()
    {
        // Example: difficulty 2, stage 5 reads stage 205.
        CC.StageData data = BData.GetStage((short)(Info.nDifficult * 100 + nStage));
        // The fifth monster of a stage is its boss.
        bool bBoss = nMonster == 4;
        // On a stage's first monster, records the stages reached this run, kept as a maximum.
        if (nMonster == 0) Info.AddDailyProgress(CC.Daily.eArrive, nBoss + 1, CC.Operation.eMax);
        Monster mon = GetPool(listMonster, "UI/Monster");
        mon.ePos = CC.Position.eCenter;
        // The monster does not become Target here; that happens when LineApproach reports it
        // arriving.
        mon.SetCharacter(bBoss ? data.sBoss : data.sMonster[Random.Range(0, data.sMonster.Length)], bBoss, nInfi);
    }

    void AddGold(int nGold)
    {
        Info.nBattleGold += nGold * (nGolden > 0 ? 2 : 1);
    }

    void NextTurn()
    {
        // Read before the countdown, so the last frozen turn still freezes.
        bool bFreeze = nFreeze > 0;
        // Counted first: the monsters' skills may add projectiles, which start moving next turn.
        int nLine = listLine.Count, nMon = listMonster.Count;
        for (int i = 0; i < nLine; i++)
        {
            if (listLine[i].gameObject.activeSelf) listLine[i].NextTurn(Info.BASIC_DIST, bFreeze);
        }
        for (int i = 0; i < nMon; i++)
        {
            // Stop holds monsters in place, but they still take their turn.
            if (listMonster[i].gameObject.activeSelf) listMonster[i].NextTurn(nStop > 0 ? 0 : (float)Info.BASIC_DIST, bFreeze);
        }
        bBlock = false;
        // After EndBattle during this turn, the timers and the hero's turn are left alone.
        if (!bPlay) return;

        nFreeze = Mathf.Max(0, nFreeze - 1);
        nStop = Mathf.Max(0, nStop - 1);
        nGolden = Mathf.Max(0, nGolden - 1);
        nInvincible = Mathf.Max(0, nInvincible - 1);
        nPerfectAll = Mathf.Max(0, nPerfectAll - 1);
        nSkill = Mathf.Max(0, nSkill - 1);
        // The attack bonus ends together with the skill's turns.
        if (nSkill == 0) fSkillAtk = 0;
        player.DoNextTurn(nCombo, nSkill);
    }

    public void LineApproach(LineObject o)
    {
        if (!bPlay) return;
        switch (o.eObj)
        {
            case CC.LineObj.eCharacter:
                // Another character arriving while a target exists stays active but is not
                // targeted.
                if (Target == null)
                {
                    Target = o as Monster;
                    Target.SetTarget(true);
                }
                return;
            case CC.LineObj.eProjectile:
                // Projectiles and items resolve against the hero's current lane and are then
                // hidden, hit or not.
                if (o.ePos == player.ePos) HitPlayer(o.fPow);
                else Info.AddDailyProgress(CC.Daily.eEvadeTime, 1, CC.Operation.eAdd);
                break;
            case CC.LineObj.eLineItem:
                if (o.ePos == player.ePos) UseItem((CC.Special)o.sID);
                break;
        }
        o.gameObject.SetActive(false);
    }

    void UseItem(CC.Special eItem)
    {
        switch (eItem)
        {
            case CC.Special.eRecovery:
                // A fifth of the health, raised by the hero's heal stat in percent.
                player.SetDamage(-player.fMaxHP * (20 + player.fStat[(int)CC.Stat.eHeal]) * 0.01f, false);
                Info.AddDailyProgress(CC.Daily.eHealTime, 1, CC.Operation.eAdd);
                break;
            case CC.Special.eSilver: AddGold(Info.GOLD_MONSTER * 2); break;
            case CC.Special.eGold: AddGold(Info.GOLD_MONSTER * 10); break;
            case CC.Special.eCharge: player.fSkillGauge = player.fSkillMax; break;
            // Taking an item again resets its timer to 10 rather than adding to it.
            case CC.Special.eFreeze: nFreeze = ITEM_TURN; break;
            case CC.Special.eStop: nStop = ITEM_TURN; break;
            case CC.Special.eGoldenTime: nGolden = ITEM_TURN; break;
            case CC.Special.eInvincible: nInvincible = ITEM_TURN; break;
            case CC.Special.ePerfectAll: nPerfectAll = ITEM_TURN; break;
            case CC.Special.eBubble: bBubble = true; break;
        }
    }

    public void UseSkill(Monster mon, short sID, int nPattern, bool bFlip)
    {
        CC.SkillData data = BData.GetSkill(sID);
        // A counter hits at once unless this turn's note blocked it; it sends no projectile.
        if (data.eType == CC.PatternType.eCounter)
        {
            if (bBlock) player.DoBlock();
            else HitPlayer(mon.fPow);
            return;
        }
        // Lane i is "1" left, "2" centre, "3" right, the sides swapped when flipped.
        string strPat = data.nPattern[nPattern];
        for (int i = 0; i < 3; i++)
        {
            // Example: "1" flipped matches at i = 2, so it is the right lane; "13" gives both
            // sides either way.
            if (!strPat.Contains((bFlip ? 3 - i : i + 1).ToString())) continue;
            GetPool(listLine, "UI/LineObject").SetObject(CC.LineObj.eProjectile, (CC.Position)i, -1, mon.fPow);
        }
    }

    void HitPlayer(float fPow)
    {
        // Hits are ignored after the run ends or while invincible; the bubble absorbs one hit and
        // is spent.
        if (!bPlay || nInvincible > 0) return;
        if (bBubble)
        {
            bBubble = false;
            return;
        }
        // SetDamage returns true only on the killing hit.
        if (!player.SetDamage(fPow))
        {
            player.DoHit();
            return;
        }
        // A hero whose skill runs on escape may come back; the run ends when none does.
        player.DoEscape();
        // Checked after DoEscape, since OnPlayerSkill may have revived the hero.
        if (player.fHP <= 0) EndBattle();
    }

    public void OnPlayerSkill(short sID)
    {
        if (player.fHP <= 0)
        {
            // The escape skill brings the hero back at half health.
            player.gameObject.SetActive(true);
            player.SetDamage(-player.fMaxHP * 0.5f, false);
        }
        // The attack bonus replaces any earlier one; the crit bonus adds up until Attack resets
        // it.
        fSkillAtk = Info.GetUnitPower2(sID);
        player.nRemain = nSkill = player.nSkillDuration;
    }

    public void OnPlayerSkill2(short sID)
    {
        fSkillCrit += Info.GetUnitPower2(sID);
    }

    void EndBattle()
    {
        // This stops beats, taps, judgements, arrivals and hits.
        bPlay = false;
        foreach (NoteElt o in listNote) o.SetNote(false);

        Info.nLastStat = new CC.Statistics();
        Info.nLastStat.nBoss = nBoss;
        Info.nLastStat.nMaxCombo = nMaxCombo;
        // A fresh array, so the result keeps the counts as they are at the end of the run.
        Info.nLastStat.nAdj = new int[Info.nAdjCount.Length];
        for (int i = 0; i < Info.nAdjCount.Length; i++) Info.nLastStat.nAdj[i] = Info.nAdjCount[i];

        CC.Statistics stat = Info.save.stat;
        int nPerfect = Info.nAdjCount[(int)CC.Adj.ePerfect];
        // Both flags are set before the records change; nMaxStage stores bosses killed.
        Info.bNewRecordCombo = nMaxCombo > stat.nMaxCombo;
        Info.bNewRecordPerfect = nPerfect > stat.nMaxPerfect;
        if (Info.bNewRecordCombo) stat.nMaxCombo = nMaxCombo;
        if (Info.bNewRecordPerfect) stat.nMaxPerfect = nPerfect;
        if (stat.nMaxStage < nBoss) stat.nMaxStage = nBoss;
        Info.AddDailyProgress(CC.Daily.eNoteMiss, nMaxCombo, CC.Operation.eMax);

        // The popup becomes focused, which also stops taps from reaching Update.
        UIMgr.AddPage("PopupGameResult");
    }

    void RefreshText()
    {
        // N0 adds digit-group separators.
        textScore.text = Info.nBattleScore.ToString("N0");
        textCombo.text = nCombo.ToString();
    }
}
