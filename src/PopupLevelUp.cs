/*
 * Announces a new level and pays 10 cash when claimed. SetLevelUp raises the particles and upper
 * canvas above this popup's canvas. ClickNormal advances nLastRewardedLevel, adds cash, saves,
 * closes, and then calls CheckLevelUp on the main page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupLevelUp : UIPage
{
    public Text textLevel;
    public Text textDesc;
    public Text textBtnA;
    public GameObject goBtnA;
    public Canvas upper;
    public ParticleSystemRenderer[] Light;

    protected override void Awake()
    {
        base.Awake();
        textDesc.text = BData.GetString("UI0112");
        textBtnA.text = BData.GetString("UI0079");
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            // Escape closes without paying or advancing nLastRewardedLevel.
            UIMgr.RemoveTop();
        }
    }

    public void SetLevelUp(int nLevel)
    {
        Info.PlaySound("Congr");
        Light[0].sortingOrder = Light[1].sortingOrder = canvas.sortingOrder + 2;
        upper.sortingOrder = canvas.sortingOrder + 3;
        goBtnA.SetActive(true);
        textLevel.text = nLevel.ToString();
    }

    public void ClickNormal()
    {
        Info.save.nLastRewardedLevel++;
        PageMain.obj.nCash += 10;
        SaveManager.Save();
        UIMgr.RemoveTop();

        Info.PlaySound("Cash");

        // Called after the popup is removed, so any new popup it adds sits on a clean stack.
        PageMain.obj.CheckLevelUp();
    }
}
