// Stand-in for the LeanTween tweening asset: linear tweens driven by game time from a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear, easeOutCubic, easeInQuad, easeOutExpo, easeInOutCirc, easeOutQuad
}

public class LTDescr
{
    public GameObject go;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Vector3 v3From, v3To;
    internal float fTime, fPassed, fDelay;
    internal int nLoop = 1;
    internal bool bStarted, bPingPong, bDead;
    internal Action onComplete;

    /// <summary>
    /// The ease type is ignored, so every tween here runs linearly; real LeanTween shapes progress
    /// by the chosen curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType eType) => this;

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    public LTDescr setDelay(float fDelay)
    {
        this.fDelay = fDelay;
        return this;
    }

    // Every loop type the scripts set restarts from the start.
    public LTDescr setLoopType(LeanTweenType eType) => this;

    public LTDescr setLoopCount(int nCount)
    {
        nLoop = nCount == 0 ? 1 : nCount;
        return this;
    }

    public LTDescr setLoopPingPong() => setLoopPingPong(-1);

    public LTDescr setLoopPingPong(int nCount)
    {
        bPingPong = true;
        nLoop = nCount < 0 ? -1 : Math.Max(1, nCount) * 2;
        return this;
    }

    // One frame of game time; true when the tween is over.
    internal bool Step(float fDelta)
    {
        if (fDelay > 0)
        {
            fDelay -= fDelta;
            if (fDelay > 0) return false;
            fDelta = -fDelay;
        }
        if (!bStarted)
        {
            bStarted = true;
            v3From = get();
        }
        fPassed += fDelta;
        float fRate = fTime <= 0 ? 1 : Math.Min(1, fPassed / fTime);
        set(v3From + (v3To - v3From) * fRate);
        if (fRate < 1) return false;
        if (nLoop > 0 && --nLoop == 0) return true;
        fPassed = fTime <= 0 ? 0 : fPassed - fTime;
        if (bPingPong)
        {
            Vector3 v3 = v3From;
            v3From = v3To;
            v3To = v3;
        }
        return false;
    }
}

public static class LeanTween
{
    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (LTDescr d in listTween.ToArray())
            {
                if (d.bDead) continue;
                if (d.go == null)
                {
                    Remove(d);
                    continue;
                }
                if (!d.Step(Time.deltaTime)) continue;
                Remove(d);
                d.onComplete?.Invoke();
            }
        }
    }

    static List<LTDescr> listTween = new List<LTDescr>();
    static Runner runner;

    static void Remove(LTDescr d)
    {
        d.bDead = true;
        listTween.Remove(d);
    }

    static LTDescr Add(GameObject go, Func<Vector3> get, Action<Vector3> set, Vector3 v3To, float fTime)
    {
        if (runner == null)
        {
            listTween.Clear();
            GameObject goRunner = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(goRunner);
            runner = goRunner.AddComponent<Runner>();
        }
        LTDescr d = new LTDescr { go = go, get = get, set = set, v3To = v3To, fTime = fTime };
        listTween.Add(d);
        return d;
    }

    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in listTween.ToArray())
        {
            if (d.go == go) Remove(d);
        }
    }

    /// <summary>
    /// A transform that is not a RectTransform gives null here and then fails. Real LeanTween
    /// scales any GameObject's transform.
    /// </summary>
    public static LTDescr scale(GameObject go, Vector3 v3To, float fTime) => scale(go.transform as RectTransform, v3To, fTime);

    public static LTDescr scale(RectTransform rt, Vector3 v3To, float fTime)
        => Add(rt.gameObject, () => rt.localScale, v => rt.localScale = v, v3To, fTime);

    public static LTDescr move(RectTransform rt, Vector3 v3To, float fTime)
        => Add(rt.gameObject, () => rt.anchoredPosition, v => rt.anchoredPosition = v, v3To, fTime);

    public static LTDescr moveX(RectTransform rt, float fTo, float fTime)
        => Add(rt.gameObject, () => new Vector3(rt.anchoredPosition.x, 0, 0), v => rt.anchoredPosition = new Vector2(v.x, rt.anchoredPosition.y), new Vector3(fTo, 0, 0), fTime);

    public static LTDescr moveY(RectTransform rt, float fTo, float fTime)
        => Add(rt.gameObject, () => new Vector3(rt.anchoredPosition.y, 0, 0), v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v.x), new Vector3(fTo, 0, 0), fTime);

    // Turns by fAngle degrees about the z axis from the rotation it has when it starts.
    public static LTDescr rotate(RectTransform rt, float fAngle, float fTime)
    {
        Quaternion q = Quaternion.identity;
        LTDescr d = Add(rt.gameObject, () => Vector3.zero, v => rt.localRotation = q * Quaternion.Euler(0, 0, v.x), new Vector3(fAngle, 0, 0), fTime);
        d.get = () => { q = rt.localRotation; return Vector3.zero; };
        return d;
    }

    public static LTDescr textAlpha(RectTransform rt, float fTo, float fTime)
    {
        UnityEngine.UI.Text text = rt.gameObject.GetComponent<UnityEngine.UI.Text>();
        return Add(rt.gameObject, () => new Vector3(text.color.a, 0, 0), v => { Color c = text.color; c.a = v.x; text.color = c; }, new Vector3(fTo, 0, 0), fTime);
    }
}
