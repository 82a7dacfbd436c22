/*
 * Declares settable spawned-object, pickup and renderer properties, plus a CreateSpawn action for
 * implementers.
 */
using UnityEngine;

public interface ISpawns
{
    GameObject itemSpawned { get; set; }
    InventoryItemPickup itemType { get; set; }
    Renderer itemMaterial { get; set; }

    void CreateSpawn();
}
