// Stand-in for the RhythmTool beat tracker asset: no audio analysis, a fixed tempo from game time.
using UnityEngine;

public class RhythmTool : MonoBehaviour
{
    public float fBPM = 120;
    float fLoad = -1;

    // Finishes 0.5 s of game time later, then sends "OnReadyToPlay" up this object's parents.
    public void PreLoad(AudioClip clip)
    {
        fLoad = 0.5f;
    }

    void Update()
    {
        if (fLoad < 0) return;
        fLoad -= Time.deltaTime;
        if (fLoad > 0) return;
        fLoad = -1;
        gameObject.SendMessageUpwards("OnReadyToPlay");
    }

    // The share of the current beat still to come: 1 at the beat, down to 0 just before the next.
    public float BeatTimer()
    {
        float fBeat = Time.time * fBPM / 60f;
        return 1 - fBeat % 1f;
    }
}
