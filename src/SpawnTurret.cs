using UnityEngine;
using Random = UnityEngine.Random;

// NOTE: This script is nearly identical to the other spawn scripts
// except for the tag being passed to FindGameObjectsWithTag
public class SpawnTurret : MonoBehaviour, ISpawns
{
    public GameObject itemSpawned { get; set; }
    public Renderer itemMaterial { get; set; }
    public InventoryItemPickup itemType { get; set; }

    public void CreateSpawn()
    {
        GameObject[] spawnLocations = GameObject.FindGameObjectsWithTag("SpawnPointTurret");


        // Integer Range excludes the upper bound, so this picks 0..Length-1; an empty tag search
        // throws on indexing.
        int spawnLocationIndex = Random.Range(0, spawnLocations.Length);
        Transform spawnLoc = spawnLocations[spawnLocationIndex].transform;

        // Keeps the prefab's rotation.
        itemSpawned = Instantiate(itemType.gameObject,spawnLoc.position, itemType.transform.rotation);
        Debug.Log("Item Spawned");
    }
}
