using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, save folder, save and random seed; the game is started as the
/// example starts it, and no test may leave an exception logged by the frame loop.
/// </summary>
public abstract class Harness : IDisposable
{
    protected Harness()
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "beat-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        UnityEngine.Random.InitState(7);
        Info.save = new CC.SaveData();
        Info.bAutoPlay = false;
        Info.eAds = CC.Ads.eNone;
        AdColony.bV4VCReady = true;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        GooglePlayGames.PlayGamesPlatform.Instance.dictAchievement.Clear();
        GooglePlayGames.PlayGamesPlatform.Instance.dictScore.Clear();
        BData.Load();
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(Application.persistentDataPath, true);
        Assert.Empty(Host.listError);
    }

    /// <summary>The Start scene as the example builds it, on the test's save, run until the loading bar is full.</summary>
    protected static PageStart StartGame()
    {
        SaveManager.Save();
        Program.Start();
        Wait(3);
        return UIMgr.single as PageStart;
    }

    /// <summary>Start scene, then Main with the language already chosen.</summary>
    protected static PageMain ToMain()
    {
        Info.save.bLang = true;
        StartGame();
        SceneManager.LoadScene("Main");
        Wait(0.1f);
        return PageMain.obj;
    }

    protected static void Wait(float fSec) => Program.Wait(fSec);

    protected static object Click(string strTarget, params string[] strArg) => Program.Click(strTarget, strArg);
}
