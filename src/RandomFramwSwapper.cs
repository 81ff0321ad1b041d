/*
 * Makes a sprite, and an extra light sprite, flicker at random. While no flicker is running, each
 * frame may swap both to their alternate frames. After flickLength seconds changeBack restores the
 * originals, and nextFlick then ends a cooldown three times that long.
 */
using UnityEngine;

public class RandomFramwSwapper : MonoBehaviour
{
    public Sprite swapFrame;

    private Sprite _normal;
    private Sprite _extraNormal;
    private SpriteRenderer _sr;
    private bool _flicks;
    private float changeToFlick = 5; //per 1000
    private float flickLength = 0.13f;
    public SpriteRenderer extraLight;
    public Sprite extraLightSwapFrame;

    void Start()
    {
        _sr = GetComponent<SpriteRenderer>();
        _normal = _sr.sprite;
        if (extraLight != null)
        {
            _extraNormal = extraLight.sprite;
        }
        else
        {
            extraLight = transform.GetChild(0).GetComponent<SpriteRenderer>();
            _extraNormal = extraLight.sprite;
        }
    }


    void Update()
    {
        // Random.Range with ints excludes the maximum, so it yields 0 to 999, and a value below 5
        // gives a 5 in 1000 chance per frame.
        if (Random.Range(0, 1000) < changeToFlick && !_flicks)
        {
            _flicks = true;
            _sr.sprite = swapFrame;
            if (extraLight != null)
            {
                extraLight.sprite = extraLightSwapFrame;
            }
            Invoke("changeBack", flickLength);
        }
    }

    void changeBack()
    {
        _sr.sprite = _normal;
        if (extraLight != null)
        {
            extraLight.sprite = _extraNormal;
        }
        Invoke("nextFlick", flickLength * 3);
    }

    void nextFlick()
    {
        _flicks = false;
    }
}
