using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One monster skill and the gauge of its cooldown.
/// </summary>
public class SkillGauge : MonoBehaviour
{
    public CC.SkillData info;
    public Image imgFill;

    public void SetSkill(short sID)
    {
        info = sID < 0 ? null : BData.GetSkill(sID);
        gameObject.SetActive(info != null);
        if (info != null) RefreshGauge(0);
    }

    public void RefreshGauge(int nCool)
    {
        // A skill with no cooldown fires every turn; its gauge is read against 1 to stay finite.
        imgFill.fillAmount = nCool / (float)Mathf.Max(1, info.nCool);
    }
}
