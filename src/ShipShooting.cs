/*
 * Fires two parallel bullets per left-click, one from each gun offset, along the ship's up
 * direction. It also destroys the ship when it enters a trigger tagged Obstacle or BlackHole.
 */
using UnityEngine;

public class ShipShooting : MonoBehaviour
{
    [SerializeField]
    private float _bulletSpeed;

    [SerializeField]
    private GameObject _bulletPrefab;

    [SerializeField]
    private Transform _gunOffset;

    [SerializeField]
    private Transform _gunOffset2;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ShipBullets();
            ShipBullets2();
        }
    }

    void ShipBullets()
    {
        // Both bullets share speed and rotation; only the spawn point differs.
        GameObject bullet = Instantiate(_bulletPrefab, _gunOffset.position, transform.rotation);
        bullet.GetComponent<Rigidbody2D>().velocity = _bulletSpeed * transform.up;
    }

    void ShipBullets2()
    {
        GameObject bullet2 = Instantiate(_bulletPrefab, _gunOffset2.position, transform.rotation);
        bullet2.GetComponent<Rigidbody2D>().velocity = _bulletSpeed * transform.up;
    }

    /// <summary>
    /// The two tag checks run separately but give the same result. Destroy takes effect at the end
    /// of the frame, so a double match is harmless.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("Obstacle"))
        {
            Destroy(gameObject);
        }

        if (collider.gameObject.CompareTag("BlackHole"))
        {
            Destroy(gameObject);
        }
    }
}
