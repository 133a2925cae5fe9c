/*
 * Each frame, moves the object to the mouse's x position and keeps its y and z. x is clamped so
 * the whole sprite stays inside the main camera's horizontal view.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour
{
    Camera mainCamera;
    float objectHalfWidth;

    void Start()
    {
        mainCamera = Camera.main;

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // This is half the sprite's world width. Example: a 1-unit sprite with view edges at -5
        // and 5 gets x limits of -4.5 to 4.5.
        objectHalfWidth = spriteRenderer.bounds.extents.x;
    }

    void Update()
    {
        Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);

        transform.position = new Vector3 (
            Mathf.Clamp(mousePosition.x, mainCamera.ViewportToWorldPoint(new Vector2(0, 0.5f)).x + objectHalfWidth,
            mainCamera.ViewportToWorldPoint(new Vector2(1f, 0.5f)).x - objectHalfWidth),
            transform.position.y,
            transform.position.z
        );
    }
}
