using UnityEngine;

/// <summary>
/// One heal: the amount, what gave it and whether it should be shown.
/// </summary>
public class HealPayload
{
    public float Heal;
    public Object Source;
    public bool Visual;
}
