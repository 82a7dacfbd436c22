/*
 * Serializable enum of ten item kinds with explicit values 0 through 9.
 */
using System;

[Serializable]
public enum ItemTypes
{
    AIRSTRIKE = 0,
    ARMOR = 1,
    FIREPOWER = 2,
    HULL = 3,
    LANDMINE = 4,
    MININUKE = 5,
    SHIELD = 6,
    SPEED = 7,
    STAT_INCREASE = 8,
    TURRET = 9,
}
