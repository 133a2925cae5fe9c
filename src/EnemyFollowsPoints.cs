/*
 * Moves an enemy around four waypoints in a loop, picking a new random speed for each leg, until a
 * random delay elapses. It then charges the player at maxSpeed, and once within destroyDistance it
 * deals 50 damage and destroys itself. Both coroutines are started in Start and share the
 * isChasingPlayer flag: one sets the flag after the delay, and the other checks it every frame to
 * switch from patrol to chase.
 */
using System.Collections;
using UnityEngine;

public class EnemyFollowsPoints : MonoBehaviour
{
    public float speed = 2f;
    public float maxSpeed = 12f;
    
    public float minRandomSpeed = 1f;
    public float maxRandomSpeed = 11f;
    
    public Transform pointA;
    public Transform pointB;
    public Transform pointC;
    public Transform pointD;
    
    public float minChaseDelay = 5f;
    public float maxChaseDelay = 15f;
    
    public Transform player;

    public float destroyDistance = 0.5f;

    private Transform[] waypoints;
    private int currentWaypointIndex;
    private bool isChasingPlayer;

    private CharacterHealth characterHealth;

    private void Start()
    {
        // The waypoints are visited in the order A, B, C, D; all four and player must be assigned.
        waypoints = new Transform[] { pointA, pointB, pointC, pointD };

        StartCoroutine(MoveToWaypoints());
        
        StartCoroutine(StartChasingPlayerAfterDelay());
        
        characterHealth = player.GetComponent<CharacterHealth>();

    }


    private IEnumerator MoveToWaypoints()
    {
        while (!isChasingPlayer)
        {
            
            // The float Random.Range gives a value between the two bounds. With the defaults of 1
            // to 11, the cap at maxSpeed of 12 is never reached.
            speed = UnityEngine.Random.Range(minRandomSpeed, maxRandomSpeed);
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
            Transform currentWaypoint = waypoints[currentWaypointIndex];

            // A leg ends within 0.01 units of the point. The flag is also checked here, so a chase
            // can begin in the middle of a leg.
            while (Vector2.Distance(transform.position, currentWaypoint.position) > 0.01f && !isChasingPlayer)
            {
                Vector2 newPosition = Vector2.MoveTowards(transform.position, currentWaypoint.position, speed * Time.deltaTime);
                transform.position = newPosition;
                
                yield return null;
            }

            // Modulo wraps the index, so after pointD (index 3) the enemy heads back to pointA
            // (index 0).
            currentWaypointIndex = (currentWaypointIndex + 1) % waypoints.Length;
        }
        
        speed = maxSpeed;
        
        // The player's current position is re-read every frame, so the enemy follows a moving
        // player until it is within destroyDistance.
        while (Vector2.Distance(transform.position, player.position) > destroyDistance)
        {
            Vector2 newPosition = Vector2.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
            transform.position = newPosition;
            
            yield return null;
        }

        characterHealth.TakeDamage(50f);
        
        Destroy(gameObject);
    }

    private IEnumerator StartChasingPlayerAfterDelay()
    {
        float randomDelay = Random.Range(minChaseDelay, maxChaseDelay);
        yield return new WaitForSeconds(randomDelay);
        isChasingPlayer = true;
    }
}
