/*
 * A serializable buff tagged by type, SHIELD being the only one, and a list of held buffs searched
 * by type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerBuff
{
    public enum BuffTypes { SHIELD }

    public BuffTypes buffType;
}

/// <summary>
/// The buffs a player holds.
/// </summary>
[Serializable]
public class BuffDisplay
{
    public List<PlayerBuff> buffs = new List<PlayerBuff>();

    public bool HasBuff(PlayerBuff.BuffTypes buffType)
    {
        // Duplicates change nothing, and an empty list gives false.
        return buffs.Exists(buff => buff.buffType == buffType);
    }
}
