/*
 * Lets the player pick a language by index into the save. Selecting shows only the chosen image
 * and reveals the confirm button. Confirm saves and reloads the Main scene when the main page
 * exists, so the new language applies, and otherwise just closes. Escape confirms only once a
 * language is chosen.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupLang : UIPage
{
    public Image[] imgLang;
    public Text textButton;
    public GameObject goButton;

    protected override void Awake()
    {
        base.Awake();
        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this && Info.save.bLang)
        {
            Confirm();
        }
    }
    
    
    public void Refresh()
    {
        for (int i = 0; i < imgLang.Length; i++)
        {
            // Only the chosen image is opaque. None are while bLang is false.
            BUtil.Alpha(imgLang[i], i == Info.save.sLang && Info.save.bLang ? 1.0f : 0f);
        }

        textButton.text = BData.GetString("UI0005");
        goButton.SetActive(Info.save.bLang);
    }

    public void SelectLang(int nLang)
    {
        Info.save.sLang = (short)nLang;
        Info.save.bLang = true;

        Refresh();
    }

    public void Confirm()
    {
        SaveManager.Save();

        if (PageMain.obj != null)
        {
            SceneManager.LoadScene("Main");
        }
        else
        {
            UIMgr.RemoveTop();
        }
    }
}
