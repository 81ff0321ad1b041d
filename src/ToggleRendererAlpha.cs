/*
 * Fades a SpriteRenderer in while the parent car's input is past a 0.1 dead zone and out
 * otherwise. It keeps the original RGB and moves alpha by speed per second within minAlpha and
 * maxAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleRendererAlpha : MonoBehaviour 
{
    public float maxAlpha = 1.0f;
    public float speed = 1.0f;
    public bool toggleOnlyForward;
    public float minAlpha;

    private float _alpha;

    private CarBehavior _car;
    private SpriteRenderer _spriteRenderer;
    private Color _origColor;

	private void Awake()
	{
        _car = GetComponentInParent<CarBehavior>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _origColor = _spriteRenderer.color;
	}

    private void Update()
    {
        float input = _car.Input;

        if (toggleOnlyForward)
        {
            // Forward-only mode reads negative input as forward for player 1 and positive input as
            // forward for every other player.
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
            _alpha += Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
            // RGB comes from the colour captured in Awake, so colour changes made elsewhere after
            // Awake are overwritten every frame.
            _spriteRenderer.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
        }
        else
        {
            // With speed 2, alpha falls from 1 to 0 in half a second; since _alpha starts at 0,
            // the first frame clamps it to minAlpha.
            _alpha -= Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
            _spriteRenderer.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
        }
    }
}
