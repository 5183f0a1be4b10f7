using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character on the field, monster or hero: its portrait, health and health bar.
/// </summary>
public class Unit : LineObject
{
    public RectTransform rt;
    public Image imgChar;
    public Image imgFill;
    public float fHP;
    public float fMaxHP;
    public bool bFight;

    protected virtual void Awake()
    {
        rt = transform as RectTransform;
    }

    public virtual void SetCharacter(short _sID, bool _bBoss, int nInfi)
    {
        CC.MonsterData mData = BData.GetMonster(_sID);
        sID = _sID;
        imgChar.sprite = RSMgr.GetSprite(mData.strSprite);
        // A boss has three times the health and every loop of the stages adds half of it again:
        // 100 HP as a boss on the second loop gives 100 * 3 * 1.5 = 450.
        fMaxHP = fHP = mData.nHP * (_bBoss ? 3 : 1) * (1 + nInfi * 0.5f);
        eObj = CC.LineObj.eCharacter;
        gameObject.SetActive(true);
        RefreshHP();
    }

    public virtual bool SetDamage(float fDmg, bool bColor = true, bool bFX = true)
    {
        // A dead unit takes no more damage; a negative amount heals, up to the maximum.
        if (fHP <= 0 && fDmg >= 0) return false;
        fHP = Mathf.Clamp(fHP - fDmg, 0, fMaxHP);
        RefreshHP();
        if (fHP > 0) return false;
        Dead();
        return true;
    }

    public virtual void Dead()
    {
        bFight = false;
        gameObject.SetActive(false);
    }

    protected virtual void RefreshHP()
    {
        imgFill.fillAmount = fHP / fMaxHP;
    }
}
