/*
 * A flame projectile that is removed once off-screen. On hitting an enemy or wall it spawns an
 * effect and destroys itself, and it shakes the camera through a Cinemachine impulse source.
 * Enemies hit also turn toward the player and take 20 flame damage, which can kill them.
 */
using UnityEngine;
using Cinemachine;

public class FlameBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject _rocketParticleEffectPrefab;

    [SerializeField]
    private CinemachineImpulseSource _impulseSource;

    private void Update()
    {
        CheckIfOutOfScreenBounds();
    }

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
                // FlameDamage destroys the enemy once health reaches zero, rather than stunning
                // it.
                enemyHealth.FlameDamage(20f);
            }
            SpawnParticleEffect();
            Destroy(gameObject);
        }
        if (other.CompareTag("Wall"))
        {
            SpawnParticleEffect();
            Destroy(gameObject);
        }
        // This runs after Destroy in the same call; since Destroy waits for the end of the frame,
        // the impulse still fires.
        if (other.CompareTag("Wall") || other.CompareTag("Enemy"))
        {
            GenerateImpulse();
        }
    }

    private void CheckIfOutOfScreenBounds()
    {
        // The position is converted to pixel coordinates; anything outside 0 to Screen.width or 0
        // to Screen.height is off-camera.
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
        if (screenPosition.x < 0 || screenPosition.x > Screen.width || screenPosition.y < 0 || screenPosition.y > Screen.height)
        {
            Destroy(gameObject);
        }
    }

    private void SpawnParticleEffect()
    {
        if (_rocketParticleEffectPrefab != null)
        {
            Instantiate(_rocketParticleEffectPrefab, transform.position, Quaternion.identity);
        }
    }

    private void GenerateImpulse()
    {
        if (_impulseSource != null)
        {
            _impulseSource.GenerateImpulse();
        }
    }
}
