using UnityEngine;

/// <summary>
/// A particle effect; nothing is rendered here, so playing it only shows its object.
/// </summary>
public class ParticleElt : MonoBehaviour
{
    public void Play()
    {
        gameObject.SetActive(true);
    }
}
