/*
 * A timed puppet effect that adds an Elements resistance value to the target's Health while it is
 * attached and subtracts the same value on removal. The effect's description text can show the
 * amount through a $Resistance placeholder.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "SDS/Skills/Effects/Increase Resistance")]
public class IncreaseResistance : IPuppetDurationEffect
{
	[TitleGroup("$_InspectorResistance")]
	[Tooltip("If negative add weakness")]
	public Elements ResistanceToAdd;

	private static string _InspectorResistance = "Resistance";

	public override string ReplaceDescriptionPlaceholders(string s)
	{
		s = base.ReplaceDescriptionPlaceholders(s);

		s = s.Replace("$Resistance", string.Empty + ResistanceToAdd.ToColorStringPrecentage());

		return s;
	}

	protected override void GUIDrawDescritionHelp()
	{
		base.GUIDrawDescritionHelp();

		GUILayout.Label("$Resistance - Resistance");
	}

	public override EffectInstance AttachToPuppet(Puppet puppet, Puppet Caster)
	{
		EffectInstance instance = base.AttachToPuppet(puppet, Caster);
		puppet.Health.Resistances += ResistanceToAdd;

		return instance;
	}

	public override void RemoteFromPuppet(Puppet puppet, EffectInstance instance)
	{
		// Subtracting the same value undoes the addition made in AttachToPuppet, so each instance
		// needs exactly one attach and one removal to leave Resistances unchanged.
		puppet.Health.Resistances -= ResistanceToAdd;

		base.RemoteFromPuppet(puppet, instance);
	}
}
