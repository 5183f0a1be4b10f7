/*
 * Shows the end-of-battle results, applies them to the save and hands out up to three reward
 * chests. Awake works out the final score, gold, exp and TP exp from the battle totals and
 * bonuses, then fills and sizes the labels. It also adds the totals to the save, updates daily
 * progress, best score and best gold, sends the best score to the leaderboards, starts the chest
 * arrows, calls CreateChest and saves. CreateChest rolls each chest's reward and grants it at
 * once, while ClickChest only reveals it. ClickOK opens the next closed chest first, and only when
 * all are open does it offer ad gold or load the Main scene. RefreshChest rolls a new set once per
 * popup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupGameResult : UIPage
{
    public static PopupGameResult obj;

    public Text textScore;
    public Text textScoreSub;
    public Text textGold;
    public Text textGoldSub;
    public RectTransform rtGoldRecord;
    public Text textExp;
    public Text textExpSub;
    public Text textCombo;
    public GameObject goComboSub;
    public Text textPerfect;
    public GameObject goPerfectSub;
    public Text textTPExp;
    public Text textTPExpSub;
    public Text textPlayTime;
    public GameObject goGameOver;

    public GameObject goRefresh;

    public Text textStage;
    public Image imgNew;
    public Image imgChar;


    public Button[] btnChest;
    public Image[] imgChest;
    public Image[] imgChestOpen;
    public Image[] imgChestItem;
    public Image[] imgChestItemClass;
    public Image[] imgChestArrow;
    public Text[] textChestReward;
    public TypefaceAnimator[] taChestReward;
    public Text[] textChestItemClass;
    public Text[] textChestItemLv;
    /// <summary>
    /// Set by the first RefreshChest call. It blocks any later re-roll and keeps the refresh button
    /// hidden.
    /// </summary>
    private bool bRefreshed = false;

    protected override void Awake()
    {
        base.Awake();

        obj = this;

        textScore.text = Info.nBattleScore.ToString("N0");
        float traitScore = PageBattle.obj.player.fStat[(int)CC.Stat.eScorePer];
        float traitGold = PageBattle.obj.player.fStat[(int)CC.Stat.eGoldPer];
        // Double exp adds 100 percentage points to this bonus. traitExp feeds only the exp bonus
        // label below, and nExp is added to the save unchanged.
        float traitExp = PageBattle.obj.player.fStat[(int)CC.Stat.eExpPer] + (Info.bDoubleExp == true ? 100 : 0);
        float bonusTPExp = 0;
        if (Info.save.bDoubleTPExp == true)
        {
            bonusTPExp = 100;
        }

        // The score is scaled by one percent per level plus the score trait percent, then
        // truncated. For example, 10,000 at level 5 with a 20 trait gives 10,000 × 1.25 = 12,500.
        int nScore = (int)(Info.nBattleScore * (1.0f + Info.nLevel * 0.01f + traitScore * 0.01f));
        int nGold = Info.nBattleGold;
        int nExp = Info.nBattleExp;
        // With the double TP bonus set to 100, TP exp doubles, so 40 becomes 80.
        int nTPExp = (int)(Info.nBattleTPExp * (1 + bonusTPExp * 0.01f));
        // This must be computed before nMaxGold is raised further down, or it could never be true.
        bool bNewGold = Info.save.nMaxGold < nGold;

        textScore.text = nScore.ToString("N0");
        textGold.text = nGold.ToString("N0");
        textExp.text = nExp.ToString("N0");
 
        textScoreSub.text = string.Empty;
        textGoldSub.text = string.Empty;
        textExpSub.text = string.Empty;
        // nBoss is shown plus one with two digits, so nBoss 2 shows "STAGE 03".
        textStage.text = "STAGE " + (Info.nLastStat.nBoss + 1).ToString("00");
        TimeSpan t = TimeSpan.FromSeconds(Info.fPlayTime);
        textPlayTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        imgChar.sprite = RSMgr.GetSprite(BData.GetUnit(Info.save.sEquipUnit).strSprite);

        if (Info.nLevel > 0)
        {
            textScoreSub.text = BData.GetString("UI0078") + " " + Info.nLevel.ToString() + "%";
        }

        if (traitScore > 0f)
        {
            // The stat name key is "STAT0" followed by the score stat's enum value plus one. A
            // trait of 20 formats as " 20%".
            textScoreSub.text += ", " + BData.GetString("STAT0" + ((int)CC.Stat.eScorePer + 1).ToString()) + (traitScore * 0.01f).ToString(" ###0%");
        }

        textGoldSub.transform.parent.gameObject.SetActive(traitGold > 0f);
        rtGoldRecord.gameObject.SetActive(bNewGold == true);
        // This reads activeInHierarchy, which depends on the parent state set two lines above, so
        // that SetActive must come first. The record badge moves further left when the gold bonus
        // label is showing.
        rtGoldRecord.anchoredPosition = new Vector2(textGoldSub.gameObject.activeInHierarchy ? -136 : -24, 0);

        if (traitGold > 0f)
        {
            // The trait is a percent number, so 15 becomes 0.15 and shows as "+15%".
            textGoldSub.text = "+" + (traitGold * 0.01f).ToString("###0%");
        }

        textExpSub.transform.parent.gameObject.SetActive(traitExp > 0f);
        if (traitExp > 0f)
        {
            textExpSub.text = "+" + (traitExp * 0.01f).ToString("###0%");
            textExpSub.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textExpSub.preferredWidth);
        }

        textCombo.text = Info.nLastStat.nMaxCombo.ToString("####0");
        goComboSub.SetActive(Info.bNewRecordCombo);

        textPerfect.text = Info.nLastStat.nAdj[(int)CC.Adj.ePerfect].ToString();
        goPerfectSub.SetActive(Info.bNewRecordPerfect);

        textTPExp.text = nTPExp.ToString();
        textTPExpSub.transform.parent.gameObject.SetActive(bonusTPExp > 0f);
        textTPExpSub.text = "+" + (bonusTPExp * 0.01f).ToString("###0%");

        // Each value label is resized to its text width, so the elements anchored next to it
        // follow the text length.
        textExp.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textExp.preferredWidth);
        textGold.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textGold.preferredWidth);
        textCombo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textCombo.preferredWidth);
        textPerfect.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textPerfect.preferredWidth);
        textTPExp.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTPExp.preferredWidth);
        // Places the NEW badge 128 units left of the score text's left edge, treating the text as
        // centred.
        imgNew.rectTransform.anchoredPosition = new Vector2(-textScore.preferredWidth * 0.5f - 128, imgNew.rectTransform.anchoredPosition.y);

        // Battle rewards go into the save here in Awake, so they are credited when the popup
        // opens, not when OK is pressed.
        Info.save.nGold += nGold;
        Info.save.nExp += nExp;
        Info.save.nTraitExp += nTPExp;
        Info.AddDailyProgress(CC.Daily.eGetGold, nGold, CC.Operation.eMax);
        Info.AddDailyProgress(CC.Daily.eScore, nScore, CC.Operation.eMax);

        // The badge is decided before nMaxScore is overwritten just below. Both checks must
        // compare against the old best.
        imgNew.gameObject.SetActive(Info.save.nMaxScore < nScore);
        if (Info.save.nMaxScore < nScore)
        {
            Info.save.nMaxScore = nScore;
            Info.save.sLastUnit = Info.save.sEquipUnit;
        }

        // Submits only when signed in and the stored best is at least the "UserMaxScore" value in
        // PlayerPrefs, which defaults to 0.
        if (GPGSMgr.single.bLogin == true && Info.save.nMaxScore >= PlayerPrefs.GetInt("UserMaxScore", 0))
        {
            dreamloLeaderBoard.obj.AddScore(Info.GetUserName(), (int)Info.save.nMaxScore, Info.save.sLastUnit);
            PlayerPrefs.SetString("UserName", Info.GetUserName());
        }
        if (Info.save.nMaxGold < nGold)
        {
            Info.save.nMaxGold = nGold;
        }

        GPGSMgr.single.ReportLeaderBoard();

        // The three arrows bob 32 units in a ping-pong loop. CreateChest hides the arrows of slots
        // that get no chest.
        LeanTween.moveY(imgChestArrow[0].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong();
        LeanTween.moveY(imgChestArrow[1].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong();
        LeanTween.moveY(imgChestArrow[2].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong();
        CreateChest();

        // Saves after CreateChest, because chest rewards are also written to the save there.
        SaveManager.Save();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            ClickOK();
        }
    }

    public void ClickOK()
    {
        // While any chest is still closed, OK or Escape opens the first one instead of leaving the
        // screen.
        for (int i = 0; i < 3; i++)
        {
            if (btnChest[i].interactable == true)
            {
                ClickChest(i);
                return;
            }
        }

        // Has a 10% chance, only when battle gold is over 5000 and ads are available. The message
        // offers twice the battle gold.
        if (Info.nBattleGold > 5000 && UnityEngine.Random.Range(0, 100) < 10 && Info.CanAds())
        {
            UIMgr.GetMsg().SetYesNo("AdsGold", BData.GetString("UI0103"), BData.GetString("UI0104").Replace("[Gold]", (Info.nBattleGold * 2).ToString()), BData.GetString("UI0105").Replace("[Gold]", Info.nBattleGold.ToString()), true);
        }
        else if (UIMgr.focused == this)
        {
            UIMgr.AddPage("PopupLoading");
            PopupLoading.obj.LoadScene("Main");
        }
    }

    public void CreateChest()
    {
        // Clears all three slots first, so slots left without a chest stay blank and can't be
        // clicked.
        for (int i = 0; i < 3; i++)
        {
            btnChest[i].interactable = false;
            imgChestOpen[i].gameObject.SetActive(false);
            imgChestItem[i].enabled = false;
            imgChestItemClass[i].enabled = false;
            textChestItemClass[i].text = string.Empty;
            textChestItemLv[i].text = string.Empty;
            textChestReward[i].text = string.Empty;
            taChestReward[i].Stop();
            imgChestArrow[i].enabled = false;
        }

        int j = 0;
        int rnd = 0;

        // Gives one chest per stage, walking down from the reached boss stage to 1, with at most
        // three. nBoss 5 gives stages 5, 4 and 3, and nBoss 0 gives no chests.
        for (int i = Info.nLastStat.nBoss; i > 0; i--)
        {
            if (j >= 3)
            {
                break;
            }
        
            // The stage id is difficulty × 100 + i + 1, so difficulty 1 with i 5 reads stage 106.
            CC.StageData sData = BData.GetStage((short)(Info.nDifficult * 100 + i + 1));
            // The integer Random.Range excludes its maximum, so num lies from nDropMin up to
            // nDropMax − 1.
            int num = UnityEngine.Random.Range(sData.nDropMin, sData.nDropMax);
            int type = 0;

            // Gives cash below 1 (1%), a TP point below 4 (3%), an item below 54 (50%), and gold
            // otherwise (46%).
            float per = UnityEngine.Random.Range(0f, 100f);
            if (per < 1f)
            {
                type = 1;
            }
            else if (per < 4f)
            {
                type = 2;
            }
            else if (per < 54f)
            {
                type = 3;
            }
            else
            {
                type = 4;
            }

            // A player owning one equipment item or none always gets an item chest.
            if (Info.save.dictEquip.Count <= 1)
            {
                type = 3;
            }

            // Rolled for every chest but read only in the item case.
            int rnd2 = UnityEngine.Random.Range(0, 10000);

            btnChest[j].interactable = true;
            imgChest[j].sprite = RSMgr.GetSprite(GetChestImage(num));
            imgChestArrow[j].enabled = true;

            switch (type)
            {
                case 1:
                    // Cash is 1 plus a roll in [0, round(2·num/99)]. For num 50, round(1.01) = 1,
                    // so the reward is 1 or 2.
                    rnd = 1 + UnityEngine.Random.Range(0, 1 + Mathf.RoundToInt(2 * num / 99f));
                    textChestReward[j].text = BData.GetString("UI0178") + "+" + rnd.ToString();
                    Info.save.nCash += rnd;
                    taChestReward[j].progress = 0;
                    break;
                case 2:
                    rnd = 1;
                    textChestReward[j].text = "T.P +1";
                    Info.save.nTrait += 1;
                    taChestReward[j].progress = 0;
                    break;
                case 3:
                    //아이템
                    if (rnd2 < 500) rnd = 3;
                    else if (rnd2 < 1500) rnd = 2;
                    else if (rnd2 < 6000) rnd = 1;
                    else rnd = 0;

                    CC.PlayerEquipData peData = Info.CreateRandomItem(num, (byte)rnd);
                    CC.EquipData eData = BData.GetEquip(peData.sID);
                    
                    Info.AddDailyProgress(CC.Daily.eNewItem, 1, CC.Operation.eOverwrite);
                    Info.AddPlayerItem(peData);

                    // Grades 3, 2 and 1 show as S, A and B. Any other grade shows as C.
                    textChestItemClass[j].text = peData.byGrade == 3 ? "S" : peData.byGrade == 2 ? "A" : peData.byGrade == 1 ? "B" : "C";
                    imgChestItemClass[j].color = peData.byGrade == 3 ? Color.cyan : peData.byGrade == 2 ? new Color(0.12f, 1f, 0f) : peData.byGrade == 1 ? new Color(0.6f, 0, 1f) : new Color(0.4f, 0.4f, 0.4f);
                    imgChestItemClass[j].enabled = true;
                    imgChestItem[j].sprite = RSMgr.GetSprite(eData.strSprite);
                    imgChestItem[j].enabled = true;
                    textChestItemLv[j].text = "Lv." + peData.nItemLevel.ToString();
                    break;
                case 4:
                    //골드
                    rnd = UnityEngine.Random.Range(200 + num * 28, 1100 + num * 100);
                    textChestReward[j].text = "+" + rnd.ToString() + "G";
                    Info.save.nGold += rnd;
                    taChestReward[j].progress = 0;
                    break;
            }

            j++;
        }

        // All rewards are already in the save at this point. Refresh keeps the refresh button
        // hidden while any chest is closed.
        Refresh();
    }

    /// <summary>
    /// Picks a chest sprite in tiers 20 levels wide, so 0–19 gives chest_1, up to chest_5 at 80 and
    /// above.
    /// </summary>
    private string GetChestImage(int nLevel)
    {
        if (nLevel < 20)
        {
            return "chest_1";
        }
        else if (nLevel < 40)
        {
            return "chest_2";
        }
        else if (nLevel < 60)
        {
            return "chest_3";
        }
        else if (nLevel < 80)
        {
            return "chest_4";
        }
        else
        {
            return "chest_5";
        }
    }

    /// <summary>
    /// Only reveals the chest and plays the effects, because its reward was already granted in
    /// CreateChest.
    /// </summary>
    public void ClickChest(int i)
    {
        if (btnChest[i].interactable == false)
        {
            return;
        }

        btnChest[i].interactable = false;
        imgChestOpen[i].gameObject.SetActive(true);
        imgChestArrow[i].enabled = false;
        taChestReward[i].Play();
        Info.PlaySound("Congr");
        Refresh();
    }

    /// <summary>
    /// Rolls a new set of chests, each granted as it is rolled, and saves. The earlier grants are
    /// not taken back.
    /// </summary>
    public void RefreshChest()
    {
        if (bRefreshed == true)
        {
            return;
        }
        bRefreshed = true;
        CreateChest();
        Info.PlaySound("Archive");
        SaveManager.Save();
    }

    /// <summary>
    /// Only opens a yes/no message tagged "AdsRefreshChest".
    /// </summary>
    public void OnRefresh()
    {
        UIMgr.GetMsg().SetYesNo("AdsRefreshChest", BData.GetString("UI0177"), BData.GetString("UI0179"), BData.GetString("UI0149"), true);
    }

    private void Refresh()
    {
        bool bCan = true;

        for (int i = 0; i < 3; i++)
        {
            if (btnChest[i].interactable == true)
            {
                bCan = false;
                break;
            }
        }

        // The refresh button appears only when every chest is open, at least one boss stage was
        // reached, ads are available and no refresh has been used.
        goRefresh.SetActive(bCan == true && Info.nLastStat.nBoss > 0 && Info.CanAds() == true && bRefreshed == false);
    }
}
