/*
 * Editor-created asset describing one catalog item: display text, type, stat bonuses, price,
 * quantity range, spawn weight, icon, prefabs and behaviour flags. CharacterInventory reads
 * isStackable, destroyOnUse, isUnlocked and the quantity range from it.
 */
using UnityEngine;

//
// This script defines every part of an object that will be stored inside the character's inventory
//
[System.Serializable]
[CreateAssetMenu(fileName="NewItem", menuName="Tank Skill Slotz/Items/New Item", order=1)]
public class InventoryItemDefinition : ScriptableObject
{
    [Header("Item Settings")]
    public string localizationKey = "newKeyName_";
    public string itemName = "New Item";
    public ItemTypes itemType = ItemTypes.ARMOR;
    public StatUpgradeTypes statUpgradeType;

    [TextArea]
    public string description;

    [Space(5f)]
    public int armorBonus = 0;
    public int firepowerBonus = 0;
    public int shieldBonus = 0;
    public int speedBonus = 0;

    public int itemPrice = 0;
    /// <summary>
    /// Together with maxItemQuantity this feeds Unity's int Random.Range, whose maximum is
    /// exclusive unless it equals the minimum, so 1 and 1 always yields 1.
    /// </summary>
    public int minItemQuantity = 1;
    public int maxItemQuantity = 1;

    [Space(3f)]
    [Header("Spawn Settings")]
    public int spawnChanceWeight = 0;

    [Space(3f)]
    [Header("Object Settings")]
    public Sprite itemIcon = null;
    public GameObject previewObject = null;
    public GameObject spawnObject = null;

    [Space(3f)]
    [Header("Inventory Settings")]
    public bool isStorable = true;
    public bool isUnlocked = false;
    public bool isEquipped = false;
    public bool isInteractable = false;
    public bool isUnique = false;
    public bool isConsumable = false;
    public bool isQuestItem = false;
    public bool isStackable = false;
    public bool destroyOnUse = false;
}
