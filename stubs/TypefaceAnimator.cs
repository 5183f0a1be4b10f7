// Stand-in for the TypefaceAnimator text effect asset: no animation, only its progress value.
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
    public float progress;

    public void Play()
    {
        progress = 1;
    }

    public void Stop()
    {
    }
}
