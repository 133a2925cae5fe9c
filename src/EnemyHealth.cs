/*
 * Tracks an enemy's health for two kinds of damage. Stun damage that brings health to zero or
 * below stuns the enemy for three seconds instead of killing it. OnStunned fires and an item
 * drops, then health resets to half of MaxHealth and OnRecoveredFromStun fires. Flame damage at
 * zero or below destroys the enemy and reports the kill to the StageManager found in Start.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [Header("Health Stats")]
    public float MaxHealth = 100f;
    
    private float _stunDuration = 3f;
    public float _currentHealth;
    private StageManager stageManager;
    public bool IsStunned { get; private set; }
    private bool _isDead;

    [Header("Random Objects")] [SerializeField]
    private GameObject _object1;

    [SerializeField]
    private GameObject _object2;

    private const float Object2DropRate = 0.1f;

    public event Action OnStunned;
    public event Action OnRecoveredFromStun;

    private void Awake()
    {
        _currentHealth = MaxHealth;
    }
    private void Start()
    {
        // Find the StageManager in the scene
        stageManager = FindObjectOfType<StageManager>();
    }
    public void StunDamage(float damage)
    {
        _currentHealth -= damage;
        // The IsStunned check stops further hits during a stun from starting a second coroutine or
        // dropping another item. Health can keep falling meanwhile but is overwritten on recovery.
        if (_currentHealth <= 0 && !IsStunned)
        {
            StartCoroutine(StunEnemy());
        }
    }

    public void FlameDamage(float damage)
    {
        _currentHealth -= damage;
        // Destroy waits for the end of the frame, so a second hit in the same frame must not
        // report the kill again.
        if (_currentHealth <= 0 && !_isDead)
        {
            _isDead = true;
            Destroy(gameObject);
            // Notify StageManager
            stageManager.EnemyKilled();
        }
    }

    private IEnumerator StunEnemy()
    {
        IsStunned = true;
        
        OnStunned?.Invoke();
        DropItem();

        yield return new WaitForSeconds(_stunDuration);
        
        // With MaxHealth 100 the enemy recovers with 50, so five more 10-point bullet hits stun it
        // again.
        _currentHealth = MaxHealth / 2;
        IsStunned = false;

        OnRecoveredFromStun?.Invoke();
    }
    
    private void DropItem()
    {
        // Random.value lies between 0 and 1, so about one drop in ten is _object2 and the rest are
        // _object1.
        GameObject dropItem = UnityEngine.Random.value < Object2DropRate ? _object2 : _object1;

        Instantiate(dropItem, transform.position, Quaternion.identity);
    }
}
