/*
 * Spawns an asteroid every spawnInterval seconds, starting at once, at a randomly chosen spawn
 * point.
 */
using UnityEngine;

public class SpawnerB : MonoBehaviour
{
    public GameObject asteroidPrefab;
    public float spawnInterval = 2f;
    public Transform[] asteroidSpawnPoints;

    void Start()
    {
        // With no points there is no valid index to pick, so spawning is never scheduled.
        if(asteroidSpawnPoints.Length == 0)
        {
            Debug.LogError("No spawn points set!");
            return;
        }

        InvokeRepeating("SpawnAsteroid", 0f, spawnInterval);
    }

    void SpawnAsteroid()
    {
        // The int overload excludes the upper bound, so every index from 0 to Length-1 can be
        // chosen.
        Transform spawnPoint = asteroidSpawnPoints[Random.Range(0, asteroidSpawnPoints.Length)];

        Instantiate(asteroidPrefab, spawnPoint.position, Quaternion.identity);
    }
}
