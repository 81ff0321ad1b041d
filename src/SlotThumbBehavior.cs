/*
 * Wraps a thumbnail Image. Assigning a sprite resets the image to that sprite's native size, and
 * the size and color calls act on the same Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SlotThumbBehavior : MonoBehaviour 
{
    public Sprite ThumbImage
    {
        get { return GetComponent<Image>().sprite; }
        set
        {
            Image im = GetComponent<Image>();
            im.sprite = value;
            im.SetNativeSize();
        }
    }

    public void SetThumbImageSize(Vector2 size)
    {
        RectTransform rect = GetComponent<RectTransform>();
        Sprite sprite = GetComponent<Image>().sprite;
        // Size multiplies the sprite's pixel rect, so a scale of (3,3) on a 40x30 sprite gives
        // 120x90.
        rect.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
    }

    public void SetThumbImageColor(Color color)
    {
        GetComponent<Image>().color = color;
    }

    public Color GetThumbColor()
    {
        return GetComponent<Image>().color;
    }
}
