/*
 * Drives a SpriteRenderer's alpha in one of two ways: an endless pulse between minAlpha and 1, or,
 * once FadeMode is set to FadeOut, a wait followed by a linear fade to zero.
 */
using UnityEngine;

public class SpriteRendererAlphaFade : MonoBehaviour
{
	public enum Mode
	{
		PingPong,
		FadeOut
	};

	public float minAlpha;
	public float fadeDuration = 1.0f;
	public float fadeDurationVariance;
	public float waitTime = 1.0f;
	public float fadeTime = 1.0f;

	private SpriteRenderer _spriteRenderer;
	private float _alpha;
	private Color _origColor;
	private Mode _fadeMode;
	private float _fadeTimer;
	private float _waitTimer;
	private float _startFadeTime;
	private float _startAlpha;
	private Renderer _renderer;
	public Mode FadeMode
	{
		get{ return _fadeMode; }
		set 
		{
			_fadeMode = value;

			// Switching to FadeOut restarts both timers and takes the current alpha as the fade's
			// starting point.
			if(_fadeMode == Mode.FadeOut)
			{
				_waitTimer = waitTime;
				_fadeTimer = fadeTime;
				_startFadeTime = fadeTime;

				if(_spriteRenderer != null)
				{
					_startAlpha = _spriteRenderer.color.a;
				}
				else
				{
					_startAlpha = 1.0f;
				}
			}
		}
	}

	private void Awake()
	{
		// This is randomised once per instance, so instances pulse at slightly different rates.
		fadeDuration += Random.Range (-fadeDurationVariance, fadeDurationVariance);
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_origColor = _spriteRenderer.color;
	}

	private void Update()
	{
		if(_fadeMode == Mode.PingPong)
		{
			// With fadeDuration 1 and Time.time 1.5, PingPong gives 0.5, so alpha lies halfway
			// between minAlpha and 1.
			float t = Mathf.PingPong(Time.time, fadeDuration) / fadeDuration;
            _alpha = Mathf.Lerp(minAlpha, 1.0f, t);
			
			Color col = _spriteRenderer.color;
			_spriteRenderer.color = new Color(col.r, col.g, col.b, _alpha);
		}
		else if(_fadeMode == Mode.FadeOut)
		{
			if(_waitTimer > 0.0f)
			{
				_waitTimer -= Time.deltaTime;
			}
			else if(_fadeTimer > 0.0f)
			{
				_fadeTimer -= Time.deltaTime;

				if(_fadeTimer < 0.0f)
				{
					_fadeTimer = 0.0f;
				}

				// With a start alpha of 0.8, fadeTime 1 and 0.25 s left, alpha is 0.2; the clamp
				// above makes the final value exactly zero.
				_alpha = (_fadeTimer / _startFadeTime) * _startAlpha;
				Color col = _spriteRenderer.color;
				_spriteRenderer.color = new Color(col.r, col.g, col.b, _alpha);
			}		
		}
	}
}
