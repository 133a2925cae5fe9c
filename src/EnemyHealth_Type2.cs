/*
 * Health for enemies that take only explosive damage. When it reaches zero, the enemy is destroyed
 * and the kill is reported once to the StageManager found in Start.
 */
using UnityEngine;

public class EnemyHealth_Type2 : MonoBehaviour
{
    [Header("Health Stats")]
    public float MaxHealth = 100f;
    
    public float _currentHealth;
    private StageManager stageManager;
    private bool _isDead;
    private void Start()
    {
        // Find the StageManager in the scene
        stageManager = FindObjectOfType<StageManager>();
    }
    private void Awake()
    {
        _currentHealth = MaxHealth;
    }

    public void ExplosiveDamage(float damage)
    {
        _currentHealth -= damage;
        // Destroy waits for the end of the frame, so _isDead stops a second hit in the same frame
        // from counting the kill twice.
        if (_currentHealth <= 0 && !_isDead)
        {
            _isDead = true;
            Destroy(gameObject);
            stageManager.EnemyKilled();
        }

        Debug.Log(_currentHealth);
    }
}
