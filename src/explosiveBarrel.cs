/*
 * A barrel that, when Detonate is called (for example by a bullet hit), deals explosionDamage to
 * every EnemyHealth_Type2 within explosionRadius on enemyLayer. It then shows a scaled effect for
 * one second and removes itself.
 */
using UnityEngine;

public class explosiveBarrel : MonoBehaviour
{
    public float explosionRadius = 5f;
    public float explosionDamage = 100f;
    public LayerMask enemyLayer;
    public GameObject explosionEffectPrefab;
    
    public void Detonate()
    {
        // Only colliders on layers in enemyLayer are returned. An enemy with several colliders
        // appears once per collider, but its dead flag still reports the kill once.
        Collider2D[] affectedEnemies = Physics2D.OverlapCircleAll(transform.position, explosionRadius, enemyLayer);

        foreach (var enemy in affectedEnemies)
        {
            EnemyHealth_Type2 enemyHealth = enemy.GetComponent<EnemyHealth_Type2>();
            if (enemyHealth)
            {
                enemyHealth.ExplosiveDamage(explosionDamage);
            }
        }
        
        if (explosionEffectPrefab)
        {
            GameObject explosion = Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity);
            // The effect is scaled by the radius on every axis, so a radius of 5 gives a scale of
            // 5.
            explosion.transform.localScale = Vector3.one * explosionRadius;
            Destroy(explosion, 1.0f);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Draws the blast radius in the editor while the barrel is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }
}
