/*
 * Keeps the player's held items as a list of entries, each a catalog position in inventoryItems
 * plus a stack count, and exposes one scene-wide instance. Initialize either seeds the default
 * loadout and saves it, or rebuilds the list from the saved entries. StoreItem and PickupItem fill
 * the shared scratch entry newInventoryEntry and hand it to StoreItemEntry, which merges it into a
 * matching stack or appends a copy. UseItem, the lookups and RemoveItemEntry read and change the
 * same list, matching entries by catalog position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInventory : MonoBehaviour
{
    public static CharacterInventory instance;

    [Header("Default Loadout")]
    public InventoryItemDefinition defaultHull;
    public InventoryItemDefinition defaultTurret;
    public InventoryItemDefinition airstrike;
    [Range(0, 10)]
    public int defaultAirStrikes = 0;
    public InventoryItemDefinition mininuke;
    [Range(0, 10)]
    public int defaultMininukes = 0;

    [SerializeField]
    public List<InventoryEntry> itemsInInventory;

    [HideInInspector]
    public InventoryEntry newInventoryEntry;

    [Header("Button Colors")]
    public Color itemActiveColor = Color.green;
    public Color itemUnlockedColor = Color.white;
    public Color itemLockedColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    [Header("Player Inventory")]
    public List<InventoryItemDefinition> inventoryItems = new List<InventoryItemDefinition>();

    /// <summary>
    /// Result of the latest add attempt; StoreItem and PickupItem clear it before adding.
    /// </summary>
    private bool lastAddedItemSuccess = true;

    //-----------------------------------------------------------------
    private void Awake()
    {
        // The first instance to wake becomes instance; any later one destroys its own GameObject.
        if (!instance)
        {
            instance = this;
        } else
        {
            Destroy(gameObject);
        }
    }

    public void Initialize(PlayerCharacter playerCharacter)
    {
        // A guest starting a new game gets an empty list, which sends Initialize into the
        // default-loadout branch below.
        if (LocalGame.playerManager.isNewGame && LocalGame.userManager.userName.ToLower() == "guest")
        {
            itemsInInventory = new List<InventoryEntry>();
            newInventoryEntry = new InventoryEntry(0, -1);
            itemsInInventory.Clear();
        }

        // Holds the entries the inventory already has, so they are kept rather than replaced.
        List<InventoryEntry> heldEntries = itemsInInventory;

        // Empty list: hull and turret get one each and the strike items their configured counts; a
        // count of 0 still stores a zero-size entry, because StoreItem keeps 0 as given.
        if (heldEntries == null || heldEntries.Count < 1)
        {
            StoreItem(defaultHull, 1);
            StoreItem(defaultTurret, 1);
            StoreItem(airstrike, defaultAirStrikes);
            StoreItem(mininuke, defaultMininukes);

            LocalGame.playerManager.playerInfo.SavePlayerData();
        }
        else
        {
            // The list is rebuilt from the held entries, merging stacks as StoreItem does.
            itemsInInventory = new List<InventoryEntry>();
            // Get all items in the player's inventory and update the UI
            for (int i = 0; i < heldEntries.Count; i++)
            {
                InventoryEntry entry = heldEntries[i];
                // Negative catalog positions cannot be looked up, so they are logged and skipped;
                // a position past the end of inventoryItems makes the list indexer in
                // GetInventoryItemDefinition throw.
                if (entry.inventoryItemIndex >= 0)
                {
                    InventoryItemDefinition itemToAdd = GetInventoryItemDefinition(entry.inventoryItemIndex);
                    StoreItem(itemToAdd, entry.stackSize);
                }
                else
                {
                    Debug.LogErrorFormat("Could not find InventoryItemPickup at _items[{0}]", i.ToString());
                }
            }
        }
    }

    public void InitializeTankPreview()
    {
    }

    public bool StoreItem(InventoryItemDefinition itemDefinition, int stackSize = -1)
    {
        lastAddedItemSuccess = false;

        if (newInventoryEntry == null)
        {
            newInventoryEntry = new InventoryEntry(0, -1);
        }

        newInventoryEntry.inventoryItemIndex = InventoryItemIndex(itemDefinition);

        // Above 0 is kept, exactly 0 stores an empty stack, and any negative value rolls a count
        // with Unity's int Random.Range, which excludes the maximum: min 2, max 5 gives 2, 3 or 4;
        // min 1, max 1 gives 1.
        if (stackSize > 0)
        {
            newInventoryEntry.stackSize = stackSize;
        }
        else if (stackSize == 0)
        {
            newInventoryEntry.stackSize = 0;
        }
        else
        {
            newInventoryEntry.stackSize = Random.Range(itemDefinition.minItemQuantity, itemDefinition.maxItemQuantity);
        }

        return StoreItemEntry();
    }

    public bool PickupItem(InventoryItemPickup itemPickup, int stackSize = -1)
    {
        lastAddedItemSuccess = false;

        if (newInventoryEntry == null)
        {
            newInventoryEntry = new InventoryEntry(0, -1);
        }

        newInventoryEntry.inventoryItemIndex = InventoryItemIndex(itemPickup.itemDefinition);

        // Unlike StoreItem, any value from 0 up is taken as given; only negatives roll a random
        // count.
        if (stackSize > -1)
        {
            newInventoryEntry.stackSize = stackSize;
        }
        else
        {
            newInventoryEntry.stackSize = Random.Range(itemPickup.itemDefinition.minItemQuantity, itemPickup.itemDefinition.maxItemQuantity);
        }

        return StoreItemEntry();
    }

    private bool StoreItemEntry()
    {
        bool waitingToAdd = true;

        // A definition missing from the catalog gives position -1, so nothing is stored and false
        // is returned.
        if (newInventoryEntry.inventoryItemIndex > -1)
        {
            if (itemsInInventory.Count == 0)
            {
                lastAddedItemSuccess = AddItemToInventory(lastAddedItemSuccess);
            }
            else
            {
                // Stackable items add their count to the first entry with the same catalog
                // position and return at once; with no match an entry is appended. Example:
                // holding 3 airstrikes and storing 2 leaves one entry of 5.
                if (GetInventoryItemDefinition(newInventoryEntry.inventoryItemIndex).isStackable)
                {
                    foreach (InventoryEntry item in itemsInInventory)
                    {
                        if (newInventoryEntry.inventoryItemIndex == item.inventoryItemIndex)
                        {
                            item.stackSize += newInventoryEntry.stackSize;
                            return true;
                        }
                        else
                        {
                            waitingToAdd = false;
                        }
                    }
                }
                else if (!itemsInInventory.Contains(newInventoryEntry))
                {
                    waitingToAdd = false;
                }

                // Add item to inventory because it's not stackable or didn't find a match earlier
                if (!waitingToAdd)
                {
                    lastAddedItemSuccess = AddItemToInventory(lastAddedItemSuccess);
                    waitingToAdd = true;
                }
            }
        }

        return lastAddedItemSuccess;
    }

    private bool AddItemToInventory(bool finishedAdding)
    {
        // Add item to inventory because it's not stackable or didn't find a match earlier
        InventoryEntry entryToAdd = new InventoryEntry(newInventoryEntry.stackSize, newInventoryEntry.inventoryItemIndex);
        // A fresh copy is added so the scratch entry can be reused; the constructor takes
        // stackSize first.
        itemsInInventory.Add(entryToAdd);
        ResetItemEntry();
        finishedAdding = true;
        return finishedAdding;
    }

    public bool UseItem(InventoryItemDefinition itemDefinition)
    {
        InventoryEntry inventoryEntry = GetInventoryEntry(itemDefinition);
        // GetInventoryEntry returns a detached (0, -1) entry when nothing matches, so an item not
        // held fails the count check; non-stackable items also return false.
        if (itemDefinition.isStackable && inventoryEntry.stackSize > 0)
        {
            inventoryEntry.stackSize--;
            // The entry is the one in the list, so the decrement changes the stored count.
            // Example: 1 left with destroyOnUse set drops to 0, the entry is removed and true is
            // returned; without destroyOnUse a zero-count entry stays.
            if (inventoryEntry.stackSize < 1
                && GetInventoryItemDefinition(inventoryEntry.inventoryItemIndex).destroyOnUse)
            {
                RemoveItemEntry(inventoryEntry);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsItemInInventory(InventoryItemDefinition itemDefinition)
    {
        return GetItemInventoryIndex(itemDefinition) > -1;
    }

    public void RemoveItemEntry(InventoryEntry inventoryEntry)
    {
        itemsInInventory.Remove(inventoryEntry);
    }

    /// <summary>
    /// Returns a position in itemsInInventory, not a catalog position, or -1 when not held.
    /// </summary>
    public int GetItemInventoryIndex(InventoryItemDefinition itemDefinition)
    {
        int idx = InventoryItemIndex(itemDefinition);
        for (int i = 0; i < itemsInInventory.Count; i++)
        {
            if (itemsInInventory[i].inventoryItemIndex == idx)
            {
                return i;
            }
        }
        return -1;
    }

    public int InventoryItemIndex(InventoryItemDefinition itemDefinition)
    {
        // IndexOf compares definition references and gives -1 for a definition not in the catalog.
        return inventoryItems.IndexOf(itemDefinition);
    }

    /// <summary>
    /// Get an instance of an object in the catalog
    /// </summary>
    public InventoryItemDefinition GetInventoryItemDefinition(int index)
    {
        return inventoryItems[index];
    }

    public InventoryEntry GetInventoryEntry(InventoryItemDefinition itemDefinition)
    {
        // Placeholder returned when nothing matches; it is not in the list, so changing it leaves
        // the inventory as it was.
        InventoryEntry entry = new InventoryEntry(0, -1);
        for (int i = 0; i < itemsInInventory.Count; i++)
        {
            if (itemsInInventory[i].inventoryItemIndex == InventoryItemIndex(itemDefinition))
            {
                entry = itemsInInventory[i];
                break;
            }
        }
        return entry;
    }

    private void ResetItemEntry()
    {
        newInventoryEntry.stackSize = 0;
        // Position 0 is a real catalog slot, but StoreItem and PickupItem overwrite both fields
        // before the scratch entry is used again.
        newInventoryEntry.inventoryItemIndex = 0;
    }

    //-----------------------------------------------------------------
    // Static methods
    //-----------------------------------------------------------------

    public static bool IsTankUnlocked(InventoryItemPickup hull, InventoryItemPickup turret)
    {
        // Both the hull's and the turret's definitions must be unlocked.
        return (hull.itemDefinition.isUnlocked && turret.itemDefinition.isUnlocked);
    }
}
