/*
 * Moves the black hole straight toward the object tagged Space_Ship at a speed picked once at
 * start, and lets other code destroy it.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour
{
    private Transform playerTransform;
    private float speed;
    public float minSpeed = 1f;
    public float maxSpeed = 5f;

    void Start()
    {
        playerTransform = GameObject.FindGameObjectWithTag("Space_Ship").transform;
        speed = Random.Range(minSpeed, maxSpeed);
    }

    void Update()
    {
        // Once the ship's object is destroyed, Unity's overloaded null check makes this false, so
        // the hole stops moving.
        if (playerTransform)
        {
            Vector2 direction = (playerTransform.position - transform.position).normalized;

            transform.position += (Vector3)direction * speed * Time.deltaTime;
        }
    }

    public void DestoryBlackHole()
    {
        Destroy(gameObject);
    }
}
