/*
 * Every spawnInterval seconds, starting one interval after Start, places objectToSpawn at a
 * randomly chosen spawn point and destroys it objectLifetime seconds later.
 */
using UnityEngine;

public class ExplosionSpawner : MonoBehaviour
{
    public GameObject objectToSpawn;
    public Transform[] spawnPoints;
    public float spawnInterval = 5f;
    public float objectLifetime = 10f;

    void Start()
    {
        InvokeRepeating("SpawnObject", spawnInterval, spawnInterval);
    }

    void SpawnObject()
    {
        // The integer Random.Range excludes its upper bound, so indices 0 through Length-1 are
        // picked; an empty array would throw here.
        Transform randomSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        
        GameObject spawnedObject = Instantiate(objectToSpawn, randomSpawnPoint.position, Quaternion.identity);
        
        Destroy(spawnedObject, objectLifetime);
    }
}
