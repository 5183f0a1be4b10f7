/*
 * Enchants one equipment item for gold, with a success rate per enchant level, and offers to
 * restore a level lost on failure. RefreshItem must run first, because it sets uid. It works out
 * cost and rate from Info tables, fills each stat row with its current value and next-level gain,
 * and shows the enchant or the fail panel by bFailed. Enchant charges, rolls, and either raises
 * the level or, at +5 or more, drops it to 0 and keeps the old level in nPreEnchant. ShowEnchant
 * then plays the gauge and sets bFailed. Repair restores nPreEnchant for cash or after an ad, and
 * Cancel discards it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupItemEnchant : UIPage
{
    public static PopupItemEnchant obj;

    public Image imgItem;
    public Text textItemEnchantNum;
    public Text textItemEnchantRate;
    public Text textItemWarning;
    public Text textItemFailed;
    public Text[] textItemStatName;
    public Text[] textItemStatNum;
    public Text[] textItemStatDiff;
    public GameObject[] goItemStat;
    public Image imgEnchantGuage;
    public Text textBtnEnchant;
    public Text textBtnClose;
    public Text textBtnAds;
    public Text textBtnCash;
    public Text textBtnCancel;
    public Text textEnchantPrice;
    public Text textRepairPrice;
    public Button[] btnEnchant;
    public GameObject goEnchant;
    public GameObject goFail;
    public Text textUpgSucc;
    public Text textUpgFail;
    public TypefaceAnimator taUpgSucc;
    public TypefaceAnimator taUpgFail;
    public ParticleElt psSucc;
    public ParticleElt psFail;
    public ParticleSystemRenderer[] pRender;

    /// <summary>
    /// Set by RefreshItem, and read by every later action to find the item.
    /// </summary>
    private long uid;
    private bool bFailed = false;
    /// <summary>
    /// The level held before a failed enchant reset it. −1 means there is nothing to restore.
    /// </summary>
    private int nPreEnchant = -1;

    protected override void Awake()
    {
        base.Awake();

        obj = this;

        textItemWarning.text = BData.GetString("UI0189");
        textItemFailed.text = BData.GetString("UI0190") + "\n" + BData.GetString("UI0191");
        textBtnEnchant.text = BData.GetString("UI0183");
        textBtnAds.text = BData.GetString("UI0192");
        textBtnCash.text = BData.GetString("UI0178");
        textBtnClose.text = BData.GetString("UI0149");
        textBtnCancel.text = BData.GetString("UI0149");
        textUpgSucc.text = BData.GetString("UI0175");
        textUpgFail.text = BData.GetString("UI0176");

        bFailed = false;
    }

    public void RefreshItem(long _uid)
    {
        for (int i = 0; i < pRender.Length; i++)
        {
            // Draws the effect particles two orders above this popup's canvas so they show over
            // it.
            pRender[i].sortingOrder = canvas.sortingOrder + 2;
        }
        uid = _uid;
        CC.PlayerEquipData pData = Info.GetPlayerItem(uid);
        CC.EquipData eData = BData.GetEquip(pData.sID);
        // +10 is the cap. At the cap, the rate, next-level text and stat gains are skipped,
        // because the per-level tables are indexed by the current enchant.
        bool bLast = pData.nItemEnchant >= 10;

        imgItem.sprite = RSMgr.GetSprite(eData.strSprite);

        textItemEnchantRate.text = string.Empty;
        // Cost is 50 + 30·level + 10·level·table value, less the trait percent. For level 10 with
        // a table value of 3, 50+300+300 = 650, and a 10 trait gives 650 − 65 = 585. Enchant
        // repeats this formula, so both must change together.
        int nEnchantPrice = 50 + pData.nItemLevel * 30 + (pData.nItemLevel * 10 * Info.nLevelItemUpg[pData.nItemEnchant]);
        nEnchantPrice = (int)(nEnchantPrice - nEnchantPrice * Info.GetTraitFactor(CC.Trait.eItemUpCost) * 0.01f);

        int nPrice = 0;
        if (bFailed == true)
        {
            // The repair cash price is rounded 1 + 0.5·level + 0.1·level·lost level. Level 10 that
            // lost +6 costs 1+5+6 = 12.
            nPrice = Mathf.RoundToInt(1 + pData.nItemLevel * 0.5f + pData.nItemLevel * 0.1f * nPreEnchant);
        }

        textItemEnchantNum.text = "+" + pData.nItemEnchant.ToString();
        if (!bLast)
        {
            // The rate table holds percents, so a value of 75 shows as "75%".
            textItemEnchantRate.text = BData.GetString("UI0188") + " : " + (Info.fRateItemUpg[pData.nItemEnchant] * 0.01f).ToString("##0.#%");
            textItemEnchantNum.text += " ▶ +" + (pData.nItemEnchant + 1).ToString();
        }
        
        textRepairPrice.text = nPrice.ToString();
        textRepairPrice.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textRepairPrice.preferredWidth);
        textEnchantPrice.text = nEnchantPrice.ToString("N0") + "G";

        for (int i = 0; i < 4; i++)
        {
            goItemStat[i].SetActive(pData.eStat[i] != CC.Stat.eNone);
            // Reads activeInHierarchy right after SetActive, so a row also counts as hidden if a
            // parent is inactive.
            if (goItemStat[i].activeInHierarchy == false)
            {
                continue;
            }

            textItemStatName[i].text = "◈ " + Info.GetStatName(pData.eStat[i]);
            textItemStatNum[i].text = (Info.GetStatConvert(pData, i, pData.nItemEnchant).ToString("#####0.#")) + (Info.bStatPer[(int)pData.eStat[i]] == true ? "%" : string.Empty);

            if (bLast == true)
            {
                textItemStatDiff[i].text = string.Empty;
            }
            else
            {
                textItemStatDiff[i].text = "▲(+" + (Info.GetStatConvert(pData, i, pData.nItemEnchant + 1) - Info.GetStatConvert(pData, i, pData.nItemEnchant)).ToString("#####0.#") + (Info.bStatPer[(int)pData.eStat[i]] == true ? "%" : string.Empty) + ")";
            }
        }

        btnEnchant[0].interactable = !bLast;
        // Index 0 is the gold enchant button and index 2 the ad button. Index 1 is handled by
        // ShowEnchant.
        btnEnchant[2].interactable = Info.CanAds();

        imgEnchantGuage.fillAmount = 0f;

        goEnchant.SetActive(!bFailed);
        goFail.SetActive(bFailed);
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            if (goEnchant.activeInHierarchy)
            {
                Close();
            }
            else if (goFail.activeInHierarchy)
            {
                Cancel();
            }
        }
    }

    public void Enchant()
    {
        CC.PlayerEquipData pData = Info.GetPlayerItem(uid);
        int nEnchantPrice = 50 + pData.nItemLevel * 30 + (pData.nItemLevel * 10 * Info.nLevelItemUpg[pData.nItemEnchant]);
        nEnchantPrice = (int)(nEnchantPrice - nEnchantPrice * Info.GetTraitFactor(CC.Trait.eItemUpCost) * 0.01f);

        // Gold is checked before the roll, so a short balance changes nothing.
        if (PageMain.obj.nGold < nEnchantPrice)
        {
            UIMgr.GetMsg().SetMsg(BData.GetString("UI0106"));
            return;
        }

        // Succeeds when a roll in [0, 100) is below the level's rate percent.
        bool bSucc = UnityEngine.Random.Range(0f, 100f) < Info.fRateItemUpg[pData.nItemEnchant];
        Info.PlaySound("Cash2");
        PageMain.obj.nGold -= nEnchantPrice;
        // Cleared on every attempt, so a restore chance from an earlier failure is lost once the
        // player tries again.
        nPreEnchant = -1;

        if (bSucc == true)
        {
            pData.nItemEnchant++;
            Info.AddDailyProgress(CC.Daily.eUpgEquip, 1, CC.Operation.eAdd);
        }
        else
        {
            // A failure below +5 keeps the level, and nPreEnchant stays −1.
            if (pData.nItemEnchant >= 5)
            {
                nPreEnchant = pData.nItemEnchant;
                pData.nItemEnchant = 0;
            }
        }

        // The outcome is saved before the animation, so closing mid-animation does not undo it.
        SaveManager.Save();
        
        StartCoroutine(ShowEnchant(bSucc));
    }

    public void CallRepair(bool bPaid)
    {
        if (bPaid == true)
        {
            Repair(true);
        }
        else
        {
            // The ad path only requests the ad here and does not repair.
            UIMgr.single.ShowAd(CC.Ads.eRepairItem);
        }
    }

    public void Repair(bool bPaid)
    {
        CC.PlayerEquipData pData = Info.GetPlayerItem(uid);
        // Depends on nPreEnchant still holding the lost level, so it must run before Cancel or
        // another Enchant clears it.
        int nPrice = Mathf.RoundToInt(1 + pData.nItemLevel * 0.5f + pData.nItemLevel * 0.1f * nPreEnchant);

        if (bPaid == true && PageMain.obj.nCash < nPrice)
        {
            UIMgr.ShowCashShop();
            return;
        }

        if (bPaid == true)
        {
            PageMain.obj.nCash -= nPrice;
        }

        // Puts the lost level back and closes the fail state before the save.
        pData.nItemEnchant = nPreEnchant;
        nPreEnchant = -1;
        bFailed = false;
        SaveManager.Save();

        Info.PlaySound("Archive");

        RefreshItem(uid);
    }

    private IEnumerator ShowEnchant(bool bSucc)
    {
        // Locks both enchant buttons for the one-second gauge. Button 1 comes back at the end, and
        // RefreshItem decides button 0.
        btnEnchant[0].interactable = btnEnchant[1].interactable = false;

        float fTime = 0;
        while (true)
        {
            fTime += Time.deltaTime;
            fTime = Mathf.Min(1, fTime);
            imgEnchantGuage.fillAmount = fTime;

            if (fTime >= 1)
            {
                break;
            }

            yield return null;
        }

        if (bSucc == true)
        {
            Info.PlaySound("Congr");
            taUpgSucc.Play();
            psSucc.Play();
        }
        else
        {
            Info.PlaySound("Miss");
            taUpgFail.Play();
            psFail.Play();
        }
        // The fail panel opens only when a level was actually lost, not on every failure.
        if (nPreEnchant != -1)
        {
            bFailed = true;
        }

        RefreshItem(uid);

        btnEnchant[1].interactable = true;
    }

    public void Cancel()
    {
        bFailed = false;
        nPreEnchant = -1;
        RefreshItem(uid);
    }

    public void Close()
    {
        UIMgr.RemoveTop();
        // Returns to the main page's detail view of the same item.
        PageMain.obj.SetDetailEquip(uid);
    }
}
