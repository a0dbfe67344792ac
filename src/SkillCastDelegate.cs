/// <summary>
/// Signature for a handler that takes one skill use's payload and returns nothing.
/// </summary>
public delegate void SkillCastDelegate(SkillPayload payload);
