/*
 * Adds skill behaviour to a unit that walks down the screen toward the player. SetCharacter loads
 * the monster's skills into per-skill cooldown and pattern counters, resets its position and
 * starts it in the moving state. While moving, NextTurn only advances distance, and arrival
 * switches the monster to battle. In battle, each turn advances the counters and fires skills
 * through PageBattle when a cooldown passes. GetAllCool, ReadyCounter, CalcDanger and CalcProj
 * read the same counters to predict upcoming skills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Monster : Unit
{
    public enum State { eMoving, eBattle, eDead }
    public GameObject goSkill, goGuage;
    public SkillGauge[] listGuage;
    public Image imgTarget;
    public State eState;

    /// <summary>
    /// listCool and listPattern hold one entry per skill, indexed like listGuage. These are the
    /// turns counted since the skill last fired and the next index into its pattern.
    /// </summary>
    private List<int> listCool = new List<int>();
    private List<int> listPattern = new List<int>();
    /// <summary>
    /// When set, the left and right pattern lanes are swapped for this monster.
    /// </summary>
    private bool bPatternFlip;
    private bool bTargeted;

    protected override void Awake()
    {
        base.Awake();
        fDist = 0;
    }

    public override void InitPosition()
    {
        bEndDist = false;
        fDist = 0;
        fMaxDist = Info.DIST_MONSTER;
        fDistFactor = 1 / fMaxDist;
        float fY = 180, fX = 0;
        v2Start = new Vector2(0, 450);
        switch (ePos)
        {
            case CC.Position.eLeft: v2Start.x = -135; fX = -270; fY = 200; break;
            case CC.Position.eRight: v2Start.x = 135; fX = 270; fY = 200; break;
        }
        // Side monsters end at x = ±270, y = 200, and the centre monster ends at (0, 180).
        v2End = new Vector2(fX, fY);
        // Tweens are not cancelled and RefreshDist is not called here; SetCharacter does both
        // after this call.
        rt.anchoredPosition = v2Start;
        rt.localScale = Vector3.one * 0.3f;
    }

    public void SetTarget(bool bEnable)
    {
        imgTarget.enabled = bEnable;
        // The marker's visibility is always updated, but the zoom-in and spin only restart when
        // targeting turns on from off.
        if (bTargeted == bEnable) return;
        bTargeted = bEnable;
        if (bEnable)
        {
            imgTarget.rectTransform.localScale = Vector3.one * 5;
            imgTarget.rectTransform.localRotation = Quaternion.identity;
            LeanTween.cancel(imgTarget.gameObject);
            LeanTween.scale(imgTarget.rectTransform, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutExpo);
            // After shrinking from five times its size to normal, the marker spins a full turn
            // every 5 seconds for 99 loops.
            LeanTween.rotate(imgTarget.rectTransform, 360, 5).setDelay(0.4f).setLoopType(LeanTweenType.linear).setLoopCount(99);

        }
    }

    public override void SetCharacter(short _sID, bool _bBoss, int nInfi)
    {
        base.SetCharacter(_sID, _bBoss, nInfi);
        listCool.Clear();
        listPattern.Clear();
        CC.MonsterData mData = BData.GetMonster(_sID);
        for (int i = 0; i < mData.sSkill.Length; i++)
        {
            listGuage[i].SetSkill(mData.sSkill[i]);
            listCool.Add(0);
            listPattern.Add(0);
        }

        // Power grows by 2 per nInfi step, so power 10 with nInfi 3 gives 16.
        fPow = mData.nPower + nInfi * 2;
        fDist = 0;
        bFight = false;
        SetTarget(false);
        InitPosition();
        SetState(State.eMoving);
        LeanTween.cancel(gameObject);
        LeanTween.cancel(imgChar.gameObject);
        // Each monster draws its lane flip once, with even odds.
        bPatternFlip = Random.Range(0, 100) < 50;
        RefreshDist();
    }

    public override bool SetDamage(float fDmg, bool bColor = true, bool bFX = true)
    {
        // Damage taken while the monster is still approaching reveals the skill gauges early.
        if (fDmg > 0 && eState == State.eMoving) goGuage.SetActive(true);
        return base.SetDamage(fDmg, bColor, bFX);
    }

    public override void Dead()
    {
        SetState(State.eDead);
        base.Dead();
    }

    void SetState(State _state)
    {
        eState = _state;
        switch (eState)
        {
            case State.eMoving:
                goSkill.SetActive(false);
                goGuage.SetActive(false);
                break;
            case State.eBattle:
                bFight = true;
                goSkill.SetActive(true);
                goGuage.SetActive(true);
                break;
            case State.eDead:
                goSkill.SetActive(false);
                goGuage.SetActive(false);
                break;
        }
    }

    public override void NextTurn(float fMove, bool bFreeze = false)
    {
        switch (eState)
        {
            case State.eMoving:
                base.NextTurn(fMove);
                break;
            case State.eBattle:
                for (int i = 0; i < listCool.Count; i++)
                {
                    if (bFreeze) continue;
                    if (listGuage[i].info == null) continue;
                    // Counter skills only count down when no target is set or when this monster is
                    // the target.
                    if (PageBattle.obj.Target != null && PageBattle.obj.Target != this && listGuage[i].info.eType == CC.PatternType.eCounter) continue;
                    listCool[i]++;
                    // Fires on the turn the counter passes nCool. With nCool 3 the counts run 1,
                    // 2, 3, then 4 fires and resets, so the skill is used every fourth turn.
                    if (listCool[i] > listGuage[i].info.nCool)
                    {
                        listCool[i] = 0;
                        PageBattle.obj.UseSkill(this, listGuage[i].info.sID, listPattern[i]++, bPatternFlip);
                    }
                    // Wraps the pattern index so the next use starts the pattern over.
                    if (listPattern[i] >= listGuage[i].info.nPattern.Length)
                    {
                        listPattern[i] = 0;
                    }
                    listGuage[i].RefreshGauge(listCool[i]);
                }
                break;
            case State.eDead:
                break;
        }
    }

    public int GetAllCool()
    {
        int nVal = 0;
        for (int i = 0; i < listCool.Count; i++)
        {
            nVal += listCool[i];
        }
        return nVal;
    }

    public void ResetCool()
    {
        for (int i = 0; i < listCool.Count; i++)
        {
            if (listGuage[i].info == null) continue;
            listCool[i] = 0;
            listGuage[i].RefreshGauge(listCool[i]);
        }
    }

    /// <summary>
    /// Uses &gt;= where NextTurn uses &gt;, so with nCool 3 and a count of 3 this is already true,
    /// one turn before the counter skill fires.
    /// </summary>
    public bool ReadyCounter()
    {
        for (int i = 0; i < listCool.Count; i++)
        {
            if (listGuage[i].info == null) continue;
            if (listGuage[i].info.eType != CC.PatternType.eCounter) continue;
            if (listCool[i] < listGuage[i].info.nCool) continue;
            return true;
        }
        return false;
    }

    public List<int> CalcDanger(CC.PatternType eType)
    {
        List<int> listDanger = new List<int>();
        for (int i = 0; i < listCool.Count; i++)
        {
            if (!listGuage[i].gameObject.activeInHierarchy) continue;
            if (listGuage[i].info.eType == eType)
            {
                // Records nCool minus the current count plus PageBattle's freeze value; for
                // example, nCool 3, count 1 and freeze 0 give 2.
                listDanger.Add(listGuage[i].info.nCool - listCool[i] + PageBattle.obj.GetFreeze());
            }
        }
        return listDanger;
    }

    public Dictionary<CC.Position, List<int>> CalcProj()
    {
        Dictionary<CC.Position, List<int>> dic = new Dictionary<CC.Position, List<int>>();
        string sPat;
        for (int i = 0; i < listCool.Count; i++)
        {
            if (listGuage[i].info == null) continue;
            if (listGuage[i].info.eType != CC.PatternType.eProjectile) continue;
            int nP = listPattern[i];
            // Looks ahead at seven pattern entries, starting from the next one to be used and
            // wrapping at the pattern's end.
            for (int j = 0; j < 7; j++)
            {
                sPat = listGuage[i].info.nPattern[nP++];
                // Pattern strings mark lanes with the characters 1, 2 and 3. 2 is always the
                // centre, while 1 and 3 map to left and right, swapped when bPatternFlip is set.
                if (sPat.Contains(bPatternFlip ? "3" : "1"))
                {
                    if (!dic.ContainsKey(CC.Position.eLeft))
                    {
                        dic.Add(CC.Position.eLeft, new List<int>());
                    }
                    // Each hit stores its step offset j plus 7 plus PageBattle's freeze value, so
                    // step 0 with no freeze gives 7.
                    dic[CC.Position.eLeft].Add(j + 7 + PageBattle.obj.GetFreeze());
                }
                if (sPat.Contains("2"))
                {
                    if (!dic.ContainsKey(CC.Position.eCenter))
                    {
                        dic.Add(CC.Position.eCenter, new List<int>());
                    }
                    dic[CC.Position.eCenter].Add(j + 7 + PageBattle.obj.GetFreeze());
                }
                if (sPat.Contains(bPatternFlip ? "1" : "3"))
                {
                    if (!dic.ContainsKey(CC.Position.eRight))
                    {
                        dic.Add(CC.Position.eRight, new List<int>());
                    }
                    dic[CC.Position.eRight].Add(j + 7 + PageBattle.obj.GetFreeze());
                }
                if (nP >= listGuage[i].info.nPattern.Length) nP = 0;
            }
        }
        return dic;
    }

    protected override void OnMoveEndCallBack()
    {
        if (bEndDist) return;
        if (fDist == fMaxDist)
        {
            // Switches to battle before the base call marks arrival and notifies PageBattle.
            SetState(State.eBattle);
        }
        base.OnMoveEndCallBack();
    }

    protected override void RefreshDist()
    {
        base.RefreshDist();
        float fPow = fDist * fDistFactor;
        fPow *= fPow;
        imgChar.rectTransform.anchoredPosition = new Vector2(0, -4);
        // Hops the sprite up by 64 × fPow and back once; at half distance that is 16 units.
        LeanTween.moveY(imgChar.rectTransform, 64 * fPow, 0.075f).setEase(LeanTweenType.easeInQuad).setLoopPingPong(1);
    }
}
