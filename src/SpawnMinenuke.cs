using UnityEngine;
using Random = UnityEngine.Random;

// NOTE: This script is nearly identical to the other spawn scripts
// except for the tag being passed to FindGameObjectsWithTag
public class SpawnMinenuke : MonoBehaviour, ISpawns
{
    public GameObject itemSpawned { get; set; }
    public Renderer itemMaterial { get; set; }
    public InventoryItemPickup itemType { get; set; }

    public void CreateSpawn()
    {
        GameObject[] spawnLocations = GameObject.FindGameObjectsWithTag("SpawnPointMinenuke");
     

        // An index, 0..Length-1; at least one SpawnPointMinenuke object must exist.
        int spawnLocationIndex = Random.Range(0, spawnLocations.Length);
        Transform spawnLoc = spawnLocations[spawnLocationIndex].transform;

        // Rotation comes from the prefab.
        itemSpawned = Instantiate(itemType.gameObject,spawnLoc.position, itemType.transform.rotation);
    }
}
