/*
 * Tests skill casting, both from player input and from direct UseSkill calls. The constructor
 * makes two factions, where player counts enemy as an enemy and itself as a friend. Managers
 * builds the shared manager object with a common item chest prefab, and Body builds a puppet with
 * 10 health and a marionette child on layer 9. Reva adds the full player setup: a camera looking
 * down, ground on layer 8, a HUD with skill slots, cursor and camera prefabs, and the controller,
 * all placed at x = 10. Press simulates one 0.02 step of a Rewired action, and the tests check
 * health, busy state, icons and spawned chests.
 */
using Cinemachine;
using Rewired;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests : World
{
    readonly Faction player, enemy;

    public SkillTests()
    {
        player = Asset<Faction>();
        enemy = Asset<Faction>();
        player.Enemies.Add(enemy);
        // player lists itself among its friends; in the explosion test the caster and friend are
        // both player's puppets.
        player.Friends.Add(player);
    }

    static void Managers()
    {
        var m = Make("Managers");
        m.AddComponent<EventManager>();
        m.AddComponent<TimeManager>();
        m.AddComponent<GUIManager>();
        m.AddComponent<GameManager>().AcceptPlayerInput = true;
        var chest = Make("Chest");
        chest.AddComponent<BoxCollider>();
        // ItemChests[Common] is the prefab for chests that CorpseExplosion scatters. The chest
        // test finds exactly three chests, so this prefab is not among those found in the scene.
        m.AddComponent<PuppetManager>().ItemChests[ItemRarity.Common] = Prefab(chest).AddComponent<ItemChest>();
        Activate(m);
    }

    static GameObject Prefab(GameObject go)
    {
        // Turns the object into an asset through Host.MakeAsset and activates it. Prefab fields
        // point at the returned object.
        return Activate(Host.MakeAsset(go));
    }

    /// <summary>
    /// Builds a puppet at (x, 0, 0) with 10 max and current health. HealthComponent is read right
    /// after AddComponent&lt;Puppet&gt; without being added here, so it comes with Puppet. The Body
    /// child on layer 9 carries the marionette M, a collider and a Rigidbody, which the 1 &lt;&lt;
    /// 9 masks of the cursor and explosion hit. With prefab set, the puppet becomes an asset
    /// instead of being activated in the scene.
    /// </summary>
    static Puppet Body<M>(Faction f, float x, bool alive = true, bool prefab = false) where M : MarionettePuppet
    {
        var go = Make("Puppet");
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider>();
        var p = go.AddComponent<Puppet>();
        p.OwningPlayer = f;
        p.Origin = go.transform;
        var health = go.GetComponent<HealthComponent>();
        health.MaxHealth = health.CurrentHealth = 10;
        health.Alive = alive;
        var body = Make("Body", go.transform);
        body.layer = 9;
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>();
        p.Marionette = body.AddComponent<M>().transform;
        if (prefab)
            Prefab(go);
        else
            Activate(go);
        return p;
    }

    /// <summary>
    /// Every skill gets its slot priority, a 0.2 effect delay and a 0.5 cast time; tests that need
    /// other timings overwrite them after the call.
    /// </summary>
    static T Skill<T>(int slot, float cooldown = 0) where T : ISkill
    {
        var s = Asset<T>();
        s.AttackSkillPriority = slot;
        s.EffectDelayTime = 0.2f;
        s.CastTime = 0.5f;
        s.CooldownTime = cooldown;
        return s;
    }

    Puppet Reva()
    {
        Managers();
        var cam = Make("Camera");
        cam.tag = "MainCamera";
        // The camera sits 10 above the origin looking straight down, with the mouse at 960, 540;
        // the slot four test expects the corpse at x = 0 to be under the cursor with this setup.
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>();
        Input.mousePosition = new Vector3(960, 540, 0);
        var ground = Make("Ground");
        ground.layer = 8;
        // A flat ground box on layer 8, which the cursor's HitMask of 1 << 8 selects.
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 0, 100);
        var hud = Make("HUD");
        hud.AddComponent<RectTransform>();
        Make("Pointer", hud.transform).AddComponent<PlayerUserInterfaceCursor>().UseMouse = true;
        hud.AddComponent<HealthOrb>().OrbImage = hud.AddComponent<Image>();
        var slots = hud.AddComponent<SkillContainer>();
        slots.SkillContainerTransform = Make("Slots", hud.transform).transform;
        var icon = Make("Icon");
        icon.AddComponent<Image>();
        icon.AddComponent<SkillIcon>().CooldownFill = Make("Fill", icon.transform).AddComponent<Image>();
        slots.SkillIconPrefab = Prefab(icon).GetComponent<SkillIcon>();
        slots.EmptyIconPrefab = Prefab(Make("Empty"));
        foreach (var go in new[] { cam, ground, hud })
            Activate(go);

        var cursor = Make("Cursor");
        var playerCursor = cursor.AddComponent<PlayerCursor>();
        cursor.AddComponent<Rigidbody>();
        cursor.AddComponent<PhysicsGrabber>();
        // HitMask selects the ground layer 8, and CharacterHitMask selects layer 9, where Body
        // puts marionettes.
        playerCursor.HitMask = 1 << 8;
        playerCursor.CharacterHitMask = 1 << 9;
        playerCursor.CloseDistance = 2;
        playerCursor.HoverEffect = Make("Hover", cursor.transform).AddComponent<ParticleSystem>();
        cursor.AddComponent<MouseDraw>();
        var rig = Make("Rig");
        rig.AddComponent<PlayerCameraRig>().Camera = Make("Cam", rig.transform).AddComponent<CinemachineVirtualCamera>();

        // Reva stands at x = 10, away from the targets the tests place near x = 0.
        var reva = Body<PlayerMarionette>(player, 10);
        var marionette = reva.Marionette.GetComponent<PlayerMarionette>();
        // All four limb references point at the single Rigidbody of the body child; making it
        // kinematic keeps physics from moving the hip.
        marionette.Head = marionette.Hip = marionette.LeftFoot = marionette.RightFoot = marionette.GetComponent<Rigidbody>();
        marionette.Hip.isKinematic = true;
        marionette.Health = reva.Health;
        reva.gameObject.AddComponent<PuppetCommander>();
        var target = reva.gameObject.AddComponent<CameraTarget>();
        target.Target = reva.transform;
        target.VirtualCameraPrefab = Prefab(rig).GetComponent<PlayerCameraRig>();
        var controller = reva.gameObject.AddComponent<PlayerController>();
        controller.CursorPrefab = Prefab(cursor).GetComponent<PlayerCursor>();
        controller.Marionette = marionette;
        // The InteractWith asset set here is read back in the talk test to register the NPC's
        // listener.
        controller.UseSkill = Asset<InteractWith>();
        var summoner = reva.gameObject.AddComponent<PlayerSummoner>();
        (summoner.PlaceholderEffect, summoner.CircleClosenessTreshold) = (Prefab(Make("Placeholder")), 1);
        return reva;
    }

    static void Press(string action)
    {
        // Sets the action on player 0, steps the host once by 0.02 and clears it again, so each
        // call is a single press lasting one step rather than a held button.
        var input = ReInput.players.GetPlayer(0);
        input.SetValue(action, 1);
        Host.Step(0.02f);
        input.SetValue(action, 0);
    }

    [Fact]
    public void SlotFourResurrectsTheCorpseUnderTheCursor()
    {
        var reva = Reva();
        var corpse = Body<MarionettePuppet>(enemy, 0, false);
        // Priority 3 puts Rssurect in the fourth slot, which the "Cast Spell Slot 4" action casts.
        reva.AddSkill(Skill<Rssurect>(3));
        Run(0.1f);
        Press("Cast Spell Slot 4");
        // 0.3 is past the 0.2 effect delay, so by then the corpse is alive with its full 10
        // health.
        Run(0.3f);
        Assert.True(corpse.Health.Alive);
        Assert.Equal(10, corpse.Health.CurrentHealth);
    }

    [Fact]
    public void TalkToOnSlotOneOrTelekinesisComesFirstAtASkillTarget()
    {
        var reva = Reva();
        var soul = Asset<Soul>();
        (soul.Body, soul.Life) = (Body<MarionettePuppet>(enemy, 0, true, true), 10);
        var point = Make("Point").AddComponent<PuppetSpawnPoint>();
        (point.soul, point.player) = (soul, enemy);
        var talk = reva.GetComponent<PlayerController>().UseSkill;
        var heard = new UnityEngine.Events.UnityEvent();
        int count = 0;
        heard.AddListener(() => count++);
        // The listener counts each time the spawned NPC is targeted by the InteractWith skill.
        point.gameObject.AddComponent<InteractionReciever>().OnTargetedBySkill[talk] = heard;
        Activate(point.gameObject);
        point.SpawnPuppet();
        // A damage skill on the first slot (priority 0) that deals 2.
        var hit = Skill<IDamageDealingSkill>(0);
        hit.Damage = new Elements(2, 0, 0);
        reva.AddSkill(hit);
        Run(0.1f);
        var npc = point.SpawnedCharacter;
        // Both the slot 1 key and the telekinesis key are pressed while the NPC has a SkillTarget.
        // Each is expected to trigger the interaction instead of damage, giving count 2 and health
        // 10.
        foreach (var key in new[] { "Cast Spell Slot 1", "Telekinesis Spell" })
        {
            Press(key);
            Run(0.6f);
        }
        Assert.Equal((2, 10f), (count, npc.Health.CurrentHealth));
        // With SkillTarget gone, slot 1 casts the damage skill instead: health falls from 10 to 8
        // and the count stays at 2.
        Object.Destroy(npc.GetComponent<SkillTarget>());
        Run(0.1f);
        Press("Cast Spell Slot 1");
        Run(0.6f);
        Assert.Equal((2, 8f), (count, npc.Health.CurrentHealth));
    }

    [Fact]
    public void SlotsFollowPriorityAndIconsRebuildOnEveryChange()
    {
        var reva = Reva();
        // Priorities 0, 2, 4 and 5 are added out of order, and State.Skills is expected sorted by
        // priority.
        ISkill first = Skill<Rssurect>(0), hidden = Skill<Rssurect>(2), last = Skill<Rssurect>(4), wrong = Skill<Rssurect>(5);
        hidden.VisibleInUI = false;
        reva.AddSkill(last);
        Run(0.1f);
        foreach (var s in new[] { wrong, hidden, first })
            reva.AddSkill(s);
        Host.Step(0.02f);
        Assert.Equal(new[] { first, hidden, last, wrong }, reva.State.Skills);
        // DefaultAttackSkill is expected to be wrong, the largest priority value; after wrong and
        // first are removed it falls to last.
        Assert.Same(wrong, reva.DefaultAttackSkill);
        var icons = Object.FindObjectsOfType<SkillIcon>();
        // hidden is not visible in the UI, and wrong at priority 5 gets no icon, so only first and
        // last have icons.
        Assert.Equal(new[] { first, last }, System.Array.ConvertAll(icons, i => i.skill));
        var slots = Object.FindObjectOfType<SkillContainer>().SkillContainerTransform;
        // Five direct children sit under the slot transform, two of them the icons, matching slots
        // for priorities 0 to 4.
        Assert.Equal(5, slots.GetComponentsInChildren<Transform>().Count(t => t.parent == slots));

        reva.RemoveSkill(first);
        reva.RemoveSkill(wrong);
        // One step after the removals rebuilds the icons, leaving last as the only one.
        Host.Step(0.02f);
        Assert.Same(last, Assert.Single(Object.FindObjectsOfType<SkillIcon>()).skill);
        Assert.Same(last, reva.DefaultAttackSkill);
    }

    [Fact]
    public void CooldownBlocksTheSlotAndDrainsItsIcon()
    {
        var reva = Reva();
        // With a DamageBonus of 0.5 on a hit of 2, each cast takes 3 from the foe: 10 to 7, then 7
        // to 4.
        reva.DamageBonus = new Elements(0.5f, 0, 0);
        var foe = Body<MarionettePuppet>(enemy, 0);
        var hit = Skill<IDamageDealingSkill>(1, 1);
        hit.EffectDelayTime = 0;
        hit.CastTime = 0.1f;
        hit.Damage = new Elements(2, 0, 0);
        reva.AddSkill(hit);
        Run(0.1f);
        Press("Cast Spell Slot 2");
        Run(0.4f);
        Assert.Equal(7, foe.Health.CurrentHealth);
        // Right after the cast the cooldown of 1 blocks CanCastSkill, and the icon's fill is
        // expected between 0.4 and 0.6 partway through it.
        Assert.False(hit.CanCastSkill(reva));
        var fill = Object.FindObjectOfType<SkillIcon>().CooldownFill;
        Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
        // A press during the cooldown does nothing, so health stays 7. Once the cooldown is over
        // the fill is disabled and the next press lands the second hit.
        Press("Cast Spell Slot 2");
        Run(0.6f);
        Assert.Equal(7, foe.Health.CurrentHealth);
        Assert.False(fill.enabled);
        Press("Cast Spell Slot 2");
        Run(0.1f);
        Assert.Equal(4, foe.Health.CurrentHealth);
    }

    [Fact]
    public void EffectLandsAfterItsDelayAndDeathDisruptsTheCast()
    {
        // Plain bodies with no player setup; skills are cast through UseSkill directly.
        Managers();
        var caster = Body<MarionettePuppet>(player, 5);
        var first = Body<MarionettePuppet>(enemy, 0, false);
        var second = Body<MarionettePuppet>(enemy, 1, false);
        var raise = Skill<Rssurect>(0);
        caster.UseSkill(new SkillPayload(caster, first, raise));
        // At 0.1 the 0.2 effect delay has not passed, so first is still dead. By 0.3 it is alive,
        // but the caster stays busy until the 0.5 cast time ends.
        Run(0.1f);
        Assert.False(first.Health.Alive);
        Run(0.2f);
        Assert.True(first.Health.Alive);
        Assert.True(caster.IsBusy);
        Run(0.3f);
        Assert.False(caster.IsBusy);

        caster.UseSkill(new SkillPayload(caster, second, raise));
        Run(0.1f);
        // Killing the caster mid cast clears IsBusy at once and the pending raise never lands, so
        // second stays dead.
        caster.Health.Kill();
        Assert.False(caster.IsBusy);
        Run(0.5f);
        Assert.False(second.Health.Alive);
    }

    [Fact]
    public void CorpseExplosionTakesOnlyExplodableCorpsesAndScattersTheirItems()
    {
        Managers();
        var caster = Body<MarionettePuppet>(player, 5);
        var corpse = Body<MarionettePuppet>(enemy, 0);
        var worn = Asset<EquipmentItem>();
        corpse.AddItem(worn);
        // The corpse is killed after equipping worn, so that item is expected to come out in one
        // of the scattered chests.
        corpse.Health.Kill();
        var boom = Skill<CorpseExplosion>(0);
        boom.ItemsToDrop = 2;
        boom.DropItem = Asset<EquipmentItem>();
        var payload = new SkillPayload(caster, corpse, boom);
        // A valid target needs a CorpseData with CanExplodeCorpse set on a dead body; each
        // assertion checks the result with one of these conditions missing or present.
        Assert.False(boom.IsValidTarget(payload));
        var data = corpse.gameObject.AddComponent<CorpseData>();
        Assert.False(boom.IsValidTarget(payload));
        data.CanExplodeCorpse = true;
        Assert.True(boom.IsValidTarget(payload));
        corpse.Health.Alive = true;
        Assert.False(boom.IsValidTarget(payload));
        corpse.Health.Alive = false;

        caster.UseSkill(payload);
        Run(0.3f);
        var chests = Object.FindObjectsOfType<ItemChest>();
        // Three chests: one holding worn and the two set by ItemsToDrop. Afterwards the corpse has
        // nothing equipped and its body is destroyed.
        Assert.Equal(3, chests.Length);
        Assert.Single(chests, c => c.ContainingItem == worn);
        Assert.Empty(corpse.State.EquippedItems);
        Assert.True(corpse.Health.BodyDestroyed);
    }

    [Fact]
    public void ExplosionHurtsEachPuppetOnceAndPushesByTheRules()
    {
        Managers();
        // The blast is made at the default position with radius 3. foe at x = 1 and friend at x =
        // -1 are the puppets it is expected to reach, while the caster is at x = 9.
        var caster = Body<MarionettePuppet>(player, 9);
        var foe = Body<MarionettePuppet>(enemy, 1);
        // The arm gives foe a second rigidbody collider on layer 9, yet foe loses 3 per explosion,
        // not 6.
        var arm = Make("Arm", foe.Marionette);
        arm.layer = 9;
        arm.AddComponent<BoxCollider>();
        arm.AddComponent<Rigidbody>();
        var friend = Body<MarionettePuppet>(player, -1);
        var blast = Activate(Make("Blast")).AddComponent<PhysicalExplosion>();
        blast.Radius = 3;
        blast.Force = 5;
        blast.LayerMask = 1 << 9;
        blast.Damage = new Elements(3, 0, 0);
        blast.KnockbackEnemies = blast.DealDamage = true;

        blast.CauseExplosion(caster);
        // First blast: foe drops from 10 to 7 and is pushed toward +x, while the friend in the
        // caster's faction is neither hurt nor pushed.
        Assert.Equal(7, foe.Health.CurrentHealth);
        Assert.Equal(10, friend.Health.CurrentHealth);
        Assert.True(foe.Marionette.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Equal(Vector3.zero, friend.Marionette.GetComponent<Rigidbody>().velocity);

        // With DamageFriends set, both take 3: foe 7 to 4, friend 10 to 7.
        blast.DamageFriends = true;
        blast.CauseExplosion(caster);
        Assert.Equal(4, foe.Health.CurrentHealth);
        Assert.Equal(7, friend.Health.CurrentHealth);

        // With knockback and damage off, a third blast leaves foe at 4 and the arm's velocity
        // unchanged.
        blast.KnockbackEnemies = blast.DealDamage = false;
        var pushed = arm.GetComponent<Rigidbody>().velocity;
        blast.CauseExplosion(caster);
        Assert.Equal((4f, pushed), (foe.Health.CurrentHealth, arm.GetComponent<Rigidbody>().velocity));
    }
}
