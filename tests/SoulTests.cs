using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;

public class SoulTests : World
{
    class Goal : IAIBehaviour
    {
        public override void ExecuteStrategy(AIController c) { }
        public override int GetPriority(AIController c) { return 1; }
        public override string GetDebugDescription(AIController c) { return ""; }
        public override bool ShouldRemove(AIController c) { return false; }
        public override Sprite GetSprite(AIController c) { return null; }
    }

    static Soul Scene(GameObject extra = null)
    {
        var go = Activate(Make("Managers"));
        go.AddComponent<EventManager>();
        go.AddComponent<GameManager>().AcceptPlayerInput = true;
        go.AddComponent<GUIManager>();
        go.AddComponent<GamePersistentStateManager>();
        go.AddComponent<PuppetManager>().CharactersRoot = Activate(Make("Characters")).transform;
        var body = extra ?? Make("Body");
        body.AddComponent<BoxCollider>();
        body.AddComponent<Puppet>();
        body.AddComponent<AIController>();
        body.AddComponent<NavMeshAgent>();
        body.GetComponent<HealthComponent>().Alive = true;
        Host.MakeAsset(body).SetActive(true);
        var soul = Asset<Soul>();
        soul.Body = body.GetComponent<Puppet>();
        soul.Life = 10;
        return soul;
    }

    static PuppetSpawnPoint Point(ISoul soul)
    {
        var point = Activate(Make("Point")).AddComponent<PuppetSpawnPoint>();
        point.soul = soul;
        return point;
    }

    static LeveledSoul Leveled(params (int level, ISoul soul)[] entries)
    {
        var list = Asset<LeveledSoul>();
        list.Souls = System.Array.ConvertAll(entries, e => new LeveledSoulItem { RequiredLevel = e.level, Soul = e.soul });
        return list;
    }

    static void Hit(Puppet p, float might)
    {
        p.Health.DealDamage(new DamagePayload { Damage = new Elements(might, 0, 0) });
    }

    [Fact]
    public void SpawnPointSpawnsTheLeveledSoulWithItsValues()
    {
        var soul = Scene();
        var faction = Asset<Faction>();
        var (low, high, skill, goal, pool) = (Asset<EquipmentItem>(), Asset<EquipmentItem>(), Asset<InteractWith>(), Asset<Goal>(), Asset<SoulNamepool>());
        var items = Asset<LeveledList>();
        items.Items = new[] { new LeveledListItem { Item = low, RequiredLevel = 1 }, new LeveledListItem { Item = high, RequiredLevel = 2 } };
        (pool.PreName, pool.FirstName, pool.LastName, pool.PostName) = (new[] { "Sir " }, new[] { "Bo" }, new[] { "nes" }, new[] { "" });
        (soul.Level, soul.RandomName, soul.Namepool, soul.Speed) = (2, true, pool, 5);
        (soul.DamageResistance, soul.DamageBonus) = (new Elements(0.5f, 0, 0), new Elements(0, 2, 0));
        (soul.Items, soul.Behaviours, soul.Skills) = (new IItem[] { items }, new IAIBehaviour[] { goal }, new ISkill[] { skill });
        var point = Point(Leveled((1, Asset<Soul>()), (3, soul), (5, Asset<Soul>())));
        (point.BaseLevel, point.player, point.ItemDrop) = (4, faction, low);
        point.transform.position = new Vector3(3, 0, 4);
        Puppet heard = null;
        point.OnPuppetSpawned += p => heard = p;

        point.SpawnPuppet();
        Run(0.1f);

        var puppet = point.SpawnedCharacter;
        Assert.Same(puppet, heard);
        Assert.False(point.gameObject.activeInHierarchy);
        Assert.Equal(PuppetManager.Instance.CharactersRoot, puppet.transform.parent);
        Assert.Equal(new Vector3(3, 0, 4), puppet.transform.position);
        Assert.Equal((10f, 10f, soul, faction), (puppet.Health.MaxHealth, puppet.Health.CurrentHealth, puppet.Soul, puppet.OwningPlayer));
        Assert.Equal((soul.DamageResistance, soul.DamageBonus), (puppet.Health.Resistances, puppet.DamageBonus));
        Assert.Equal("Sir Bones", puppet.Name);
        Assert.Equal(new[] { high }, puppet.State.EquippedItems);
        Assert.Same(goal, puppet.GetComponent<AIController>().CurrentBehaviour);
        Assert.Equal(new ISkill[] { skill }, puppet.State.Skills);
        Assert.Equal(5f, puppet.GetComponent<NavMeshAgent>().speed);
        Assert.Same(low, puppet.GetComponent<DropItemOnDeath>().DropItem);
    }

    [Fact]
    public void LeveledSoulPicksAmongTheHighestLevelNotAboveTheAskedOne()
    {
        var (a, b, c, d) = (Asset<Soul>(), Asset<Soul>(), Asset<Soul>(), Asset<Soul>());
        var list = Leveled((1, a), (3, b), (3, Leveled((2, c), (4, d))), (5, a));
        var picked = new HashSet<Soul>();
        for (int i = 0; i < 60; i++)
        {
            picked.Add(list.ConcretizeSoul(4));
        }
        Assert.Equal(new HashSet<Soul> { b, d }, picked);
        Assert.Same(a, list.ConcretizeSoul(1));
    }

