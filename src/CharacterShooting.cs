/*
 * Fires one projectile per left-click along the object's up direction: bullets by default, flames
 * for ten seconds after ChangeBulletToFlame. Update runs the flame countdown before reading the
 * click, so a click in the frame the timer runs out already fires a bullet. When the timer ends,
 * it swaps the soldier models on CharacterBehaviour back to the bullet one.
 */
using UnityEngine;

public class CharacterShooting : MonoBehaviour
{
    [SerializeField]
    private GameObject _bulletPrefab;
    
    [SerializeField]
    private GameObject _flamePrefab;
    
    [SerializeField]
    private float _bulletSpeed;

    [SerializeField]
    private float _flameSpeed;

    [SerializeField]
    private Transform _gunOffset;

    private bool _shootFlame = false;
    /// <summary>
    /// Reset to 10 both on entry and on expiry, so a new pickup during flame mode restarts the full
    /// ten seconds.
    /// </summary>
    private float _flameTimeLeft = 10f;

    private CharacterBehaviour _characterBehaviour;

    void Start()
    {
        // CharacterBehaviour must be on the same GameObject, because flame expiry reads its model
        // fields.
        _characterBehaviour = GetComponent<CharacterBehaviour>();
    }

    void Update()
    {
        if (_shootFlame)
        {
            _flameTimeLeft -= Time.deltaTime;
            if (_flameTimeLeft <= 0)
            {
                _shootFlame = false;
                _flameTimeLeft = 10f;
                _characterBehaviour._soldier_type_flame.SetActive(false);
                _characterBehaviour._soldier_type_bullet.SetActive(true);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (_shootFlame)
            {
                FireFlame();
            }
            else
            {
                FireBullets();
            }
        }
    }

    void FireBullets()
    {
        // Each projectile spawns at _gunOffset with the shooter's rotation. The prefab needs a
        // Rigidbody2D.
        GameObject bullet = Instantiate(_bulletPrefab, _gunOffset.position, transform.rotation);
        bullet.GetComponent<Rigidbody2D>().velocity = _bulletSpeed * transform.up;
    }

    public void ChangeBulletToFlame()
    {
        _shootFlame = true;
        _flameTimeLeft = 10f;
    }

    void FireFlame()
    {
        GameObject flame = Instantiate(_flamePrefab, _gunOffset.position, transform.rotation);
        flame.GetComponent<Rigidbody2D>().velocity = _flameSpeed * transform.up;
    }
}
