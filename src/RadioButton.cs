using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Image and Button are required because InitRadioButton and subclasses fetch them with
/// GetComponent.
/// </summary>
[RequireComponent(typeof(Image), typeof(Button))]
public class RadioButton : MonoBehaviour
{
    protected bool _isToggled;
    protected int _id; //current radio button's ID

    /// <summary>
    /// Every assignment fires OnRadioButtonValueChanged, even when the value is unchanged.
    /// </summary>
    public bool IsToggled
    {
        get { return _isToggled; }
        set
        {
            _isToggled = value;
            OnRadioButtonValueChanged();
        }
    }

    //set radio button's ID and listen to OnClick event
    public virtual void InitRadioButton(int ID)
    {
        _id = ID;

        UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
        // Each call adds another listener, so calling init twice makes one click toggle twice.
        button.onClick.AddListener(() =>
        {
            OnRadioButtonClick();
        });
    }

    //called when radio button is clicked
    public virtual void OnRadioButtonClick()
    {
        // Found at click time, so a button with no controller above it does nothing on click.
        RadioButtonController buttonController = GetComponentInParent<RadioButtonController>();
        if (buttonController != null)
            buttonController.ToggleRadioButton(_id);
    }

    //called when the toggle state of this radio button changes
    public virtual void OnRadioButtonValueChanged()
    { }
}
