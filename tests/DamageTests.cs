/*
 * Exercises health, elemental damage and their listeners on puppets from Body. Body sets up the
 * game, event and puppet managers, a common item chest asset and a box-collider body whose health
 * starts alive at 100 of 100. The puppet comes back before Activate, so each test adds components
 * first. Expected healths are worked from Elements of might, magic and music against the health's
 * resistances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DamageTests : World
{
    static Puppet Body()
    {
        var go = Make("Managers");
        go.AddComponent<GameManager>().AcceptPlayerInput = true;
        go.AddComponent<EventManager>();
        var chest = Make("Chest");
        chest.AddComponent<ItemChest>();
        var manager = go.AddComponent<PuppetManager>();
        Activate(go);
        Activate(Host.MakeAsset(chest));
        manager.ItemChests[ItemRarity.Common] = chest.GetComponent<ItemChest>();
        var body = Make("Body");
        body.AddComponent<BoxCollider>();
        var puppet = body.AddComponent<Puppet>();
        puppet.Origin = puppet.Marionette = body.transform;
        // HealthComponent is read, not added, so Puppet is expected to bring one with it.
        var health = body.GetComponent<HealthComponent>();
        health.MaxHealth = health.CurrentHealth = 100;
        health.Alive = true;
        return puppet;
    }

    static DamagePayload Hit(float might, float magic, float music) => new DamagePayload { Damage = new Elements(might, magic, music) };

    [Fact]
    public void PuppetDiesOfElementalDamageBroadcastsTheKillAndDropsItsItems()
    {
        var puppet = Body();
        puppet.gameObject.AddComponent<DropCarriedItemsOnDeath>();
        var drop = Asset<HealingItem>();
        puppet.SetDropOnDeath(drop);
        Activate(puppet.gameObject).GetComponent<HealthComponent>().Resistances = new Elements(0.5f, 0, 0);
        Run(0.1f);
        var sword = Asset<EquipmentItem>();
        var shield = Asset<EquipmentItem>();
        shield.EquipmentSlot = EquipmentSlot.LeftHand;
        puppet.AddItem(sword);
        puppet.AddItem(shield);
        var killed = new List<(Puppet, DamagePayload, float)>();
        EventManager.Instance.OnPuppetKilled += (p, d, r) => killed.Add((p, d, r));
        int kills = 0;
        puppet.Health.OnKill.AddListener(() => kills++);

        var last = Hit(40, 30, 0);
        foreach (var hit in new[] { Hit(40, 10, 0), Hit(40, 10, 0), last, last })
        {
            puppet.Health.DealDamage(hit);
            Run(0.1f);
        }

        Assert.Equal(-10, puppet.Health.CurrentHealth);
        Assert.Equal(1, kills);
        Assert.Equal((puppet, last, 50f), Assert.Single(killed));
        // The carried sword and shield leave the equipment and, with the drop item, each land in
        // their own chest, in the order drop, sword, shield.
        Assert.Empty(puppet.State.EquippedItems);
        Assert.Equal(new IItem[] { drop, sword, shield }, Object.FindObjectsOfType<ItemChest>().Select(c => c.ContainingItem));
    }

    [Fact]
    public void ResistancesScaleEachElementAndNothingHurtsWithoutInput()
    {
        var puppet = Body();
        var health = Activate(puppet.gameObject).GetComponent<HealthComponent>();
        health.Resistances = new Elements(1.5f, -0.5f, 1);
        int hits = 0;
        health.OnDamageTaken += (r, d, h) => hits++;
        health.DealDamage(Hit(10, 0, 10));
        Assert.Equal(0, hits);
        health.DealDamage(Hit(10, 10, 10));
        Assert.Equal(85, health.CurrentHealth);
        GameManager.Instance.AcceptPlayerInput = false;
        health.DealDamage(Hit(10, 10, 10));
        Assert.Equal(85, health.CurrentHealth);
        Assert.Equal(1, hits);
    }

    [Fact]
    public void HealKillResurrectAndDestroyBodyKeepTheirConditions()
    {
        var health = Activate(Make("H")).AddComponent<HealthComponent>();
        health.MaxHealth = 100;
        health.Alive = true;
        var destroyedFlags = new List<bool>();
        health.OnBodyDestroyed += h => destroyedFlags.Add(h.BodyDestroyed);
        float reported = 0;
        health.OnKilled += (r, d, h) => reported = r;
        health.SetHealth(90);
        health.Heal(new HealPayload { Heal = 25 });
        health.DestroyBody();
        health.Resurrect(10);
        Assert.Equal(100, health.CurrentHealth);
        health.SetHealth(30);
        health.Kill();
        Assert.Equal(30, reported);
        health.Heal(new HealPayload { Heal = 25 });
        health.SetHealth(50);
        Assert.Equal(0, health.CurrentHealth);
        health.DestroyBody();
        Assert.Equal(new[] { false }, destroyedFlags);
        Assert.True(health.BodyDestroyed);
        health.Resurrect(40);
        Assert.Equal(40, health.CurrentHealth);
    }

    [Fact]
    public void EffectivenessBandsAndPuppetKindFollowTheElements()
    {
        var bands = new[] { 1f, 0.75f, 0.5f, 0.25f, 0f }.Select(r => Elements.EffectivenessOnArmor(new Elements(10, 0, 0), new Elements(r, 0, 0)));
        Assert.Equal(new[] { ElementEffectiveness.CompleteResistance, ElementEffectiveness.VeryResistance,
            ElementEffectiveness.MediumResistance, ElementEffectiveness.NotSoResistance, ElementEffectiveness.NoResistance }, bands);
        Assert.Equal(ElementEffectiveness.CompleteResistance, Elements.EffectivenessOnArmor(default(Elements), default(Elements)));
        Assert.Equal(new Elements(15, 10, 20), new Elements(10, 10, 10).ApplyBonusDamage(new Elements(0.5f, 0, 1)));

        var puppet = Body();
        Activate(puppet.gameObject);
        // With magic bonus 5 beside the lute's 5 music, Might is expected; 5.5 magic gives Magic,
        // and without the lute a lone music bonus gives Music.
        puppet.DamageBonus = new Elements(2, 5, 0);
        var lute = Asset<EquipmentItem>();
        lute.ItemValue = new Elements(0, 0, 5);
        puppet.AddItem(lute);
        Assert.Equal(Element.Might, puppet.PuppetKind);
        puppet.DamageBonus = new Elements(2, 5.5f, 0);
        Assert.Equal(Element.Magic, puppet.PuppetKind);
        puppet.RemoveItem(lute);
        puppet.DamageBonus = new Elements(0, 0, 1);
        Assert.Equal(Element.Music, puppet.PuppetKind);
    }

    [Fact]
    public void HealthBarsFollowTheHealthFlashOnDamageAndLetGoOfADestroyedHealth()
    {
        var puppet = Body();
        var health = Activate(puppet.gameObject).GetComponent<HealthComponent>();
        var hud = Activate(Make("HUD"));
        hud.AddComponent<GUIManager>();
        var orb = hud.AddComponent<HealthOrb>();
        orb.OrbImage = hud.AddComponent<Image>();
        var bar = hud.AddComponent<Slider>();
        var healthSlider = hud.AddComponent<HealthSlider>();
        var flash = healthSlider.FlashImage = Make("Flash", hud.transform).AddComponent<Image>();
        flash.enabled = false;
        orb.AttachToPuppet(puppet);
        healthSlider.AttachToPuppet(puppet);
        Assert.Equal((1f, 100f, 100f), (orb.OrbImage.fillAmount, bar.maxValue, bar.value));
        // 40 of 160 minus a 10-might hit leaves 30, so the orb fills 30 / 160 = 0.1875 and the
        // slider reads 30 of 160; the flash is on at 0.16 s and off by 0.22 s.
        health.SetHealth(40, 160);
        health.DealDamage(Hit(10, 0, 0));
        Assert.Equal((0.1875f, 160f, 30f, true), (orb.OrbImage.fillAmount, bar.maxValue, bar.value, flash.enabled));
        Run(0.16f);
        Assert.True(flash.enabled);
        Run(0.06f);
        Assert.False(flash.enabled);

        // After the puppet's object is destroyed, further damage must leave both bars and the
        // flash unchanged.
        Object.Destroy(puppet.gameObject);
        Run(0.1f);
        health.DealDamage(Hit(20, 0, 0));
        Assert.Equal((0.1875f, 30f, false), (orb.OrbImage.fillAmount, bar.value, flash.enabled));
    }

    [Fact]
    public void DestroyingAMagicalWallPushesItsNearBodiesAndOpensTheWay()
    {
        var wall = Activate(Make("Wall"));
        var collider = wall.AddComponent<BoxCollider>();
        var obstacle = wall.AddComponent<UnityEngine.AI.NavMeshObstacle>();
        var magic = wall.AddComponent<MagicalWall>();
        magic.ExplosionRandomness = 50;
        magic.Fields = new[] { Make("Field", wall.transform) };
        // The stone at x 0.5 is expected to be pushed further along x and the one at 2 to stay put
        // though no longer kinematic, with the wall's collider, obstacle and field switched off.
        var bodies = new[] { 0.5f, 2 }.Select(x =>
        {
            var body = Make("Stone", wall.transform).AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.transform.position = new Vector3(x, 0, 0);
            return body;
        }).ToArray();
        magic.DestroyWall();
        Run(0.1f);
        Assert.True(bodies[0].transform.position.x > 0.5f);
        Assert.Equal(new Vector3(2, 0, 0), bodies[1].transform.position);
        Assert.False(bodies[1].isKinematic || collider.enabled || obstacle.enabled || magic.Fields[0].activeInHierarchy);
    }
}
