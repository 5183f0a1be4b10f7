using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small UI helpers shared by the pages.
/// </summary>
public static class BUtil
{
    public static void Alpha(Image img, float fAlpha)
    {
        Color color = img.color;
        color.a = fAlpha;
        img.color = color;
    }
}
