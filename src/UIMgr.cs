using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root page of a scene; keeps the stack of open pages, the root first and the focused page last.
/// </summary>
public class UIMgr : UIPage
{
    public static UIMgr single;
    public static List<UIPage> listPage = new List<UIPage>();

    private static bool bSaveLoaded = false;

    public static UIPage focused
    {
        get { return listPage.Count > 0 ? listPage[listPage.Count - 1] : null; }
    }

    protected override void Awake()
    {
        base.Awake();

        single = this;
        listPage = new List<UIPage>() { this };

        // Data, save and resources are read once per run, by the first root page that wakes.
        if (BData.bLoaded == false)
        {
            BData.Load();
        }

        if (bSaveLoaded == false)
        {
            bSaveLoaded = true;
            SaveManager.Load();
        }

        if (RSMgr.loaded == false)
        {
            RSMgr.Load();
        }
    }

    public static UIPage AddPage(string strName)
    {
        UIPage page = Instantiate(Resources.Load<GameObject>("UI/" + strName), single.transform).GetComponent<UIPage>();

        // Each page draws 10 orders above the one below, leaving room for its effects between.
        page.canvas.overrideSorting = true;
        page.canvas.sortingOrder = listPage.Count * 10;
        listPage.Add(page);

        return page;
    }

    public static void RemoveTop()
    {
        if (listPage.Count <= 1)
        {
            return;
        }

        UIPage page = listPage[listPage.Count - 1];
        listPage.RemoveAt(listPage.Count - 1);
        Destroy(page.gameObject);
    }

    public static PopupMsg GetMsg()
    {
        return AddPage("PopupMsg") as PopupMsg;
    }

    /// <summary>
    /// The cash shop is billing and not part of this game's code, so this only says cash is short.
    /// </summary>
    public static void ShowCashShop()
    {
        GetMsg().SetMsg(BData.GetString("UI0002"));
    }

    public void ShowAd(CC.Ads eAds)
    {
        Info.eAds = eAds;
        AdColony.ShowV4VC(false, Info.strADCZoneID);
    }

    public static void OnV4VCResult(bool success, string name, int amount)
    {
        // Cleared before the reward so a repeated result cannot pay twice.
        CC.Ads eAds = Info.eAds;
        Info.eAds = CC.Ads.eNone;

        if (success == false)
        {
            return;
        }

        switch (eAds)
        {
            case CC.Ads.eRepairItem:
                PopupItemEnchant.obj.Repair(false);
                break;
            case CC.Ads.eDailyRefresh:
                Info.DailyRefresh();
                break;
            case CC.Ads.eRefreshChest:
                PopupGameResult.obj.RefreshChest();
                break;
            case CC.Ads.eDoubleGold:
                Info.save.nGold += Info.nBattleGold;
                SaveManager.Save();
                AddPage("PopupLoading");
                PopupLoading.obj.LoadScene("Main");
                break;
        }
    }
}
