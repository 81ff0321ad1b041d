/*
 * Pulses a UI element's size. Each IncreaseSize call adds a fixed step, and every frame the size
 * shrinks back at a steady rate in unscaled time. The size stays clamped between the min and max
 * multiples of the element's starting size.
 */
using UnityEngine;

public class CoinSize : MonoBehaviour
{
    public float minSize = 1f;
    public float maxSize = 2f;
    public float sizeIncreasePerCoin = 0.1f;
    public float sizeDecreasePerSecond = 1f;

    private float _size = 1f;
    private RectTransform _transform;
    private Vector2 _origSize;

    private void Start()
    {
        _transform = GetComponent<RectTransform>();
        _size = minSize;
        _origSize = _transform.rect.size;
    }

    private void Update()
    {
        _size -= sizeDecreasePerSecond * Time.unscaledDeltaTime;
        _size = Mathf.Clamp(_size, minSize, maxSize);
        _transform.sizeDelta = _origSize * _size;
    }

    public void IncreaseSize()
    {
        _size += sizeIncreasePerCoin;
    }
}
