using UnityEngine;
using Utils;

/// <summary>
/// On the football: after a goal the scene blows the ball up just before hiding it. The blast
/// effect is left where the ball was and nearby bodies are pushed away from it.
/// </summary>
public class BallExplosion : MonoBehaviour
{
    public GameObject explosionPrefab;
    public float explosionLifetime = 3f;
    public float explosionForce = 1500f;
    public float explosionRadius = 150f;
    public string explosionSound = "Explo_Medium_Vehicle4";

    public void Explode()
    {
        Vector3 position = transform.position;

        if (explosionPrefab != null)
        {
            // not parented to the ball, which is hidden right after
            GameObject explosion = (GameObject)Instantiate(explosionPrefab, position, Quaternion.identity);
            Destroy(explosion, explosionLifetime);
        }

        if (!string.IsNullOrEmpty(explosionSound))
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot(explosionSound, 0.8f, Random.Range(0.9f, 1.1f));
        }

        if (explosionForce <= 0f)
        {
            return;
        }

        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, explosionRadius);
        foreach (Collider2D hit in colliders)
        {
            Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
            if (rb == null || rb.gameObject == gameObject)
            {
                continue;
            }

            Vector2 dir = rb.position - (Vector2)position;
            // closer than 20 counts as 20, so the push has a ceiling and never divides by zero
            float distance = dir.magnitude < 20f ? 20f : dir.magnitude;
            // falls off with distance and scales with mass, corrected for the physics step like
            // the firework rockets
            float force = (explosionForce * rb.mass) / (Time.fixedDeltaTime / GlobalConstants.FixedDeltaTime) / distance;
            rb.AddForce(dir.normalized * force, ForceMode2D.Impulse);
        }
    }
}
