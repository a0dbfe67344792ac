/*
 * Binds a skill bar UI to one puppet at a time. It rebuilds icons on the controller's skill-change
 * event, refreshes cooldowns on the puppet's cooldown event, and unbinds when the puppet is
 * destroyed. Rebinding, puppet destruction and this object's own destruction all go through
 * PuppetDeattach, which destroys the icons and removes those subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillContainer : MonoBehaviour {

    private Puppet                      Puppet;
    private PlayerController            Controller;
    public Transform                    SkillContainerTransform;
    public SkillIcon                    SkillIconPrefab;
    public GameObject                   EmptyIconPrefab;
    private List<SkillIcon>             SkillIcons         = new List<SkillIcon>();
    private List<GameObject>            EmptySkillIcons     = new List<GameObject>();

    public void AttachToPuppet(Puppet puppet, PlayerController controller) {
        // An existing binding is dropped first, so the old puppet and controller stop calling into
        // this container.
        if (Puppet != null) {
            PuppetDeattach();
        }
        Controller = controller;

        Puppet = puppet;
        controller.OnSkillsChanged               += SkillsChanged;
        Puppet.OnSkillCooldownChanged            += UpdateSkillCooldowns;
        puppet.OnDestroyed                       += PuppetDestroyed;
    }

    private void PuppetDestroyed(Puppet puppet) => PuppetDeattach();

    private void UpdateSkillCooldowns(Puppet puppet) {
        foreach (SkillIcon skillIcon in SkillIcons) {
            skillIcon.UpdateCooldownArt(puppet);
        }
    }

    private void SkillsChanged(ISkill[] Skills) {
        Clear();

        // Each array entry gets one slot, keeping positions: null or hidden skills become empty
        // placeholders, so skills [A, null, B] give icon, blank, icon.
        for (int i = 0; i < Skills.Length; i++) {
            ISkill         skill          = Skills[i];
            SkillIcon      icon;
            GameObject     empty;

            if (skill && skill.VisibleInUI) {
                icon = Instantiate(SkillIconPrefab, SkillContainerTransform);
                icon.SetSkill(skill);
                SkillIcons.Add(icon);
            } else {
                empty = Instantiate(EmptyIconPrefab, SkillContainerTransform);
                EmptySkillIcons.Add(empty);
            }
        }
    }

    private void Clear() {
        // Icons are destroyed and both lists emptied, so each rebuild starts from nothing.
        foreach (SkillIcon skillIcon in SkillIcons) {
            Destroy(skillIcon.gameObject);
        }
        SkillIcons.Clear();
        foreach (GameObject emptyIcon in EmptySkillIcons) {
            Destroy(emptyIcon.gameObject);
        }
        EmptySkillIcons.Clear();
    }

    private void PuppetDeattach() {
        if (Puppet == null)
            return;

        Clear();
        // Unsubscribing uses the stored Controller, which is why AttachToPuppet keeps a reference
        // to it.
        Controller.OnSkillsChanged               -= SkillsChanged;
        Puppet.OnSkillCooldownChanged            -= UpdateSkillCooldowns;
        Puppet.OnDestroyed                       -= PuppetDestroyed;
        Puppet                                    = null;
    }

    private void OnDestroy() {
        PuppetDeattach();
    }

}
