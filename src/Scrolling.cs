/*
 * Scrolls a background tile down at scrollSpeed. Once the tile is more than one collider height
 * below the origin, it is moved up by two heights, so two stacked tiles can loop without a gap.
 */
using UnityEngine;

public class Scrolling : MonoBehaviour
{
    public BoxCollider2D col;
    public Rigidbody2D rb;
    private float height;
    public float scrollSpeed;

    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        rb = GetComponent<Rigidbody2D>();

        height = col.size.y;
        // The collider only supplies the height and is disabled so it takes no part in collisions.
        col.enabled = false;

        rb.velocity = new Vector2(0, -scrollSpeed);
    }

    void Update()
    {
        if (transform.position.y < -height)
        {
            Vector2 resetPosition = new Vector2(0, height * 2f);
            transform.position = (Vector2)transform.position + resetPosition;
        }
    }
}
