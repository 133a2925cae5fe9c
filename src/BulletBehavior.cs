/*
 * A projectile that reacts to what its trigger collider touches and removes itself once it leaves
 * the main camera's view. On an enemy it turns the enemy toward the player, applies 10 stun
 * damage, spawns its particle effect and destroys itself. Walls only get the effect, explosive
 * barrels are detonated, and black holes are told to destroy themselves.
 */
using UnityEngine;

public class BulletBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject _particleEffectPrefab;

    private void Update()
    {
        CheckIfOutOfScreenBounds();
    }

    /// <summary>
    /// The tag checks are separate ifs, and Destroy only takes effect at the end of the frame, so
    /// later checks still run in this call; a GameObject has a single tag, so at most one branch
    /// matches.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyMovement enemyMovement = other.GetComponent<EnemyMovement>();
            EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();

            if (enemyMovement != null)
            {
                enemyMovement.TargetPlayer();
            }

            if (enemyHealth != null)
            {
                enemyHealth.StunDamage(10f);
            }
            SpawnParticleEffect();
            Destroy(gameObject);
        }
        if (other.CompareTag("Wall"))
        {
            SpawnParticleEffect();
            Destroy(gameObject);
        }
        // No particle effect is spawned here; the visible blast comes from the barrel's own
        // Detonate.
        if (other.CompareTag("Explosive"))
        {
            explosiveBarrel explosive = other.GetComponent<explosiveBarrel>();
            if (explosive != null)
            {
                explosive.Detonate();
            }

            Destroy(gameObject);
        }
        if (other.CompareTag("BlackHole"))
        {
            BlackHole blackHole = other.GetComponent<BlackHole>();
            if (blackHole != null)
            {
                blackHole.DestoryBlackHole();
            }
            SpawnParticleEffect();
            Destroy(gameObject);
        }
    }

    private void CheckIfOutOfScreenBounds()
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
        // Screen coordinates run from 0 to Screen.width and 0 to Screen.height in pixels, so any
        // position outside that rectangle is off-camera and the projectile is removed.
        if (screenPosition.x < 0 || screenPosition.x > Screen.width || screenPosition.y < 0 || screenPosition.y > Screen.height)
        {
            Destroy(gameObject);
        }
    }

    private void SpawnParticleEffect()
    {
        if (_particleEffectPrefab != null)
        {
            Instantiate(_particleEffectPrefab, transform.position, Quaternion.identity);
        }
    }
}
