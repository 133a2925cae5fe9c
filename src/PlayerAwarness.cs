/*
 * Each frame measures the vector from this enemy to the player, which is found once in Awake
 * through its CharacterMovement component. It publishes the normalized direction plus three
 * distance flags that EnemyMovement reads. Within _playerAwarnessDistance the enemy is aware, and
 * the retreat and attack flags are each tested against their own distance; beyond it all three
 * flags are false.
 */
using UnityEngine;

public class PlayerAwarness : MonoBehaviour
{
    [SerializeField] private float _playerAwarnessDistance; 
    [SerializeField] private float _retreatDistance;
    [SerializeField] private float _attackDistance;
    Transform _player;

    public bool AwareofPlayer { get; private set; }
    public bool ShouldRetreat { get; private set; }
    public bool IsInAttackRange { get; private set; }
    public Vector2 DirectionToPlayer { get; private set; }

    void Awake()
    {
        _player = FindObjectOfType<CharacterMovement>().transform;
    }

    void Update()
    {
        Vector2 enemyToPlayerVector = _player.position - transform.position;
        // DirectionToPlayer is updated even when the enemy is unaware, so TargetPlayer always has
        // a current direction.
        DirectionToPlayer = enemyToPlayerVector.normalized;

        if (enemyToPlayerVector.magnitude <= _playerAwarnessDistance)
        {
            AwareofPlayer = true;
            if (enemyToPlayerVector.magnitude <= _retreatDistance) // Retreat 
            {
                ShouldRetreat = true;
            }
            else
            {
                ShouldRetreat = false;
            }
            
            // With awareness 10, retreat 2 and attack 3, a distance of 1.5 sets both ShouldRetreat
            // and IsInAttackRange, and EnemyMovement checks retreat first.
            if (enemyToPlayerVector.magnitude <= _attackDistance)
            {
                IsInAttackRange = true;
            }
            else
            {
                IsInAttackRange = false;
            }
        }
        else
        {
            AwareofPlayer = false;
            ShouldRetreat = false;
            IsInAttackRange = false;
        }
    }
}
