/*
 * Radio button that shows its toggle state by swapping its Image sprite between two assigned
 * icons. The Image is fetched in InitRadioButton, which has to run before IsToggled is set.
 */
using UnityEngine;

public class IconRadioButton : RadioButton
{
    public Sprite toggledIcon;
    public Sprite untoggledIcon;

    private UnityEngine.UI.Image _image;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);

        _image = GetComponent<UnityEngine.UI.Image>();
    }

    public override void OnRadioButtonValueChanged()
    {
        if (_isToggled)
        {
            _image.sprite = toggledIcon;
        }
        else
        {
            _image.sprite = untoggledIcon;
        }
    }
}
