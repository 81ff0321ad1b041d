/*
 * Toggles a slot Image between active and inactive sprites. It starts active, and the sprite
 * changes only when IsActive is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotBackground : MonoBehaviour
{
    public Sprite activeBackground;
    public Sprite inactiveBackground;

    private bool _isActive = true;

    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            _isActive = value;
            Sprite s = _isActive ? activeBackground : inactiveBackground;
            GetComponent<Image>().sprite = s;
        }
    }
}
