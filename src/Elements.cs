/*
 * Three-channel elemental value (Might, Magic, Music) used for damage and resistance, with
 * component-wise arithmetic. CalculateDamage scales each channel by one minus its resistance and
 * clamps at zero. EffectivenessOnArmor compares the summed result with the summed input to pick a
 * resistance tier. The string helpers build rich-text colored labels for the non-zero channels.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public struct Elements
{
    [GUIColor(1f, 1f, 0f, 1f)]
    public float Might;
    [GUIColor(0f, 1f, 1f, 1f)]
    public float Magic;
    [GUIColor(0f, 1f, 0f, 1f)]
    public float Music;

    public Elements(float might, float magic, float music)
    {
        Might = might;
        Magic = magic;
        Music = music;
    }

    /// <summary>
    /// Maps each element to a fixed offset, 100000 apart; any other value returns 0.
    /// </summary>
    public static float SortValue(Element element)
    {
        switch (element)
        {
            case Element.Might:
                return 100000;
                case Element.Magic:
                return 200000;
                case Element.Music:
                return 300000;
        }
        return 0;
        
    }

    /// <summary>
    /// Divides every channel by time; a time of zero yields infinities or NaN under float rules.
    /// </summary>
    public static Elements operator /(Elements e, float time)
    {
        return new Elements(e.Might / time, e.Magic / time, e.Music / time);
    }

    public static Elements operator *(Elements e, float factor)
    {
        return new Elements(e.Might * factor, e.Magic * factor, e.Music * factor);
    }

    public static Elements operator +(Elements c1, Elements c2)
    {
        return new Elements(c1.Might + c2.Might, c1.Magic + c2.Magic, c1.Music + c2.Music);
    }

    public static Elements operator -(Elements c1, Elements c2)
    {
        return new Elements(c1.Might - c2.Might, c1.Magic - c2.Magic, c1.Music - c2.Music);
    }

    /// <summary>
    /// Component-wise product, not a dot product; ApplyBonusDamage relies on it.
    /// </summary>
    public static Elements operator *(Elements c1, Elements c2)
    {
        return new Elements(c1.Might * c2.Might, c1.Magic * c2.Magic, c1.Music * c2.Music);
    }

    /// <summary>
    /// Calculates the Damage amount a Armor of this Element takes when being hit by a set Damage
    /// </summary>
    /// <param name="Damage">Elemental Damage value</param>
    /// <returns>Elemental Damage Value, than the Armor received</returns>
    public static Elements CalculateDamage(Elements Damage, Elements Resistances)
    {
        // Example: resistance 0.25 and damage 40 gives 30. Resistance above 1 would give a
        // negative value, so Max clamps it to 0.
        return new Elements(
            Mathf.Max(0, (1f - Resistances.Might) * Damage.Might),
            Mathf.Max(0, (1f - Resistances.Magic) * Damage.Magic),
            Mathf.Max(0, (1f - Resistances.Music) * Damage.Music)
            );

    }

    /// <summary>
    /// Applies bonus damage addition [1f = 100%]
    /// </summary>
    public Elements ApplyBonusDamage(Elements BonusDamage)
    {
        // Adds one to each bonus so 0.5 means +50%: a damage of 10 with bonus 0.5 becomes 15.
        return this * (BonusDamage + new Elements(1f, 1f, 1f));
    }


    public static ElementEffectiveness EffectivenessOnArmor(Elements Damage, Elements Resistances)
    {
        Elements Result = CalculateDamage(Damage, Resistances);

        float accResult = Result.AccumulatedDamage();
        float accDamage = Damage.AccumulatedDamage();

        // Guards the division below; a zero total input counts as complete resistance.
        if (accDamage == 0)
        {
            return ElementEffectiveness.CompleteResistance;
        }

        // Example: damage (20,20,0) against resistance (0.5,0,0) yields (10,20,0), so the ratio is
        // 30/40 = 0.75, which lands in NotSoResistance because each bound is inclusive.
        float ratio = accResult / accDamage;

        if (ratio <= 0)
        {
            return ElementEffectiveness.CompleteResistance;
        }
        else if (ratio <= .25f)
        {
            return ElementEffectiveness.VeryResistance;
        }
        else if (ratio <= .5f)
        {
            return ElementEffectiveness.MediumResistance;
        }
        else if (ratio <= .75f)
        {
            return ElementEffectiveness.NotSoResistance;
        }
        else
        {
            return ElementEffectiveness.NoResistance;
        }
    }

    /// <summary>
    /// Plain sum of the three channels, used as the total in the effectiveness ratio.
    /// </summary>
    public float AccumulatedDamage()
    {
        return Might + Magic + Music;
    }

    public float GetOfKind(Element kind)
    {
        switch (kind)
        {
            case Element.Magic:
                return Magic;

            case Element.Might:
                return Might;

            case Element.Music:
                return Music;
        }

        return 0f;
    }

    /// <summary>
    /// Only non-zero channels appear, each followed by a space that Trim removes at the end; an
    /// all-zero value gives an empty string.
    /// </summary>
    public string ToColorString()
    {
        string Return = string.Empty;

        if(Might != 0)
        {
            Return += $"<Color=yellow>{Might} Might</Color> ";
        }

        if (Magic != 0)
        {
            Return += $"<Color=cyan>{Magic} Magic</Color> ";
        }

        if (Music != 0)
        {
            Return += $"<Color=green>{Music} Music</Color> ";
        }

        return Return.Trim();
    }

    /// <summary>
    /// Same layout as ToColorString but multiplied by 100, so 0.25 prints as 25%.
    /// </summary>
    public string ToColorStringPrecentage()
    {
        string Return = string.Empty;

        if (Might != 0)
        {
            Return += $"<Color=yellow>{Might * 100f}% Might</Color> ";
        }

        if (Magic != 0)
        {
            Return += $"<Color=cyan>{Magic * 100f}% Magic</Color> ";
        }

        if (Music != 0)
        {
            Return += $"<Color=green>{Music * 100f}% Music</Color> ";
        }

        return Return.Trim();
    }

}
