/*
 * Moves a UI object over several turns from a small, high start point to a full-size, low end
 * point. SetObject picks the kind and calls InitPosition to reset it to the start. Each NextTurn
 * then adds distance, and RefreshDist tweens scale and position by the squared fraction travelled.
 * Reaching the maximum distance reports arrival to PageBattle once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineObject : MonoBehaviour
{
    public Canvas canvas;
    public short sID;
    public Image imgObj;
    public Vector2 v2Start, v2End;
    public float fDist, fMaxDist;
    [HideInInspector] public float fPow;
    public CC.Position ePos;
    public CC.LineObj eObj;
    public ParticleSystemRenderer[] ps;
    public GameObject goParticle;

    protected float fDistFactor;
    /// <summary>
    /// Set once arrival has been reported, so LineApproach runs at most once until InitPosition
    /// clears it.
    /// </summary>
    protected bool bEndDist;

    public void SetObject(CC.LineObj _eObj, CC.Position _ePos, short _sID, float _fPow = 0)
    {
        ePos = _ePos;
        eObj = _eObj;
        sID = _sID;
        fPow = _fPow;
        goParticle.SetActive(_eObj == CC.LineObj.eProjectile);
        imgObj.gameObject.SetActive(_eObj == CC.LineObj.eLineItem);
        if (_eObj == CC.LineObj.eLineItem)
        {
            imgObj.enabled = true;
            imgObj.sprite = Info.GetSpecialSprite((CC.Special)_sID);
        }

        InitPosition();
    }

    public virtual void InitPosition()
    {
        bEndDist = false;
        fDist = 0;
        fMaxDist = Info.DIST_LINEOBJ;
        fDistFactor = 1 / fMaxDist;
        float fY = -260, fX = 0;
        switch (ePos)
        {
            case CC.Position.eLeft: fX = -330; break;
            case CC.Position.eRight: fX = 330; break;
        }
        // The start sits high at one third of the end's x, so a left object starts at (-110, 450)
        // and ends at (-330, -260).
        v2Start = new Vector2(fX / 3, 450);
        v2End = new Vector2(fX, fY);

        LeanTween.cancel(gameObject);
        RectTransform rt = transform as RectTransform;
        rt.anchoredPosition = v2Start;
        rt.localScale = Vector3.one * 0.2f;
        RefreshDist();
    }

    public virtual void NextTurn(float _fDist, bool bFreeze = false)
    {
        // Catches an object already at the end whose arrival was not yet reported, even on a turn
        // that adds no distance.
        if (fDist == fMaxDist && !bEndDist)
        {
            OnMoveEndCallBack();
        }
        if (_fDist == 0) return;
        if (eObj == CC.LineObj.eProjectile && bFreeze) return;
        fDist = Mathf.Min(fDist + _fDist, fMaxDist);
        RefreshDist();
    }

    protected virtual void OnMoveEndCallBack()
    {
        if (bEndDist) return;
        if (fDist == fMaxDist)
        {
            bEndDist = true;
            PageBattle.obj.LineApproach(this);
        }
    }

    protected virtual void RefreshDist()
    {
        canvas.overrideSorting = true;
        // Characters sort by distance so nearer ones draw on top. Other objects use 1900, except
        // stop and freeze items, which also sort by distance.
        int nSort = eObj == CC.LineObj.eCharacter ? (int)fDist : 1900;
        if (eObj == CC.LineObj.eLineItem)
        {
            //멈출 수 있는 특수 아이템일 경우에
            if(sID == (int)CC.Special.eStop ||
                sID ==  (int)CC.Special.eFreeze)
            {
                nSort = (int)fDist;
            }
            
        }
        canvas.sortingOrder = nSort;
        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].sortingOrder = nSort + (eObj == CC.LineObj.eProjectile ? 2 : -1);
        }
        // Squaring makes the approach speed up. At half distance fPow is 0.25, so scale is 0.2 +
        // 0.8 × 0.25 = 0.4 and the object is a quarter of the way along its path.
        float fPow = fDist * fDistFactor;
        fPow *= fPow;

        LeanTween.scale(gameObject, Vector3.one * (0.2f + 0.8f * fPow), 0.2f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move((transform as RectTransform), v2Start + (v2End - v2Start) * fPow, 0.2f).setEase(LeanTweenType.easeInQuad).setOnComplete(OnMoveEndCallBack);
    }
}
