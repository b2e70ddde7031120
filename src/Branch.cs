/*
 * Lets a branch grow at most one fruit, placed as a child of FruitSpawnLocation; later calls do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Branch : MonoBehaviour
{
    public GameObject FruitSpawnLocation;

    public bool HasSpawnedFruit = false;

    public void SpawnFruit(GameObject prefab)
    {
        if (!HasSpawnedFruit)
        {
            HasSpawnedFruit = true;

            Instantiate(prefab, FruitSpawnLocation.transform);
        }
    }
}
