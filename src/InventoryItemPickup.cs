using System;
using UnityEngine;

/// <summary>
/// This script is responsible for storing the data from an ItemDefinition.
/// </summary>
[Serializable]
public class InventoryItemPickup : MonoBehaviour
{
    // The definition for this item that contains details about it
    [SerializeField]
    public InventoryItemDefinition itemDefinition = null;

    // Use this for initialization
    void Start()
    {
        // Makes the pickup's collider a trigger so players pass through it and overlaps can be
        // detected. Objects without a collider are left as they are.
        Collider itemCollider = GetComponent<Collider>();
        if (itemCollider)
        {
            itemCollider.isTrigger = true;
        }
    }
}
