using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number that the debug tools set with two buttons (Increase and Decrease), shown in a label.
/// </summary>
public class DebugToolsNumberSelector : MonoBehaviour
{
    public int Value;

    public int minValue = 1;
    public int maxValue = 9999;

    public Text valueLabel;

    private int _shownValue = int.MinValue;

    void Update()
    {
        // Value is a plain field that others set, so the label follows it here.
        if (valueLabel != null && _shownValue != Value)
        {
            _shownValue = Value;
            valueLabel.text = Value.ToString();
        }
    }

    public void Increase()
    {
        Value = Math.Min(maxValue, Value + 1);
    }

    public void Decrease()
    {
        Value = Math.Max(minValue, Value - 1);
    }
}
