using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled puff of smoke shown where a shot lands: plays its frames and particles once, then
/// deactivates itself so its pool can hand it out again.
/// </summary>
public class ImpactSmokeBehaviour : MonoBehaviour
{
    public Sprite[] animationFrames;
    public float timeBetweenFrames = 0.05f;
    // the object stays visible at least this long, e.g. for particles without frames
    public float minDuration = 0.5f;

    private SpriteRenderer _spriteRenderer;
    private Coroutine _animationRoutine;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void PlayImpactSmokeAnimation()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
        _animationRoutine = StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particles)
        {
            ps.Play();
        }

        float elapsed = 0f;
        if (_spriteRenderer != null && animationFrames.Length > 0)
        {
            _spriteRenderer.enabled = true;
            for (int i = 0; i < animationFrames.Length; i++)
            {
                _spriteRenderer.sprite = animationFrames[i];
                yield return new WaitForSeconds(timeBetweenFrames);
                elapsed += timeBetweenFrames;
            }
            _spriteRenderer.enabled = false;
        }

        if (elapsed < minDuration)
        {
            yield return new WaitForSeconds(minDuration - elapsed);
        }

        foreach (ParticleSystem ps in particles)
        {
            ps.Stop();
        }

        _animationRoutine = null;
        gameObject.SetActive(false);
    }
}
