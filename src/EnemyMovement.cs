/*
 * Steers an enemy each physics step by adjusting a target direction, turning toward it, and
 * driving forward along its up axis. Short raycasts nudge the direction away from walls, and it is
 * turned randomly every one to five seconds. The player awareness state then overrides it: flee
 * when too close, attack in range, otherwise head for the player. Velocity follows transform.up
 * except in attack range, and a stun zeroes it last.
 */
using System;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    [SerializeField] private float _speed;
    [SerializeField] private float _rotationSpeed;

    [Header("Wall Avoidance")]
    [SerializeField] private float wallAvoidanceDistance = 1;
    [SerializeField] private float wallAvoidanceForce = 2;

    [SerializeField] private LayerMask wallLayer;

    Rigidbody2D _rigidbody;
    PlayerAwarness _playerAwarness;
    EnemyAttack _enemyAttack;

    Vector2 _targetDirection;
    float _changeDirectionCooldown;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _playerAwarness = GetComponent<PlayerAwarness>();
        _targetDirection = transform.up;
        _enemyAttack = GetComponent<EnemyAttack>();
    }
    
    /// <summary>
    /// Order matters here. Player targeting runs after the wall and random adjustments and replaces
    /// the direction, and Stunned runs after SetVelocity so a stunned enemy stays still.
    /// </summary>
    void FixedUpdate()
    {
        AvoidWalls();
        UpdateTargetDirection();
        RotateTowardsTarget();
        SetVelocity();
        Stunned();

    }

    private void AvoidWalls()
    {
        // Rays are cast ahead, behind and to each side within wallAvoidanceDistance. A hit ahead
        // or behind pushes the direction sideways and skips the side checks. Side hits push it
        // along the up axis, and both sides can apply in the same step.
        var hit = Physics2D.Raycast(transform.position, transform.up, wallAvoidanceDistance, wallLayer);
        if (hit.collider != null)
        {
            // Subtracting right steers left: facing up with force 2, a target of (0,1) becomes
            // (-2,1).
            _targetDirection -= (Vector2)transform.right * wallAvoidanceForce;
            return;
        }

        hit = Physics2D.Raycast(transform.position, -transform.up, wallAvoidanceDistance, wallLayer);
        if (hit.collider != null)
        {
            _targetDirection += (Vector2)transform.right * wallAvoidanceForce;
            return;
        }

        var rightHit = Physics2D.Raycast(transform.position, transform.right, wallAvoidanceDistance, wallLayer);
        var leftHit = Physics2D.Raycast(transform.position, -transform.right, wallAvoidanceDistance, wallLayer);

        if (rightHit.collider != null)
        {
            _targetDirection -= (Vector2)transform.up * wallAvoidanceForce;
        }

        if (leftHit.collider != null)
        {
            _targetDirection += (Vector2)transform.up * wallAvoidanceForce;
        }
    }

    private void UpdateTargetDirection()
    {
        HandleRandomDirectionChange();
        HandlePlayerTargeting();
    }

    private void HandleRandomDirectionChange()
    {
        // The cooldown starts at 0, so the first physics step already applies a random turn.
        _changeDirectionCooldown -= Time.deltaTime;
        if (_changeDirectionCooldown <= 0)
        {
            // The turn is between -90 and +90 degrees about the forward axis, which keeps it in
            // the 2D plane; the next change comes 1 to 5 seconds later.
            Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-90.0f, 90.0f), transform.forward);
            _targetDirection = rotation * _targetDirection;

            _changeDirectionCooldown = UnityEngine.Random.Range(1.0f, 5.0f);
        }
    }

    private void HandlePlayerTargeting()
    {
        if (_playerAwarness.AwareofPlayer)
        {
            // Retreat is checked before attack range. If the retreat distance covers the attack
            // distance, the enemy flees; in attack range the direction is left unchanged.
            if (_playerAwarness.ShouldRetreat)
            {
                _targetDirection = -_playerAwarness.DirectionToPlayer;
            }
            
            else if (_playerAwarness.IsInAttackRange) // Attack
            {
                _enemyAttack.Attack();
            }            
            else
            {
                _targetDirection = _playerAwarness.DirectionToPlayer;
            }
        }
    }

    private void RotateTowardsTarget()
    {
        // Keeping forward and using _targetDirection as the up vector yields a rotation whose up
        // axis points at the target; RotateTowards caps the turn at _rotationSpeed degrees per
        // second.
        Quaternion targetRotation = Quaternion.LookRotation(transform.forward, _targetDirection);
        Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, targetRotation, _rotationSpeed * Time.deltaTime);
        _rigidbody.SetRotation(newRotation);
    }

    private void SetVelocity()
    {
        // In attack range the velocity is left alone here; EnemyAttack.Attack zeroes it when an
        // attack fires.
        if (!_playerAwarness.IsInAttackRange)
        {
            _rigidbody.velocity = transform.up * _speed;
        }
    }
    
    /// <summary>
    /// Called by projectiles on hit, so a struck enemy heads for the player even if it was not
    /// aware of it, until later steps change the direction again.
    /// </summary>
    public void TargetPlayer()
    {
        _targetDirection = _playerAwarness.DirectionToPlayer;
    }

    public void Stunned()
    {
        EnemyHealth enemyHealth = GetComponent<EnemyHealth>();
        if (enemyHealth && enemyHealth.IsStunned)
        {
            _rigidbody.velocity = Vector2.zero;
            return;
        }
    }
}