    [Fact]
    public void SavedSoulTakesTheNameAndItemsSavedUnderItsHandle()
    {
        var body = Make("Body");
        body.AddComponent<SavePuppetSoul>().Handle = "hero";
        var soul = Scene(body);
        var (sword, shield) = (Asset<EquipmentItem>(), Asset<EquipmentItem>());
        shield.EquipmentSlot = (EquipmentSlot)1;
        (soul.Name, soul.Items) = ("Bob", new IItem[] { sword });
        var saved = Asset<SavedSoul>();
        (saved.BaseSoul, saved.SaveHandle) = (soul, "hero");

        var custom = saved.ConcretizeSoul();
        Assert.NotSame(soul, custom);
        Assert.Equal("Bob", custom.Name);
        Assert.Equal(new IItem[] { sword }, custom.Items);

        var puppet = PuppetManager.Instance.SpawnFromSoul(saved, null, Vector3.zero, Quaternion.identity);
        Run(0.1f);
        puppet.Name = "Rattles";
        puppet.AddItem(shield);

        Assert.Same(custom, saved.ConcretizeSoul(1));
        Assert.Equal("Rattles", custom.Name);
        Assert.Equal(new IItem[] { sword, shield }, custom.Items);
        Assert.Equal(("Bob", 1), (soul.Name, soul.Items.Length));
    }

    [Fact]
    public void SpawnPointFollowsItsPuppet()
    {
        var soul = Scene();
        var point = Point(soul);
        var counts = new int[3];
        point.OnAlmostKilled.AddListener(() => counts[0]++);
        point.OnKilled.AddListener(() => counts[1]++);
        point.OnBodyDestroyed.AddListener(() => counts[2]++);
        point.SpawnPuppet();
        var puppet = point.SpawnedCharacter;

        Hit(puppet, 6);
        Assert.Equal(0, counts[0]);
        Hit(puppet, 1);
        Hit(puppet, 1);
        Assert.Equal(1, counts[0]);
        point.HealFully();
        Assert.Equal(10f, puppet.Health.CurrentHealth);
        Hit(puppet, 10);
        puppet.Health.DestroyBody();
        Assert.Equal(new[] { 1, 1, 1 }, counts);
        point.Resurect();
        Assert.Equal((true, 10f), (puppet.Health.Alive, puppet.Health.CurrentHealth));

        var doomed = Point(soul);
        doomed.KillAfterSpawn = true;
        doomed.SpawnPuppet();
        Run(0.18f);
        Assert.True(doomed.SpawnedCharacter.Health.Alive);
        Run(0.04f);
        Assert.False(doomed.SpawnedCharacter.Health.Alive);
    }

    [Fact]
    public void SpawnerAddsOnePuppetAMinuteBelowItsCapUntilItDies()
    {
        var soul = Scene();
        var go = Make("Spawner");
        go.AddComponent<HealthComponent>().Alive = true;
        var spawner = go.AddComponent<Spawner>();
        var goal = Asset<Goal>();
        (spawner.SpawnLocation, spawner.SpawnSoul, spawner.AttackBehaviour, spawner.MaxSpawnedUnits) = (go.transform, soul, goal, 2);
        Activate(go);
        var root = PuppetManager.Instance.CharactersRoot;
        System.Func<Puppet[]> spawned = root.GetComponentsInChildren<Puppet>;

        Host.Run(59.9f, 0.1f);
        Assert.Empty(spawned());
        Host.Run(0.6f, 0.1f);
        Assert.Same(goal, Assert.Single(spawned()).GetComponent<AIController>().CurrentBehaviour);
        Host.Run(120, 0.1f);
        Assert.Equal(2, spawned().Length);
        spawned()[0].Health.Kill();
        Host.Run(60, 0.1f);
        Assert.Equal(3, spawned().Length);
        go.GetComponent<HealthComponent>().Kill();
        spawned()[1].Health.Kill();
        Host.Run(120, 0.1f);
        Assert.Equal(3, spawned().Length);
    }

    [Fact]
    public void InteractionRecieverAnswersItsSkillsUntilDestroyed()
    {
        var soul = Scene();
        var (talk, other) = (Asset<InteractWith>(), Asset<InteractWith>());
        var point = Point(soul);
        var reciever = point.gameObject.AddComponent<InteractionReciever>();
        int heard = 0;
        reciever.OnTargetedBySkill[talk] = new UnityEvent();
        reciever.OnTargetedBySkill[talk].AddListener(() => heard++);
        point.SpawnPuppet();
        var npc = point.SpawnedCharacter;
        var caster = PuppetManager.Instance.SpawnFromSoul(soul, null, Vector3.zero, Quaternion.identity);

        Assert.NotNull(npc.GetComponent<SkillTarget>());
        caster.UseSkill(new SkillPayload(caster, npc, talk));
        caster.UseSkill(new SkillPayload(caster, npc, other));
        Assert.Equal(1, heard);
        Object.Destroy(reciever);
        Run(0.1f);
        caster.UseSkill(new SkillPayload(caster, npc, talk));
        Assert.Equal(1, heard);
    }
}
