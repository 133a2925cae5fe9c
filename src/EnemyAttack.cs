/*
 * Lets an enemy damage the player at a fixed rate while the player is inside a separate range
 * collider. In Awake, EnemyAttack adds an AttackRangeTrigger to that collider's object and turns
 * its enter and exit events into the _playerInRange flag. It also listens to EnemyHealth's stun
 * events to block attacks while stunned. The movement code calls Attack, which deals attackDamage
 * to the player's CharacterHealth once all checks pass.
 */
using UnityEngine;

public class AttackRangeTrigger : MonoBehaviour
{
    /// <summary>
    /// These events are raised from the trigger callbacks of whatever object the component is
    /// attached to, which is the range collider's object rather than the enemy itself.
    /// </summary>
    public delegate void PlayerAction();
    public event PlayerAction OnPlayerEnterRange;
    public event PlayerAction OnPlayerExitRange;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            OnPlayerEnterRange?.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            OnPlayerExitRange?.Invoke();
        }
    }
}

public class EnemyAttack : MonoBehaviour
{
    [SerializeField] private float attackDamage = 10f;
    [SerializeField] private float attackCooldown = 1f;
    [SerializeField] private Collider2D attackRangeCollider;

    private Rigidbody2D _rigidbody;
    private EnemyHealth _enemyHealth;
    private bool _canAttack = true;
    private bool _playerInRange;
    private float _lastAttackTime;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _enemyHealth = GetComponent<EnemyHealth>();

        if (_enemyHealth)
        {
            _enemyHealth.OnStunned += HandleStun;
            _enemyHealth.OnRecoveredFromStun += HandleRecovery;
        }

        if (attackRangeCollider)
        {
            // The lambdas capture this EnemyAttack, so the range collider's enter and exit events
            // write straight into this instance's flag.
            AttackRangeTrigger trigger = attackRangeCollider.gameObject.AddComponent<AttackRangeTrigger>();
            trigger.OnPlayerEnterRange += () => _playerInRange = true;
            trigger.OnPlayerExitRange += () => _playerInRange = false;
        }
    }

    /// <summary>
    /// Unsubscribing keeps EnemyHealth from invoking handlers on this component after it is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (_enemyHealth)
        {
            _enemyHealth.OnStunned -= HandleStun;
            _enemyHealth.OnRecoveredFromStun -= HandleRecovery;
        }
    }

    private void HandleStun()
    {
        _canAttack = false;
    }

    private void HandleRecovery()
    {
        _canAttack = true;
    }

    public void Attack()
    {
        // _lastAttackTime starts at 0 and the test is strictly greater, so with a 1 s cooldown the
        // first hit needs Time.time past 1. Attacks at 2.0 s then allow the next only after 3.0 s.
        if (_canAttack && _playerInRange && Time.time > _lastAttackTime + attackCooldown)
        {
            _rigidbody.velocity = Vector2.zero;
            Debug.Log("Enemy is attacking the player!");
            _lastAttackTime = Time.time;

            // The player is looked up by tag on every successful attack instead of being cached.
            var characterHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterHealth>();
            if (characterHealth)
            {
                characterHealth.TakeDamage(attackDamage);
            }
        }
    }
}
