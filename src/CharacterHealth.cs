/*
 * Lowers health through TakeDamage. When health reaches zero or below, it sets health to 0,
 * freezes game time and shows the death UI if one is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float currentHealth;

    public GameObject deathUI;

    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(float damageAmount)
    {
        currentHealth -= damageAmount;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        currentHealth = 0;
        Debug.Log("Player has died!");

        // Time.deltaTime then reads zero and physics stops, so every time-driven script halts
        // until timeScale is changed again.
        Time.timeScale = 0f;

        if (deathUI)
        {
            deathUI.SetActive(true);
        }
    }
    
    public float GetCurrentHealth()
    {
        return currentHealth;
    }
}
