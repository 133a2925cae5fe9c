/*
 * Reloads the active scene by name, first resetting the time scale to normal speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class restart : MonoBehaviour
{
    public void RestartGame()
    {
        // Time.timeScale is global and survives a scene load, so a game paused at 0 would stay
        // frozen without this reset.
        Time.timeScale = 1f; 
        SceneManager.LoadScene(SceneManager.GetActiveScene().name); // Reload the current scene
    }
}
