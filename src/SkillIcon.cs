/*
 * UI icon for a skill that shows the skill's sprite. On hover it opens a description popup keyed
 * by this component's instance ID, and it closes that popup on exit or destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillIcon : MonoBehaviour
{
    public ISkill skill;
    public Image CooldownFill;

    public virtual void SetSkill(ISkill skill)
    {
        this.skill = skill;
        GetComponent<Image>().sprite = skill.Icon;
    }

    public void MouseOver()
    {
        GUIManager.Instance.SpawnIconPopup(GetInstanceID()).SetDescription(skill.Name, skill.GetDescription(), skill.Icon);
    }

    public void MouseExit()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

    private void OnDestroy()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

    public void UpdateCooldownArt(Puppet Puppet)
    {
        // Remaining cooldown over full cooldown: a remaining 2 of 8 gives a fill of 0.25, and the
        // image hides at zero.
        float value = skill.GetCooldown(Puppet) / skill.CooldownTime;
        CooldownFill.fillAmount = value;
        CooldownFill.enabled = value > 0;

    }
}
