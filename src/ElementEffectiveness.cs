/// <summary>
/// How much of a hit an armor lets through, from nothing to all of it (see Elements.EffectivenessOnArmor).
/// </summary>
public enum ElementEffectiveness
{
    CompleteResistance,
    VeryResistance,
    MediumResistance,
    NotSoResistance,
    NoResistance
}
