// Stand-in for the title screen's ad-package panel: Load answers OnLoaded, Show shows it, Hide closes it and raises OnHide.
using System;
using UnityEngine;

public class ActPackage : MonoBehaviour
{
    public event Action OnHide;
    public event Action<bool, string> OnLoaded;

    /// <summary>Whether a package is there to show (the scene's setting).</summary>
    [SerializeField] private bool enable = true;

    public bool IsShown { get; private set; }

    public bool EnableDisplay()
    {
        return enable;
    }

    public void Load()
    {
        AdManager.History.Add("package load");
        if (OnLoaded != null)
            OnLoaded(true, "loaded");
    }

    public void Show()
    {
        IsShown = true;
        AdManager.History.Add("package show");
    }

    /// <summary>The panel's close button.</summary>
    public void Hide()
    {
        IsShown = false;
        AdManager.History.Add("package hide");
        if (OnHide != null)
            OnHide();
    }
}
