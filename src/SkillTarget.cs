using UnityEngine;

/// <summary>
/// Marks a puppet that can be talked to (see InteractWith).
/// </summary>
public class SkillTarget : MonoBehaviour
{
}
