/*
 * Spawns waves spawnRate times per second. Each wave is one obstacle pair and one black hole at
 * this object's height, each at its own random x between minX and maxX.
 */
using UnityEngine;

public class Obstacles : MonoBehaviour
{
    public GameObject obstaclePairPrefab;
    public float spawnRate = 2f;
    public float minX = -2f;
    public float maxX = 2f;
    public GameObject blackHole;
    private float nextSpawnTime;

    void Update()
    {
        if (Time.time >= nextSpawnTime)
        {
            SpawnObstacle();

            SpawnBlackHole();

            // Example: a spawnRate of 2 gives waves 0.5 s apart. nextSpawnTime starts at 0, so the
            // first wave appears on the first frame.
            nextSpawnTime = Time.time + 1f / spawnRate;
        }
    }

    void SpawnObstacle()
    {
        float randomX = Random.Range(minX, maxX);
        Vector2 spawnPosition = new Vector2(randomX, transform.position.y);

        Instantiate(obstaclePairPrefab, spawnPosition, Quaternion.identity);
    }

    void SpawnBlackHole()
    {
        float randomX = Random.Range(minX, maxX);
        Vector2 spawnPosition = new Vector2(randomX, transform.position.y);

        Instantiate(blackHole, spawnPosition, Quaternion.identity);
    }
}
