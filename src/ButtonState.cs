/*
 * Restyles a button by finding the entry for a state id in an inspector-set array and applying its
 * idle sprite, transition sprites and text colour. ButtonStateSet is the serializable entry that
 * pairs a state id with those values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonState : MonoBehaviour
{
    [SerializeField]
    private ButtonStateSet[] _buttonStateSets;

    public void ChangeButtonState(ButtonStateID buttonStateID)
    {
        Button button = GetComponent<Button>();
        Image image = GetComponent<Image>();

        ButtonStateSet buttonStateSet = null;
        // This is a linear search. The first entry with a matching id wins, and later duplicates
        // are ignored.
        for (int i = 0; i < _buttonStateSets.Length; i++) {
            if (_buttonStateSets[i].buttonStateID == buttonStateID) {
                buttonStateSet = _buttonStateSets[i];
                break;
            }
        }

        if (buttonStateSet != null) {
            image.sprite = buttonStateSet.idleSprite;
            button.spriteState = buttonStateSet.spriteState;

            // Every active Text on this object or its children receives the colour.
            Text[] textComponents = GetComponentsInChildren<Text>();
            for (int i = 0; i < textComponents.Length; i++) {
                textComponents[i].color = buttonStateSet.textColor;
            }
        } else {
            Debug.LogError("ERROR! Button set not found for button state " + buttonStateID.ToString());
        }
    }
}

[System.Serializable]
public class ButtonStateSet
{
    public ButtonStateID buttonStateID;
    public Color textColor;
    public Sprite idleSprite;
    public SpriteState spriteState;
}
