/*
 * Serializable stack count plus a position in the inventory catalog; -1 marks no item.
 */
using System;

[Serializable]
public class InventoryEntry
{
    public int stackSize = 0;
    public int inventoryItemIndex = -1;

    public InventoryEntry(int stackSize, int inventoryItemIndex)
    {
        this.inventoryItemIndex = inventoryItemIndex;
        this.stackSize = stackSize;
    }
}
