using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a Faction a Puppet can belong to.
/// Used to determine Friendly-Fire (As in can I hurt my friends or not) and
/// Possessing dependencies (As in can I possess my friend or not)
/// Also hold data on what color to use when possessed by allied factions.
/// Will be handy if we implement multiplayer
/// </summary>
[CreateAssetMenu]
public class Faction : ScriptableObject
{
    public Color PlayerColor;
    public List<Faction> Enemies;
    public List<Faction> Friends;
    /// <summary>
    /// A runtime-only flag; an auto-property isn't saved with the asset.
    /// </summary>
    public bool IgnoredByAll { get; set; }

    /// <summary>
    /// Returns true if they have said faction as an enemy
    /// </summary>
    public bool IsEnemy(Faction faction)
    {
        // An ignored faction counts as an enemy to every faction it is checked against.
        if (IgnoredByAll)
        {
            return true;
        }
        // Relations are one-way: only this faction's Enemies list is checked, and Friends plays no
        // part.
        return Enemies.Contains(faction);
    }
}
