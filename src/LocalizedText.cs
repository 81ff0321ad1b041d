/*
 * Text component that applies the current localization font once, when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : Text
{
    protected override void Start()
    {
        base.Start();
        font = LocalizationManager.Instance.GetCurrentFontFamily();
    }
}
