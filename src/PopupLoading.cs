using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Covers the screen while the next scene loads.
/// </summary>
public class PopupLoading : UIPage
{
    public static PopupLoading obj;

    protected override void Awake()
    {
        base.Awake();
        obj = this;
    }

    public void LoadScene(string strScene)
    {
        SceneManager.LoadScene(strScene);
    }
}
