/*
 * Shows the three daily quests with their progress, target and cash reward, and lets the player
 * claim a finished one. Awake fills the fixed labels and then calls Refresh. Refresh reads each
 * slot's quest, progress, target and claimed flag from Info and BData, then sets the text, the
 * fill bar, the claim button and the completed marker. GetReward checks the same two conditions
 * again, adds the reward to cash, marks the slot claimed, saves, and redraws this popup and the
 * main page. AdRefresh only opens a confirmation tagged "AdsDailyRefresh", or a notice when ads
 * can't be shown.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupDaily : UIPage
{
    public static PopupDaily single;

    public Text textTitle;
    public Text textDesc1;
    public Text textDesc2;
    public Text textClose;

    public Text[] textQuestTitle;
    public Text[] textQuestProg;
    public Text[] textQuestReward;
    public Text[] textQuestComp;
    public Text[] textQuestGet;
    public Button[] btnGetReward;
    public GameObject[] goQuestComplete;
    public GameObject[] goQuestGetReward;
    public Image[] imgQuestFill;

    public Button btnRefresh;

    protected override void Awake()
    {
        base.Awake();

        single = this;
        
        textTitle.text = BData.GetString("UI0144");
        textDesc1.text = BData.GetString("UI0145");
        textDesc2.text = BData.GetString("UI0146");
        textClose.text = BData.GetString("UI0126");

        // Awake and Refresh both assume exactly three quest slots, so every per-slot array must
        // hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            textQuestComp[i].text = BData.GetString("UI0080");
            textQuestGet[i].text = BData.GetString("UI0079");
        }

        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            Close();
        }
    }

    public void Refresh()
    {
        // Each redraw writes 0 to the "DailyChanged" key in ObscuredPrefs.
        ObscuredPrefs.SetInt("DailyChanged", 0);
        // The refresh button works only while the save records no daily refresh used.
        btnRefresh.interactable = Info.save.bDailyRefreshed == false;

        for (int i = 0; i < 3; i++)
        {
            short idx = Info.GetDailyIndex(i);
            CC.DailyData dData = BData.GetDaily(idx);
            int reward = Info.save.nDailyReward[i];
            int prog = Info.GetDailyProg(i);
            int num = Info.GetDailyNum(i);
            bool bComplete = Info.GetDailyComplete(i);

            // A slot can be claimed only if it is unclaimed and progress has reached the target.
            // For example, progress 5 of 5 or 7 of 5 gives true, and 4 of 5 gives false.
            bool canComplete = !bComplete && prog >= num;
            
            textQuestTitle[i].text = BData.GetString(dData.strDesc).Replace("[Num]", num.ToString());
            textQuestProg[i].text = prog.ToString() + " / " + num.ToString();
            textQuestReward[i].text = reward.ToString();
            // The clamp holds the bar at full when progress passes the target, so 7/5 shows 1, not
            // 1.4.
            imgQuestFill[i].fillAmount = Mathf.Clamp((float)prog / num, 0, 1);

            btnGetReward[i].interactable = canComplete;
            goQuestGetReward[i].SetActive(bComplete == false);
            goQuestComplete[i].SetActive(bComplete == true);
        }

        if (PageMain.obj != null)
        {
            PageMain.obj.RefreshAlarm();
        }
    }

    public void GetReward(int nSlot)
    {
        // These guards repeat the button's conditions, so a stray call cannot pay the same slot
        // twice or pay early.
        if (Info.GetDailyComplete(nSlot) == true)
        {
            return;
        }

        if (Info.GetDailyNum(nSlot) > Info.GetDailyProg(nSlot))
        {
            return;
        }

        Info.PlaySound("Archive");

        Info.save.nCash += Info.save.nDailyReward[nSlot];
        Info.save.bDailyComplete[nSlot] = true;

        if (PageMain.obj != null)
        {
            PageMain.obj.Refresh();
            PageMain.obj.RefreshAlarm();
        }

        // Saving before the redraw keeps the stored cash and claimed flag in step with what the
        // popup then shows.
        SaveManager.Save();

        Refresh();
    }

    public void Close()
    {
        UIMgr.RemoveTop();
    }

    public void AdRefresh()
    {
        if (Info.CanAds() == true)
        {
            UIMgr.GetMsg().SetYesNo("AdsDailyRefresh", BData.GetString("UI0147"), BData.GetString("UI0148"), BData.GetString("UI0149"), true);
        }
        else
        {
            UIMgr.GetMsg().SetMsg(BData.GetString("UI0150"));
        }
    }
}
