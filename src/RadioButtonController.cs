using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups child RadioButtons, gives each its child order as ID and keeps at most one toggled unless
/// multi-selection is on.
/// </summary>
public class RadioButtonController : MonoBehaviour
{
    public bool allowMultiSelection;
    /// <summary>
    /// 1-based, unlike button IDs, which are 0-based.
    /// </summary>
    public int defaultRadioButton = 1;

    private Dictionary<int, RadioButton> _radioButtons;
    private int _toggledRadioButton;

    // Use this for initialization
    private void Start()
    {
        // Built in Start, so ToggleRadioButton before Start would hit a null dictionary.
        _radioButtons = new Dictionary<int, RadioButton>();
        RadioButton[] buttons = GetComponentsInChildren<RadioButton>();

        // With no child buttons the clamp range becomes 1..0, and nothing gets toggled.
        defaultRadioButton = Mathf.Clamp(defaultRadioButton, 1, buttons.Length);

        for (int i = 0; i < buttons.Length; i++)
        {
            //add radio button and initialize it
            _radioButtons.Add(i, buttons[i]);
            _radioButtons[i].InitRadioButton(i);

            if((i + 1) == defaultRadioButton)
            {
                // Setting IsToggled runs the subclass visuals, so InitRadioButton above must run
                // first to cache their Image.
                buttons[i].IsToggled = true;
                _toggledRadioButton = i;
            }
            else
            {
                buttons[i].IsToggled = false;
            }
        }
    }

    //toggle a radio button with buttonID ID
    public void ToggleRadioButton(int buttonID)
    {
        //if multi-selection is allowed, just toggle current radio button
        if (allowMultiSelection)
        {
            if (_radioButtons.ContainsKey(buttonID))
                _radioButtons[buttonID].IsToggled = !_radioButtons[buttonID].IsToggled;
        }
        else
        {
            // Unknown IDs are ignored. Clicking the selected button re-sets it to false and then
            // to true, so it stays selected.
            if (_radioButtons.ContainsKey(buttonID))
            {
                //untoggle previous toggled radio button
                _radioButtons[_toggledRadioButton].IsToggled = false;
                _toggledRadioButton = buttonID;

                //toggle current radio button
                _radioButtons[_toggledRadioButton].IsToggled = true;
            }
        }
    }
}
