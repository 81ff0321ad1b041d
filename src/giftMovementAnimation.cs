/*
 * Animates a gift object: from Awake it shakes endlessly, and callers obtain coroutines through
 * the public Get methods and run them themselves. The coroutines are of three kinds. A transition
 * flies and scales the gift toward a point along designer curves. Charge phases per tier (common,
 * rare, legendary) build effects around the gift. Explode phases per tier spawn particle bursts
 * and hide the sprite. Charge effects are parented to the gift so they follow its motion, while
 * explode effects are left in world space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class giftMovementAnimation : MonoBehaviour
{
    private Vector3 _targetPosition;
    /// <summary>
    /// Cached in Awake; every coroutine reads and writes position through it, so Awake must have
    /// run before any of them starts.
    /// </summary>
    private Transform _transform;
    /// <summary>
    /// Maps normalized transition time to the fraction of the start-to-target distance covered.
    /// </summary>
    public AnimationCurve movement;
    /// <summary>
    /// Maps normalized time to the fraction of the growth from scale 1 to targetScale.
    /// </summary>
    public AnimationCurve scaling;
    /// <summary>
    /// These two add horizontal and vertical offsets on top of the straight path, each curve value
    /// multiplied by additionalFactor.
    /// </summary>
    public AnimationCurve additionalYMovement;
    public AnimationCurve additionalXMovement;
    private bool _isShaking;

    public GameObject giftSpawnSmoke;
    public GameObject giftSmokeCommon;
    public GameObject giftSmokeRare;
    public GameObject giftSmokeLegendary;
    public GameObject giftMetalPieces;

    public GameObject giftShardsCommon;
    public GameObject giftShardsRare;
    public GameObject giftShardsLegendary;

    public GameObject giftImplosion;
    public GameObject giftSmokeFlow;
    public GameObject giftBackgroundSmoke;
    public GameObject giftExplosionLegendary;
    public GameObject giftGlow;

    public GameObject giftParticleTrails;
    public GameObject giftParticleTrailsRare;
    public GameObject giftParticleTrailsLegendary;

    public GameObject mineExplosion;

    /// <summary>
    /// Length of the transition in seconds; the curves are sampled at elapsed time divided by this.
    /// </summary>
    public float transitionTime = 2.0f;

    Coroutine shake;

    public float targetScale = 2.0f;
    public float additionalFactor = 10.0f;



    public void Awake()
    {
        _transform = transform;

        // The shake starts at once and never ends on its own, so the gift keeps jittering through
        // every later phase.
        Coroutine shakeRoutine = StartCoroutine(Shake());
    }

    /// <summary>
    /// Calling an iterator method runs none of its body, so these Get methods only hand back the
    /// coroutine, and the caller must start it or yield it.
    /// </summary>
    public IEnumerator GetTransitionAnimation(Vector3 position)
    {
        return Transition(position);
    }

    public IEnumerator GetCommonChargeAnimation()
    {
        return CommonCharge();
    }

    public IEnumerator GetRareChargeAnimation()
    {
        return RareCharge();
    }

    public IEnumerator GetLegendaryChargeAnimation()
    {
        return LegendaryCharge();
    }

    public IEnumerator GetCommonAnimation()
    {
        return CommonExplode();
    }

    public IEnumerator GetRareAnimation()
    {
        return RareExplode();
    }

    public IEnumerator GetLegendaryAnimation()
    {
        return LegendaryExplode();
    }

    private IEnumerator Transition(Vector3 targetPosition)
    {
        Vector3 startPosition = _transform.position;
        Vector3 distance = targetPosition - startPosition;
        float scale = 1.0f;

        Instantiate(giftSpawnSmoke, _transform.position - new Vector3(0, 30, 0), Quaternion.Euler(new Vector3(-70, 0, 0)));

        float timePassed = 0.0f;
        while (timePassed < transitionTime)
        {
            // Time is advanced before sampling, so on the last pass the normalized time can be a
            // little above 1 when the frame overshoots transitionTime.
            timePassed = timePassed + Time.deltaTime;
            // Example: targetScale 2 and a scaling curve value of 0.5 give 1 + 0.5 × 1 = 1.5.
            scale = 1 + scaling.Evaluate(timePassed / transitionTime) * (targetScale - 1);

            // With distance (100, 0, 0) and a movement value of 0.25, the gift sits 25 units along
            // the path before the extra offsets are added.
            Vector3 currentDistance = (distance * movement.Evaluate(timePassed / transitionTime));
            Vector3 pos = startPosition + currentDistance;
            pos.x += (additionalXMovement.Evaluate(timePassed / transitionTime) * additionalFactor);
            pos.y += (additionalYMovement.Evaluate(timePassed / transitionTime) * additionalFactor);

            // Position is assigned outright each frame rather than added to, so it does not build
            // on the shake offsets of earlier frames.
            _transform.position = pos;
            _transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator CommonCharge()
    {
        // Common gifts have no charge effect, only a pause.
        yield return new WaitForSeconds(0.7f);
    }

    private IEnumerator CommonExplode()
    {
        ParticleSystem smoke = Instantiate(giftSmokeCommon, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        // Random.Range with int bounds excludes the upper bound, so the seed is a non-negative int
        // that converts to uint unchanged.
        smoke.randomSeed = (uint)Random.Range(0, 2147483647);
        smoke.Play();

        ParticleSystem smokeTrails = Instantiate(giftParticleTrails, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smokeTrails.randomSeed = (uint)Random.Range(0, 2147483647);
        smokeTrails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsCommon, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.randomSeed = (uint)Random.Range(0, 2147483647);
        metalPieces.Play();

        // Hiding the sprite leaves only the particles, which are not parented to the gift.
        GetComponent<SpriteRenderer>().enabled = false;

        // Short hold before the caller continues; the rare and legendary explosions hold 0.2 s and
        // 0.25 s.
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator RareCharge()
    {
        // Seven smoke jets, one per entry in smokeAngles.
        int breaches = 7;

        float[] smokeAngles = { 108.0f, 264.0f, 43.0f, 182.0f, 338.0f, 136.0f, 213.0f };
        // A random base angle rotates the whole fixed pattern, so each gift's jets point
        // differently while keeping their relative spacing.
        float startAngle = Random.Range(0.0f, 360.0f);

        while (breaches > 0)
        {
            // Decrementing first makes the index run from 6 down to 0, so the angles are used back
            // to front and stay in range.
            breaches--;

            GameObject breachObj = Instantiate(giftSmokeFlow, _transform.position, Quaternion.Euler(new Vector3(0, 0, startAngle + smokeAngles[breaches])));
            // Parented so the jets move with the gift, including its shake.
            breachObj.transform.parent = _transform;

            // A wait follows every jet, the last one included, so the charge lasts about 7 × 0.22
            // = 1.54 s.
            yield return new WaitForSeconds(0.22f);
        }
    }

    private IEnumerator RareExplode()
    {
        ParticleSystem smoke = Instantiate(giftSmokeRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke.randomSeed = (uint)Random.Range(0, 2147483647);
        smoke.Play();

        ParticleSystem smokeTrails = Instantiate(giftParticleTrailsRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smokeTrails.randomSeed = (uint)Random.Range(0, 2147483647);
        smokeTrails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.randomSeed = (uint)Random.Range(0, 2147483647);
        metalPieces.Play();

        GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator LegendaryCharge()
    {
        ParticleSystem implosion = Instantiate(giftImplosion, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        implosion.randomSeed = (uint)Random.Range(0, 2147483647);
        // Charge effects are parented to the gift so they move with it while it keeps shaking.
        implosion.transform.parent = _transform;
        implosion.Play();

        ParticleSystem bgsmoke = Instantiate(giftBackgroundSmoke, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        bgsmoke.randomSeed = (uint)Random.Range(0, 2147483647);
        bgsmoke.transform.parent = _transform;
        bgsmoke.Play();

        ParticleSystem glow = Instantiate(giftGlow, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        glow.randomSeed = (uint)Random.Range(0, 2147483647);
        glow.transform.parent = _transform;
        glow.Play();

        // The three effects play on through a 2.5 s pause before the coroutine finishes.
        yield return new WaitForSeconds(2.5f);
    }

    private IEnumerator LegendaryExplode()
    {
        ParticleSystem smoke3 = Instantiate(giftExplosionLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke3.randomSeed = (uint)Random.Range(0, 2147483647);
        smoke3.Play();

        ParticleSystem smoke = Instantiate(giftSmokeLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke.randomSeed = (uint)Random.Range(0, 2147483647);
        smoke.Play();

        ParticleSystem trails = Instantiate(giftParticleTrailsLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        trails.randomSeed = (uint)Random.Range(0, 2147483647);
        trails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.randomSeed = (uint)Random.Range(0, 2147483647);
        metalPieces.Play();

        GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// Each four-frame cycle steps x by +intensity twice and −intensity twice, so the horizontal
    /// offsets cancel. Each step also adds a random y nudge within ±raise that is not undone.
    /// </summary>
    private IEnumerator Shake(float intensity = 3.5f, float raise = 0.6f)
    {
        while (true)
        {
            _transform.position += new Vector3(intensity, Random.Range(-raise, raise), 0);
            // Yielding null resumes on the next frame, so one step is applied per frame.
            yield return null;
            _transform.position += new Vector3(intensity, Random.Range(-raise, raise), 0);
            yield return null;
            _transform.position += new Vector3(-intensity, Random.Range(-raise, raise), 0);
            yield return null;
            _transform.position += new Vector3(-intensity, Random.Range(-raise, raise), 0);
            yield return null;
        }
    }
}
