/*
 * Moves a slot marker to a given world position and can play a scale-in animation along an easing
 * curve, stopping any earlier animation first so only one runs.
 */
using UnityEngine;
using System.Collections;

public class SelectedSlot : MonoBehaviour
{
    [Header("Easing")]
    public AnimationCurve spawnEasing;
    IEnumerator _spawnAnimation;
    public float spawnSpeed = 5f;

    public void MoveToPosition(Vector3 newPosition)
    {
        gameObject.transform.position = newPosition;
    }

    void StartSpawnRoutine()
    {
        if (_spawnAnimation != null)
        {
            StopCoroutine(_spawnAnimation);
        }

        _spawnAnimation = SpawnAnimationRoutine();
        StartCoroutine(_spawnAnimation);
    }

    /// <summary>
    /// Progress grows by spawnSpeed per second, so at 5 the scale follows the curve over about 0.2
    /// s. The last frame can read the curve slightly past 1.
    /// </summary>
    IEnumerator SpawnAnimationRoutine()
    {
        bool process = true;
        float progress = 0;

        while (process)
        {
            progress += Time.deltaTime * spawnSpeed;

            float scale = spawnEasing.Evaluate(progress);

            transform.localScale = new Vector3(scale, scale, scale);

            if (progress >= 1)
            {
                process = false;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }
}
