/*
 * Speeds up a SimpleFrameAnimation while the parent car's input is past a 0.1 dead zone, and slows
 * it back toward maxTime otherwise, moving the frame interval gradually by speed per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAnimationSpeed : MonoBehaviour
{
    public float maxTime = 1.0f;
    public float speed = 1.0f;
    public bool toggleOnlyForward;
    public float minTime;

    private float _alpha;

    private CarBehavior _car;
    private SpriteRenderer _spriteRenderer;
    private Color _origColor;
    private SimpleFrameAnimation _animator;

    private void Awake()
    {
        _car = GetComponentInParent<CarBehavior>();
        _animator = GetComponent<SimpleFrameAnimation>();
    }

    private void Update()
    {
        float input = _car.Input;

        // In forward-only mode, player 1 counts as moving forward on negative input and every
        // other player on positive input.
        if (toggleOnlyForward)
        {
            if (_car.GetPlayer() == 1)
            {
                if (input < -0.1f)
                {
                    LerpAlpha(1);
                }
                else
                {
                    LerpAlpha(-1);
                }
            }
            else
            {
                if (input > 0.1f)
                {
                    LerpAlpha(1);
                }
                else
                {
                    LerpAlpha(-1);
                }
            }
        }
        else
        {
            if (input < -0.1 || input > 0.1)
            {
                LerpAlpha(1);
            }
            else
            {
                LerpAlpha(-1);
            }
        }
    }

    private void LerpAlpha(int dir)
    {
        if (dir == 1)
        {
            // Direction 1 shortens the interval, so frames speed up; with speed 1, min 0 and max 1
            // the full range takes one second. _alpha starts at 0, so the first clamp sets it to
            // minTime.
            _alpha -= Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minTime, maxTime);
        }
        else
        {
            _alpha += Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minTime, maxTime);
        }

        _animator.timeBetweenFrames = _alpha;
    }
}
