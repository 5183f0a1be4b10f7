/*
 * A popup page with two button layouts. SetMsg shows a single OK, and SetYesNo shows Yes and No
 * and records a key. ClickYes and ClickNo switch on that key after closing the popup. Every button
 * first removes the top page, so the popup must be the top page when it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup: a message with OK, or a Yes/No question whose key says what Yes and No do.
/// </summary>
public class PopupMsg : UIPage
{
    public Text textMsg;
    public Text textOK;
    public Text textYes;
    public Text textNo;
    public GameObject goOK;
    public GameObject goYesNo;

    private string strKey = string.Empty;

    protected override void Update()
    {
        base.Update();

        // Escape acts as OK even in Yes/No mode, closing the popup without running either key's
        // action.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            ClickOK();
        }
    }

    public void SetMsg(string strMsg)
    {
        // Clearing the key keeps a popup reused after a Yes/No question from acting on the old
        // key.
        strKey = string.Empty;
        textMsg.text = strMsg;
        textOK.text = BData.GetString("UI0001");
        goOK.SetActive(true);
        goYesNo.SetActive(false);
    }

    public void SetYesNo(string strKey, string strMsg, string strYes, string strNo, bool bAds)
    {
        this.strKey = strKey;
        textMsg.text = strMsg;
        textYes.text = strYes;
        textNo.text = strNo;
        goOK.SetActive(false);
        goYesNo.SetActive(true);
    }

    public void ClickOK()
    {
        UIMgr.RemoveTop();
    }

    public void ClickYes()
    {
        UIMgr.RemoveTop();

        // Any other key just closes the popup.
        switch (strKey)
        {
            case "AdsDailyRefresh":
                UIMgr.single.ShowAd(CC.Ads.eDailyRefresh);
                break;
            case "AdsRefreshChest":
                UIMgr.single.ShowAd(CC.Ads.eRefreshChest);
                break;
            case "AdsGold":
                UIMgr.single.ShowAd(CC.Ads.eDoubleGold);
                break;
        }
    }

    public void ClickNo()
    {
        UIMgr.RemoveTop();

        // Turning down the double gold leaves the result screen, as its OK would.
        if (strKey == "AdsGold")
        {
            UIMgr.AddPage("PopupLoading");
            PopupLoading.obj.LoadScene("Main");
        }
    }
}
