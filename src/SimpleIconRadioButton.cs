/*
 * Radio button that shows its state by tinting its Image: the original color when toggled, a
 * dimmed copy otherwise. The original color is captured once, when InitRadioButton runs.
 */
using UnityEngine;

public class SimpleIconRadioButton : RadioButton
{
    [Range(0, 1)]
    public float dim = 0.6f;

    private UnityEngine.UI.Image _image;
    private Color _originalColor;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);

        _image = GetComponent<UnityEngine.UI.Image>();
        _originalColor = _image.color;
    }

    public override void OnRadioButtonValueChanged()
    {
        if (_isToggled)
        {
            _image.color = _originalColor;
        }
        else
        {
            // Multiplying a Color scales all four channels, alpha included: with dim 0.6, white
            // (1,1,1,1) becomes (0.6,0.6,0.6,0.6).
            _image.color = _originalColor * dim;
        }
    }
}
