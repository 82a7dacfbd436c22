/*
 * Four stat kinds numbered 0 to 3, which differ from the same names' values in ItemTypes.
 */
using System;

[Serializable]
public enum StatUpgradeTypes
{
    ARMOR = 0,
    FIREPOWER = 1,
    SHIELD = 2,
    SPEED = 3,
}
