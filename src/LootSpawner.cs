/*
 * Picks one item by cumulative weight: the roll walks down lootItems, dropping each item's weight
 * until it falls inside one item's share.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives DamageReceiver's SpawnLoot: one item, picked by its spawnChanceWeight, appears where
/// the car died.
/// </summary>
public class LootSpawner : MonoBehaviour
{
    public List<InventoryItemDefinition> lootItems = new List<InventoryItemDefinition>();

    void SpawnLoot()
    {
        int totalWeight = 0;
        foreach (InventoryItemDefinition item in lootItems)
        {
            totalWeight += item.spawnChanceWeight;
        }

        // The integer upper bound is exclusive, so weights 3 and 1 give rolls 0 to 2 for the first
        // item and 3 for the second.
        int roll = Random.Range(0, totalWeight);
        foreach (InventoryItemDefinition item in lootItems)
        {
            if (roll < item.spawnChanceWeight)
            {
                Instantiate(item.spawnObject, transform.position, Quaternion.identity);
                return;
            }
            roll -= item.spawnChanceWeight;
        }
    }
}
