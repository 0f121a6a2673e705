/*
 * Forever spawns a randomly chosen prefab at spawnPosition, waiting a random one to two seconds
 * before each spawn.
 */
using UnityEngine;
using System.Collections;

public class Move : MonoBehaviour
{
    public GameObject[] objectPrefabs;
    public Transform spawnPosition;

    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        while (true)
        {
            float randomDelay = Random.Range(1f, 2f);
            yield return new WaitForSeconds(randomDelay);

            if (objectPrefabs.Length > 0)
            {
                // The int overload excludes the upper bound, so the index stays inside the array.
                int randomIndex = Random.Range(0, objectPrefabs.Length);
                Instantiate(objectPrefabs[randomIndex], spawnPosition.position, Quaternion.identity);
            }
        }
    }
}
