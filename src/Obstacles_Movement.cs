/*
 * Gives the object a fixed downward velocity at start and destroys it once it falls below y = -27.
 */
using UnityEngine;

public class Obstacles_Movement : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        rb.velocity = new Vector2(0, -moveSpeed);
    }

    void Update()
    {
        if (transform.position.y < -27)
        {
            Destroy(gameObject);
        }
    }
}
