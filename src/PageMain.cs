using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root page of the Main scene: gold, cash and level, the daily badge, level-up rewards and the
/// auto-play switch.
/// </summary>
public class PageMain : UIMgr
{
    public static PageMain obj;

    public Text textGold;
    public Text textCash;
    public Text textLevel;
    public Text textAutoPlay;
    public Text[] textDetail;
    public GameObject goDailyAlarm;

    public int nGold
    {
        get { return Info.save.nGold; }
        set
        {
            Info.save.nGold = value;
            Refresh();
        }
    }

    public int nCash
    {
        get { return Info.save.nCash; }
        set
        {
            Info.save.nCash = value;
            Refresh();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        obj = this;
    }

    protected override void Start()
    {
        base.Start();

        Info.CheckNewDaily();
        Refresh();
        GPGSMgr.single.CheckAchievement();
        RefreshAlarm();
        CheckLevelUp();
    }

    public void PlaySound(string strName)
    {
        AudioSource.PlayClipAtPoint(RSMgr.GetAudio(strName), Vector3.zero);
    }

    public void Refresh()
    {
        textGold.text = BData.GetString("UI0003") + " " + Info.save.nGold.ToString("N0");
        textCash.text = BData.GetString("UI0004") + " " + Info.save.nCash.ToString("N0");
        // The level is recomputed from the exp, which a finished run has raised since the load.
        textLevel.text = BData.GetString("UI0006") + " " + Info.CheckLevel().ToString();
        textAutoPlay.text = BData.GetString("UI0007") + (Info.bAutoPlay ? " ON" : " OFF");
    }

    public void RefreshAlarm()
    {
        goDailyAlarm.SetActive(Info.CheckDaily());
    }

    /// <summary>
    /// nLastRewardedLevel is the highest level already paid; level 1 pays nothing, so it counts as
    /// paid. PopupLevelUp.ClickNormal raises it and calls this again for the next one.
    /// </summary>
    public void CheckLevelUp()
    {
        if (UIMgr.focused is PopupLevelUp)
        {
            return;
        }

        if (Info.save.nLastRewardedLevel < 1)
        {
            Info.save.nLastRewardedLevel = 1;
        }

        if (Info.CheckLevel() > Info.save.nLastRewardedLevel)
        {
            PopupLevelUp popup = UIMgr.AddPage("PopupLevelUp") as PopupLevelUp;
            popup.SetLevelUp(Info.save.nLastRewardedLevel + 1);
        }
    }

    public void SetDetailEquip(long uid)
    {
        string[] strDesc = Info.GetEquipDiffDesc(uid, true);

        // Stat names, their values, and the main stat line.
        for (int i = 0; i < 3; i++)
        {
            textDetail[i].text = strDesc[i];
        }
    }

    public void ClickAutoPlay()
    {
        Info.bAutoPlay = !Info.bAutoPlay;
        Refresh();
    }
}
