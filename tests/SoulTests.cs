/*
 * Tests how souls turn into puppets. Scene builds and activates a manager object with a
 * CharactersRoot, then returns a Soul with life 10 whose body is a puppet prefab made from the
 * given or a new object. Point, Leveled and Goal make spawn points, leveled soul lists and a
 * priority 1 move behaviour, and Hit deals damage in the first element only. The tests spawn
 * through PuppetSpawnPoint, Spawner or PuppetManager.SpawnFromSoul and check the puppet's values,
 * leveled picks, saved names and items, spawn point events and spawner timing.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;

public class SoulTests : World
{
    static MoveToPosition Goal()
    {
        var goal = ScriptableObject.CreateInstance<MoveToPosition>();
        goal.MovePriority = 1;
        return goal;
    }

    static Soul Scene(GameObject body = null)
    {
        var go = Activate(Make("Managers"));
        go.AddComponent<EventManager>();
        go.AddComponent<GameManager>().AcceptPlayerInput = true;
        go.AddComponent<GUIManager>();
        go.AddComponent<GamePersistentStateManager>();
        go.AddComponent<PuppetManager>().CharactersRoot = Activate(Make("Characters")).transform;
        body = body ?? Make("Body");
        body.AddComponent<BoxCollider>();
        body.AddComponent<AIController>();
        body.AddComponent<NavMeshAgent>();
        // HealthComponent is read without being added here, so it is present through the
        // components added above; the body is then made an asset and set active.
        body.GetComponent<HealthComponent>().Alive = true;
        Host.MakeAsset(body).SetActive(true);
        var soul = Asset<Soul>();
        (soul.Body, soul.Life) = (body.GetComponent<Puppet>(), 10);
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
        // Each tuple becomes a LeveledSoulItem with its required level; a soul can itself be a
        // LeveledSoul, as the pick test nests one.
        list.Souls = System.Array.ConvertAll(entries, e => new LeveledSoulItem { RequiredLevel = e.level, Soul = e.soul });
        return list;
    }

    static void Hit(Puppet p, float might) => p.Health.DealDamage(new DamagePayload { Damage = new Elements(might, 0, 0) });

    [Fact]
    public void SpawnPointSpawnsTheLeveledSoulWithItsValues()
    {
        var soul = Scene();
        var (faction, low, high, skill, goal, pool) = (Asset<Faction>(), Asset<EquipmentItem>(), Asset<EquipmentItem>(), Asset<InteractWith>(), Goal(), Asset<SoulNamepool>());
        var items = Asset<LeveledList>();
        items.Items = new[] { new LeveledListItem { Item = low, RequiredLevel = 1 }, new LeveledListItem { Item = high, RequiredLevel = 2 } };
        (pool.PreName, pool.FirstName, pool.LastName, pool.PostName) = (new[] { "Sir " }, new[] { "Bo" }, new[] { "nes" }, new[] { "" });
        (soul.Level, soul.RandomName, soul.Namepool, soul.Speed) = (2, true, pool, 5);
        (soul.DamageResistance, soul.DamageBonus) = (new Elements(0.5f, 0, 0), new Elements(0, 2, 0));
        (soul.Items, soul.Behaviours, soul.Skills) = (new IItem[] { items }, new IAIBehaviour[] { goal }, new ISkill[] { skill });
        // BaseLevel 4 picks the level 3 entry, soul, over the level 1 and level 5 ones. With
        // soul.Level 2 the equipped item is expected to be high (level 2), not low (level 1).
        var point = Point(Leveled((1, Asset<Soul>()), (3, soul), (5, Asset<Soul>())));
        (point.BaseLevel, point.player, point.ItemDrop) = (4, faction, low);
        point.transform.position = new Vector3(3, 0, 4);
        Puppet heard = null;
        point.OnPuppetSpawned += p => heard = p;

        point.SpawnPuppet();
        Run(0.1f);

        var puppet = point.SpawnedCharacter;
        // After spawning, the point is no longer active, and the event hands over the same puppet
        // as SpawnedCharacter.
        Assert.Equal((heard, false, "Sir Bones"), (puppet, point.gameObject.activeInHierarchy, puppet.Name));
        Assert.Equal((PuppetManager.Instance.CharactersRoot, new Vector3(3, 0, 4)), (puppet.transform.parent, puppet.transform.position));
        Assert.Equal((10f, 10f, soul, faction), (puppet.Health.MaxHealth, puppet.Health.CurrentHealth, puppet.Soul, puppet.OwningPlayer));
        Assert.Equal((soul.DamageResistance, soul.DamageBonus), (puppet.Health.Resistances, puppet.DamageBonus));
        Assert.Equal(new[] { high }, puppet.State.EquippedItems);
        Assert.Equal(new ISkill[] { skill }, puppet.State.Skills);
        // Speed 5 goes to the NavMeshAgent, and the point's ItemDrop, low, ends up in
        // DropItemOnDeath.
        Assert.Equal((goal, 5f, low), (puppet.GetComponent<AIController>().CurrentBehaviour, puppet.GetComponent<NavMeshAgent>().speed, puppet.GetComponent<DropItemOnDeath>().DropItem));
    }

    [Fact]
    public void LeveledSoulPicksAmongTheHighestLevelNotAboveTheAskedOne()
    {
        var (a, b, c, d) = (Asset<Soul>(), Asset<Soul>(), Asset<Soul>(), Asset<Soul>());
        // At level 4 the entries allowed are levels 1, 3 and 3. The highest, 3, is shared by b and
        // the nested list, which at level 4 picks d. 60 draws are expected to give both b and d;
        // at level 1 only a qualifies.
        var list = Leveled((1, a), (3, b), (3, Leveled((2, c), (4, d))), (5, a));
        var picked = new System.Collections.Generic.HashSet<Soul>();
        for (int i = 0; i < 60; i++)
            picked.Add(list.ConcretizeSoul(4));
        Assert.True(picked.SetEquals(new[] { b, d }));
        Assert.Same(a, list.ConcretizeSoul(1));
    }

    [Fact]
    public void SavedSoulTakesTheNameAndItemsSavedUnderItsHandle()
    {
        var body = Make("Body");
        body.AddComponent<SavePuppetSoul>().Handle = "hero";
        var soul = Scene(body);
        var (sword, shield, saved) = (Asset<EquipmentItem>(), Asset<EquipmentItem>(), Asset<SavedSoul>());
        (shield.EquipmentSlot, soul.Name, soul.Items) = (EquipmentSlot.Side, "Bob", new IItem[] { sword });
        (saved.BaseSoul, saved.SaveHandle, soul.RandomName, soul.Namepool) = (soul, "hero", true, Asset<SoulNamepool>());
        soul.Namepool.PreName = soul.Namepool.FirstName = soul.Namepool.LastName = soul.Namepool.PostName = new[] { "Rex" };

        // ConcretizeSoul returns a copy rather than soul itself, keeping the name Bob despite
        // RandomName and keeping the base items.
        var custom = saved.ConcretizeSoul();
        Assert.Equal((false, "Bob"), (custom == soul, custom.Name));
        Assert.Equal(new IItem[] { sword }, custom.Items);
        var puppet = PuppetManager.Instance.SpawnFromSoul(saved, null, Vector3.zero, Quaternion.identity);
        Run(0.1f);
        puppet.Name = "Rattles";
        puppet.AddItem(shield);

        // Renaming and equipping the spawned puppet changed the saved copy under "hero":
        // ConcretizeSoul(1) returns that same copy, while the base soul keeps Bob and one item.
        Assert.Equal((custom, "Rattles", "Bob", 1), (saved.ConcretizeSoul(1), custom.Name, soul.Name, soul.Items.Length));
        Assert.Equal(new IItem[] { sword, shield }, custom.Items);
        // A later spawn from saved takes the saved name.
        Assert.Equal("Rattles", PuppetManager.Instance.SpawnFromSoul(saved, null, Vector3.zero, Quaternion.identity).Name);
    }

    [Fact]
    public void SpawnPointFollowsItsPuppet()
    {
        var soul = Scene();
        var point = Point(soul);
        var counts = new int[2];
        point.OnAlmostKilled.AddListener(() => counts[0]++);
        point.OnKilled.AddListener(() => counts[1]++);
        point.SpawnPuppet();

        // From life 10, the hits leave 4, 3, 2 and 0. OnAlmostKilled fires once, when health
        // reaches 3 and not at 4, and not again after that. The last hit kills and fires OnKilled
        // once.
        foreach (var (damage, almost) in new[] { (6, 0), (1, 1), (1, 1), (2, 1) })
        {
            Hit(point.SpawnedCharacter, damage);
            Assert.Equal(almost, counts[0]);
        }
        Assert.Equal(1, counts[1]);

        var doomed = Point(soul);
        // KillAfterSpawn is expected to kill the puppet within 0.22 of spawning.
        doomed.KillAfterSpawn = true;
        doomed.SpawnPuppet();
        Run(0.22f);
        Assert.False(doomed.SpawnedCharacter.Health.Alive);
    }

    [Fact]
    public void SpawnerAddsOnePuppetAMinuteBelowItsCapUntilItDies()
    {
        var soul = Scene();
        var go = Make("Spawner");
        go.AddComponent<HealthComponent>().Alive = true;
        var spawner = go.AddComponent<Spawner>();
        (spawner.SpawnLocation, spawner.SpawnSoul, spawner.AttackBehaviour, spawner.MaxSpawnedUnits) = (go.transform, soul, Goal(), 2);
        Activate(go);
        var root = PuppetManager.Instance.CharactersRoot;
        // Runs s seconds in steps of 0.1, then counts every puppet under CharactersRoot, dead ones
        // included.
        System.Func<float, int> after = s => { Host.Run(s, 0.1f); return root.GetComponentsInChildren<Puppet>().Length; };

        // Nothing spawns before a minute: 59.9 gives 0, another 0.6 gives 1, and 120 more reach
        // the cap of 2.
        Assert.Equal(0, after(59.9f));
        Assert.Equal(1, after(0.6f));
        Assert.Same(spawner.AttackBehaviour, root.GetComponentInChildren<AIController>().CurrentBehaviour);
        Assert.Equal(2, after(120));
        // The killed puppet is still counted but frees a place below the cap, so the next minute
        // adds a third.
        root.GetComponentInChildren<Puppet>().Health.Kill();
        Assert.Equal(3, after(60));
        // Once the spawner's own health is killed, no more puppets come, even though one is killed
        // and 120 pass.
        go.GetComponent<HealthComponent>().Kill();
        root.GetComponentsInChildren<Puppet>()[1].Health.Kill();
        Assert.Equal(3, after(120));
    }

    [Fact]
    public void InteractionRecieverAnswersItsSkillsUntilDestroyed()
    {
        var soul = Scene();
        var (talk, point) = (Asset<InteractWith>(), Point(soul));
        var reciever = point.gameObject.AddComponent<InteractionReciever>();
        int heard = 0;
        reciever.OnTargetedBySkill[talk] = new UnityEvent();
        reciever.OnTargetedBySkill[talk].AddListener(() => heard++);
        point.SpawnPuppet();
        // The caster is spawned from the same soul straight through PuppetManager.
        var (npc, caster) = (point.SpawnedCharacter, PuppetManager.Instance.SpawnFromSoul(soul, null, Vector3.zero, Quaternion.identity));

        // With an InteractionReciever on its point, the spawned NPC is expected to carry a
        // SkillTarget.
        Assert.True(npc.GetComponent<SkillTarget>());
        // The listener fires during UseSkill itself, before any time passes.
        caster.UseSkill(new SkillPayload(caster, npc, talk));
        Assert.Equal(1, heard);
        // After the reciever is destroyed, the same skill no longer reaches the listener.
        Object.Destroy(reciever);
        Run(0.1f);
        caster.UseSkill(new SkillPayload(caster, npc, talk));
        Assert.Equal(1, heard);
    }
}
