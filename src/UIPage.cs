using UnityEngine;

/// <summary>
/// Base of every page and popup; the canvas sets where it draws among the open pages.
/// </summary>
public class UIPage : MonoBehaviour
{
    public Canvas canvas;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }
}
