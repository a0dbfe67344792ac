/*
 * Drives timed and passive resistance effects on a puppet through the World test host. The tests
 * check the magic resistance these effects add and take back, and the effect icons shown in the
 * puppet dialog and the popup. Each test builds its own managers and a puppet whose magic
 * resistance starts at 0.25. It then advances simulated time with Run or Host.Step and asserts on
 * the state between steps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : World
{
    static Puppet Puppet()
    {
        var m = Make("Managers");
        m.AddComponent<EventManager>();
        m.AddComponent<GUIManager>();
        Activate(m);
        var go = Make("Puppet");
        go.AddComponent<BoxCollider>();
        var p = go.AddComponent<Puppet>();
        // Only the second component is set, and the asserts read it as Magic; the 0.5 that Resist
        // adds raises it to 0.75.
        go.GetComponent<HealthComponent>().Resistances = new Elements(0, 0.25f, 0);
        Activate(go);
        return p;
    }

    static IncreaseResistance Resist(float duration)
    {
        var e = Asset<IncreaseResistance>();
        e.ResistanceToAdd = new Elements(0, 0.5f, 0);
        e.Duration = duration;
        // A sprite is set so the UI test can compare the sprite each icon's Image shows against
        // it.
        e.Icon = new Sprite();
        return e;
    }

    [Fact]
    public void EffectItemRaisesResistanceUntilItsDurationEnds()
    {
        var puppet = Puppet();
        var item = Asset<ApplyEffectItem>();
        item.Effect = Resist(1);
        var chest = Activate(Make("Chest")).AddComponent<ItemChest>();
        chest.ContainingItem = item;
        Run(0.1f);
        chest.PickupItem(puppet);
        Assert.Equal(0.75f, puppet.Health.Resistances.Magic);
        Assert.True(puppet.HasEffect(item.Effect));
        // The effect lasts 1 second from pickup. It still holds 0.8 seconds later, and after 0.3
        // more (1.1 in all) it has expired and the base 0.25 returns.
        Run(0.8f);
        Assert.Equal(0.75f, puppet.Health.Resistances.Magic);
        Run(0.3f);
        Assert.Equal(0.25f, puppet.Health.Resistances.Magic);
        Assert.False(puppet.HasEffect(item.Effect));
    }

    [Fact]
    public void PassiveSkillHoldsItsEffectUntilRemoved()
    {
        var puppet = Puppet();
        var passive = Asset<PassiveEffectSkill>();
        passive.PassiveEffect = Resist(100);
        puppet.AddSkill(passive);
        Run(1);
        Assert.Equal(0.75f, puppet.Health.Resistances.Magic);
        // Removing the same skill a second time must leave resistance at its base value, with no
        // second subtraction and no leftover effects.
        puppet.RemoveSkill(passive);
        puppet.RemoveSkill(passive);
        Assert.Equal(0.25f, puppet.Health.Resistances.Magic);
        Assert.Empty(puppet.State.ActiveEffects);
    }

    [Fact]
    public void IconsFollowTheVisibleEffectsAndThePopupHidesWithoutEffects()
    {
        var puppet = Puppet();
        var icon = Make("Icon");
        icon.AddComponent<Image>();
        var prefab = Activate(Host.MakeAsset(icon)).AddComponent<EffectsIcon>();
        var dialog = Make("Dialog");
        dialog.AddComponent<PuppetDialog>().EffectsPrefab = prefab;
        dialog.GetComponent<PuppetDialog>().EffectsContainer = dialog.transform;
        dialog.GetComponent<PuppetDialog>().PuppetName = dialog.AddComponent<Text>();
        dialog.GetComponent<PuppetDialog>().HealthSlider = dialog.AddComponent<HealthSlider>();
        dialog.AddComponent<Slider>();
        var popup = Activate(Make("Popup")).AddComponent<PuppetEffectsGUIElement>();
        popup.EffectsPrefab = prefab;
        Activate(dialog);
        Run(0.1f);
        EventManager.Instance.BroadcastPuppetSelected(puppet);
        popup.AttachToPuppet(puppet);
        // No effects are attached yet, so the popup stays inactive after attaching.
        Assert.False(popup.gameObject.activeInHierarchy);

        var shown = Resist(0.5f);
        var hidden = Resist(5);
        // hidden outlasts shown (5 seconds against 0.5) and is kept out of the UI, so only shown
        // should get an icon in the popup and in the dialog.
        hidden.VisibleInUI = false;
        hidden.AttachToPuppet(puppet, puppet);
        shown.AttachToPuppet(puppet, puppet);
        Host.Step(0.02f);
        Assert.True(popup.gameObject.activeInHierarchy);
        foreach (var holder in new Component[] { popup, dialog.transform })
        {
            var only = Assert.Single(holder.GetComponentsInChildren<EffectsIcon>());
            Assert.Same(shown, only.effect);
            Assert.Same(shown.Icon, only.GetComponent<Image>().sprite);
        }

        Run(0.6f);
        Assert.Empty(dialog.transform.GetComponentsInChildren<EffectsIcon>());
        Assert.Empty(popup.GetComponentsInChildren<EffectsIcon>());
        // After 0.6 seconds only hidden remains, so index 0 is its entry; removing it leaves no
        // effects and the popup hides.
        hidden.RemoteFromPuppet(puppet, puppet.State.ActiveEffects[0]);
        Assert.False(popup.gameObject.activeInHierarchy);
    }
}
