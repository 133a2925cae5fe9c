/*
 * Counts two kinds of pickups the character touches and puts CharacterShooting into flame mode. An
 * _object2 pickup does this at once. Pressing Space does it when at least SPEND_THRESHOLD _object1
 * pickups have been collected. Flame mode also swaps the active soldier model from bullet to
 * flame, and CharacterShooting swaps it back when its timer ends.
 */
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour
{
    [SerializeField]
    private CharacterShooting characterShooting;
    public int _object1Count = 0;
    public int _object2Count = 0;
    /// <summary>
    /// UIManager also uses this value as the full mark of the points bar.
    /// </summary>
    public int SPEND_THRESHOLD = 5;
    public GameObject _soldier_type_bullet;
    public GameObject _soldier_type_flame;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "_object1")
        {
            _object1Count++;
            Debug.Log("Collected object1! Total: " + _object1Count);
            Destroy(collision.gameObject);
        }
        else if (collision.gameObject.tag == "_object2")
        {
            _object2Count++;
            Debug.Log("Collected _object2! Total: " + _object2Count);
            if (characterShooting != null)
            {
                characterShooting.ChangeBulletToFlame();
                _soldier_type_bullet.SetActive(false);
                _soldier_type_flame.SetActive(true);
            }
            else
            {
                Debug.LogError("characterShooting is not assigned!");
            }
            Destroy(collision.gameObject);
        }
    }

    void Update()
    {
        // Example: with a threshold of 5 and a count of 7, one press leaves 2. With a count of 4,
        // the press does nothing.
        if (Input.GetKeyDown(KeyCode.Space) && _object1Count >= SPEND_THRESHOLD)
        {
            SpendObjects();
        }
    }

    void SpendObjects()
    {
        // The count is spent even if characterShooting is unassigned.
        _object1Count -= SPEND_THRESHOLD;
        if (characterShooting != null)
        {
            characterShooting.ChangeBulletToFlame();
            _soldier_type_bullet.SetActive(false);
            _soldier_type_flame.SetActive(true);
        }
    }
}
