using System;
using UnityEngine;

// NOTE: This script is nearly identical to the other spawn scripts
// except for the tag being passed to FindGameObjectsWithTag
public class SpawnAirstrike : MonoBehaviour, ISpawns
{
    public GameObject itemSpawned { get; set; }
    public InventoryItemPickup itemType { get; set; }
    public Renderer itemMaterial { get; set; }

    public void CreateSpawn()
    {
        // We need to find all of the tagged objects with "SpawnPointAir" since that is the only
        // tag the Airstrike should interact with
        GameObject[] spawnpoints = GameObject.FindGameObjectsWithTag("SpawnPointAir");

        // Random number between 0 and the amount of locations in the array
        // If there is no way to avoid duplicates, it is unlikely but possible
        // for there to be duplicate locations overall
        int spawnLocationIndex = UnityEngine.Random.Range(0, spawnpoints.Length);
        // Integer Range excludes its upper bound, so the index is 0..Length-1; with no tagged
        // object it is 0 and indexing throws.
        Transform spawnLocation = spawnpoints[spawnLocationIndex].transform;
        // Uses the prefab's own rotation, not the spawn point's.
        itemSpawned = Instantiate(itemType.gameObject, spawnLocation.position, itemType.transform.rotation);
    }
}
