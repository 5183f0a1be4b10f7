/*
 * Drives one rhythm note as a pair of mirrored images sliding in from both sides toward the
 * centre, timed by the battle's beat timer. SetNote resets the note's flags and starts the
 * UpdateNote coroutine. That coroutine accumulates position each frame and hands the note to
 * PageBattle as auto-played or missed once it passes the hit line. RefreshColor and SetSpecial
 * restyle the note from its flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class NoteElt : MonoBehaviour
{
    public Image[] imgNote;

    float fSpd;
    [HideInInspector] public float fPos;
    [HideInInspector] public bool bGold;
    [HideInInspector] public bool bAttack;
    [HideInInspector] public bool bCounter;
    [HideInInspector] public bool bPerfect;
    [HideInInspector] public bool bConfuse;
    [HideInInspector] public bool bLeft;
    [HideInInspector] public bool bRight;
    [HideInInspector] public short sSp = -1;

    [HideInInspector] public int nSpd = 150;
    [HideInInspector] public int nMax = 600;

    float fLast;
    int nTick;
    bool bTick;

    Coroutine cr;

    public GameObject[] goProj;
    public GameObject goSpL, goSpR;
    public Image[] imgSp;
    public GameObject[] goArrowsL;
    public GameObject[] goArrowsR;

    public Sprite spSword, spShield, spConfuse, spLeft, spRight;

    public void SetSpecial(short sID, int nPos)
    {
        if (sID < 0)
        {
            goSpL.SetActive(false);
            goSpR.SetActive(false);
            return;
        }
        goSpL.SetActive(true);
        goSpR.SetActive(true);

        Image[] imgs = new Image[2] { imgSp[0], imgSp[1] };
        Sprite sp = Info.GetSpecialSprite((CC.Special)sID);
        foreach (var o in imgs) o.sprite = sp;
        // The sign of nPos picks the arrow set. -2 or less shows arrows 0 and 1, -1 shows only
        // arrow 1, 1 shows arrow 2, and 2 or more shows arrows 2 and 3.
        goArrowsL[0].SetActive(nPos <= -2);
        goArrowsL[1].SetActive(nPos <= -1);
        goArrowsL[2].SetActive(nPos >= 1);
        goArrowsL[3].SetActive(nPos >= 2);
        goArrowsR[0].SetActive(nPos <= -2);
        goArrowsR[1].SetActive(nPos <= -1);
        goArrowsR[2].SetActive(nPos >= 1);
        goArrowsR[3].SetActive(nPos >= 2);
    }

    public void SetProjectile(bool bProj)
    {
        goProj[0].SetActive(bProj);
        goProj[1].SetActive(bProj);
    }

    public void SetNote(bool bEnable, float _fTime = 0, bool _bGold = false, int _nSpd = 150, int _nMax = 600)
    {
        // Stopping the previous coroutine first keeps a reused note from being moved by two loops
        // at once.
        if (cr != null) StopCoroutine(cr);
        bTick = false;
        if (!bEnable)
        {
            gameObject.SetActive(false);
            return;
        }

        nSpd = _nSpd;
        nMax = _nMax;
        bGold = _bGold;
        // bConfuse, bLeft and bRight are not reset here, so values set before this call carry into
        // RefreshColor.
        bAttack = false;
        bCounter = false;
        bPerfect = false;
        SetProjectile(false);
        SetSpecial(-1, 0);

        nTick = 0;
        fLast = 0;
        fPos = 0;
        bTick = true;
        RefreshColor();
        cr = StartCoroutine(UpdateNote());
        RefreshPos();
    }

    public void RefreshColor()
    {
        // Colour priority runs gold, then confuse, attack, left or right, counter, and cyan by
        // default.
        Color col = bGold ? Color.yellow : (bConfuse ? Color.white : (bAttack ? Color.red : (bLeft || bRight ? Color.white : bCounter ? Color.magenta : Color.cyan)));
        imgNote[1].color = col;
        imgNote[0].color = col;
        Image[] imgs = new Image[2] { imgNote[0], imgNote[1] };
        Sprite sp = bConfuse ? spConfuse : (bAttack ? spShield : (bLeft ? spLeft : (bRight ? spRight : spSword)));
        foreach (var o in imgs) o.sprite = sp;
        foreach (var o in imgs) o.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (bLeft || bRight) && !bConfuse ? 32 : 64);
    }

    IEnumerator UpdateNote()
    {
        if (!bTick) yield break;
        float fNow = 0;
        while (bTick && gameObject.activeSelf)
        {
            fNow = 1 - PageBattle.obj.rhythmTool.BeatTimer();
            // A drop in fNow marks the start of a new beat, so the whole-beat count goes up.
            if (fLast > fNow)
            {
                nTick++;
            }
            fLast = fNow;
            // With nSpd 150, two whole beats plus 0.5 of the current one give fPos 375.
            fPos = nSpd * (nTick + fNow);
            // Auto play takes the note once fPos passes nMax minus NOTE_GOOD. Otherwise the note
            // only counts as missed past nMax plus NOTE_MISS.
            if (fPos > nMax - Info.NOTE_GOOD && Info.bAutoPlay)
            {
                PageBattle.obj.AutoNote(this);
                bTick = false;
                yield break;
            }
            if (fPos > nMax + Info.NOTE_MISS)
            {
                PageBattle.obj.MissNote(this);
                bTick = false;
                yield break;
            }
            RefreshPos();
            yield return null;
        }
    }

    private void RefreshPos()
    {
        // The images start at ±nMax and meet at 0 when fPos equals nMax. fPos 150 with nMax 600
        // puts them at -450 and 450.
        imgNote[0].rectTransform.anchoredPosition = new Vector2(-nMax + fPos, 0);
        imgNote[1].rectTransform.anchoredPosition = new Vector2(nMax - fPos, 0);
    }

}
