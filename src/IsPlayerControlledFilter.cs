/*
 * Filter asset, created from the editor's asset menu, that includes a puppet only when it has a
 * PlayerController component.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Helpers/Player Controlled Filter")]
public class IsPlayerControlledFilter : IPuppetFilter
{
    public override bool IncludePuppet(Puppet puppet) {
        return puppet.GetComponent<PlayerController>() != null;
    }
}
