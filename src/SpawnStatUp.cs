using UnityEngine;

// This item is different from the others since it is a hidden item that the
// player does not interact with physically, it only gives them a stat boost
// so its collection point is invisible and attached to nothing
public class SpawnStatUp : MonoBehaviour, ISpawns
{
    public GameObject itemSpawned { get; set; }
    public InventoryItemPickup itemType { get; set; }
    public Renderer itemMaterial { get; set; }

    /// <summary>
    /// itemSpawned must already be assigned and carry a CapsuleCollider, otherwise this throws;
    /// calling it twice only re-enables the same collider.
    /// </summary>
    public void CreateSpawn()
    {
        // This is not actually a pickup in the game world,
        // it is effectively a global object that would cause
        // problems if an extra one were to be spawned, so
        // the method does not actually spawn any object
        // and instead just enables the collider that represents
        // the area where the player would "use" it
        itemSpawned.GetComponent<CapsuleCollider>().enabled = true;
    }
}
