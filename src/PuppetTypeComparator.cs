using System.Collections.Generic;

/// <summary>
/// Orders minions by the kind of their puppet: Might, then Magic, then Music. Minions of the same
/// kind keep a fixed order by instance id, so sorting again does not shuffle them.
/// </summary>
public class PuppetTypeComparator : IComparer<AIController>
{
    public int Compare(AIController x, AIController y)
    {
        int result = Elements.SortValue(x.Puppet.PuppetKind).CompareTo(Elements.SortValue(y.Puppet.PuppetKind));

        if (result != 0)
        {
            return result;
        }

        return x.GetInstanceID().CompareTo(y.GetInstanceID());
    }
}
