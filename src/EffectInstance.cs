/*
 * Pairs an applied puppet effect with its caster and a duration.
 */
using UnityEngine;

public class EffectInstance
{
	public IPuppetEffect Effect;
	public float Duration;
	public Puppet Caster;

	public EffectInstance(IPuppetEffect effect, Puppet caster)
	{
		Effect = effect;
		Caster = caster;
	}
}
