/*
 * Tests how items reach a puppet and what they change: equipping and removing gear, slot
 * replacement, leveled-list picks and map spawn points that turn items into chests. It also covers
 * the Skeletonizer turning bones and corpses into puppets, item descriptions and values, and
 * shelves of previously found items. Level builds the managers and one chest prefab per ItemRarity
 * in PuppetManager.ItemChests, so a spawned item gets a chest of its rarity. Body builds a living
 * puppet with a scaled marionette and a right-hand socket. Sword builds a right-hand item that
 * carries an attachment, a skill, resistances and a damage bonus.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : World
{
    PuppetManager manager;
    Faction player;

    /// <summary>
    /// Must run before Body, which reads the player faction set here. With map true it also adds
    /// the GUI, a loading screen and MapData and returns that MapData; otherwise it returns null.
    /// </summary>
    MapData Level(bool map = false)
    {
        player = Asset<Faction>();
        var go = Make("Managers");
        go.AddComponent<GameManager>().AcceptPlayerInput = true;
        go.AddComponent<EventManager>().PlayerFaction = player;
        go.AddComponent<GamePersistentStateManager>();
        manager = go.AddComponent<PuppetManager>();
        if (map)
        {
            go.AddComponent<GUIManager>();
            go.AddComponent<LoadingScreen>().Panel = Make("Panel", go.transform);
        }
        var data = map ? go.AddComponent<MapData>() : null;
        Activate(go);
        foreach (ItemRarity rarity in System.Enum.GetValues(typeof(ItemRarity)))
        {
            var chest = Make(rarity + " chest");
            // Chests sit on layer 3, which the Skeletonizer mask 1 << 3 in a later test covers.
            chest.layer = 3;
            chest.AddComponent<BoxCollider>();
            chest.AddComponent<Pickupable>();
            manager.ItemChests[rarity] = chest.AddComponent<ItemChest>();
            Activate(Host.MakeAsset(chest));
        }
        return data;
    }

    Puppet Body(Vector3 at)
    {
        var go = Make("Body");
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        var puppet = go.AddComponent<Puppet>();
        puppet.OwningPlayer = player;
        puppet.Origin = go.transform;
        puppet.Marionette = Make("Marionette", go.transform).transform;
        // The marionette is scaled by 2, so the hand socket one local unit to its right sits two
        // world units from the body. A body at (5, 0, 0) puts the hand at (7, 0, 0).
        puppet.Marionette.localScale = Vector3.one * 2;
        var socket = Make("Hand", puppet.Marionette).AddComponent<Socket>();
        socket.SocketName = SocketName.RightHand;
        socket.transform.localPosition = Vector3.right;
        var health = go.GetComponent<HealthComponent>();
        health.MaxHealth = health.CurrentHealth = 100;
        health.Alive = true;
        Activate(go);
        return puppet;
    }

    static EquipmentItem Sword()
    {
        var prefab = Make("Blade");
        var blade = prefab.AddComponent<SocketFixedAttachment>();
        blade.PositionAdjustment = Vector3.up;
        blade.DisableOnDeath = true;
        Activate(Host.MakeAsset(prefab));
        var skill = Asset<IDamageDealingSkill>();
        skill.AttackSkillPriority = 1;
        var item = Asset<EquipmentItem>();
        item.EquipmentSlot = EquipmentSlot.RightHand;
        item.Attachments = new[] { new SocketAttachmentData { AttachedObject = blade, SocketName = SocketName.RightHand } };
        item.AddedSkills = new ISkill[] { skill };
        // The Elements components read as Might, Magic and Music, as the description test shows.
        // The sword resists 25% Might and 50% Music, and its bonus raises Magic damage by 50%.
        item.AddedResistances = new Elements(0.25f, 0, 0.5f);
        item.DamageBonus = new Elements(0, 0.5f, 0);
        return item;
    }

    static LeveledList List(params (IItem, int)[] entries)
    {
        var list = Asset<LeveledList>();
        // Item1 is the item and Item2 is its required level.
        list.Items = entries.Select(e => new LeveledListItem { Item = e.Item1, RequiredLevel = e.Item2 }).ToArray();
        return list;
    }

    [Fact]
    public void EquippingAndRemovingAnItemAddsAndTakesBackItsAttachmentSkillAndResistance()
    {
        Level();
        var puppet = Body(new Vector3(5, 0, 0));
        Run(0.1f);
        var sword = Sword();
        puppet.AddItem(sword);

        var blade = puppet.GetComponentInChildren<SocketFixedAttachment>().transform;
        // The hand at (7, 0, 0) plus the one-unit up adjustment gives (7, 1, 0). A local scale of
        // 0.5 under the marionette's scale of 2 leaves the blade at world scale 1.
        Assert.Equal(new Vector3(7, 1, 0), blade.position);
        Assert.Equal(Vector3.one * 0.5f, blade.localScale);
        Assert.Same(sword.AddedSkills[0], puppet.DefaultAttackSkill);
        Assert.Equal((new Elements(0.25f, 0, 0.5f), new Elements(0, 0.5f, 0)), (puppet.Health.Resistances, puppet.DamageBonus));
        Assert.Contains(sword, GamePersistentStateManager.Instance.SavedGame.FoundItems);
        // DisableOnDeath hides the blade when the puppet dies, and resurrection shows it again.
        puppet.Health.Kill();
        Assert.False(blade.gameObject.activeInHierarchy);
        puppet.Health.Resurrect(50);
        Assert.True(blade.gameObject.activeInHierarchy);

        puppet.RemoveItem(sword);
        Run(0.1f);
        // Unity's overloaded bool conversion is false once the blade object has been destroyed
        // during the frame that Run advanced.
        Assert.False(blade);
        Assert.Null(puppet.DefaultAttackSkill);
        Assert.Equal((default(Elements), default(Elements)), (puppet.Health.Resistances, puppet.DamageBonus));
    }

    [Fact]
    public void ASlotHoldsOneItemAndEquippingTwiceOrOftenLeavesNoDrift()
    {
        Level();
        var puppet = Body(Vector3.zero);
        var sword = Sword();
        // Adding the sword twice in a row and then removing it, three times over, must not stack
        // its resistances, bonus or skill.
        for (int i = 0; i < 3; i++)
        {
            puppet.AddItem(sword);
            puppet.AddItem(sword);
            puppet.RemoveItem(sword);
        }
        puppet.AddItem(sword);
        Assert.Equal((new Elements(0.25f, 0, 0.5f), new Elements(0, 0.5f, 0)), (puppet.Health.Resistances, puppet.DamageBonus));
        Assert.Single(puppet.State.Skills);
        var axe = Sword();
        // The axe uses the same right-hand slot, so it takes the sword's place and the sword is
        // dropped into a chest.
        puppet.AddItem(axe);
        Run(0.1f);
        Assert.Equal(new[] { axe }, puppet.State.EquippedItems);
        Assert.Single(puppet.GetComponentsInChildren<SocketFixedAttachment>());
        Assert.Same(sword, Object.FindObjectOfType<ItemChest>().ContainingItem);
    }

    [Fact]
    public void LeveledListsPickAtTheClosestLevelAndSkipFoundItems()
    {
        Level();
        var items = Enumerable.Range(0, 4).Select(i => (IItem)Asset<HealingItem>()).ToArray();
        var list = List((items[0], 1), (items[1], 3), (items[2], 3), (items[3], 5));
        // Forty draws at level 4 yield only the two level-3 entries, never the level-1 or level-5
        // ones. Sorting by instance ID gives a fixed order to compare.
        var picked = Enumerable.Range(0, 40).Select(i => list.ConcretizeItem(4)).Distinct().OrderBy(i => i.GetInstanceID());
        Assert.Equal(new[] { items[1], items[2] }, picked);
        // No entry requires level 0 or less, so nothing is picked.
        Assert.Null(list.ConcretizeItem(0));

        var fresh = Asset<GuaranteedNewLeveledList>();
        fresh.Items = list.Items;
        fresh.ReplacementWhenFoundAll = List((items[0], 0));
        GamePersistentStateManager.Instance.FoundItem(items[1]);
        // With items[1] found, only items[2] is left at level 3. Once both are found the
        // replacement list is used, even though items[0] at level 1 is still unfound.
        Assert.Same(items[2], fresh.ConcretizeItem(4));
        GamePersistentStateManager.Instance.FoundItem(items[2]);
        Assert.Same(items[0], fresh.ConcretizeItem(4));
    }

    [Fact]
    public void SpawnPointsPutTheirItemAtTheirDepthInAChestOfItsRarity()
    {
        (Level(true).Scenario = Asset<Scenario>()).MaxItemLevel = 4;
        // The scenario caps item level at 4. The tile's depth with IncreaseLevelPerDepth lifts the
        // point's level enough that the level-4 Epic potion is chosen over the level-1 item, so an
        // Epic chest appears at the point.
        var potion = Asset<HealingItem>();
        potion.Healing = 30;
        potion.Rarity = ItemRarity.Epic;
        potion.ItemChestVisualModel = Activate(Host.MakeAsset(Make("Flask")));
        var tile = Make("Tile").AddComponent<DunGen.Tile>();
        tile.Placement.PathDepth = 2;
        tile.Placement.BranchDepth = 1;
        var point = Make("Point", tile.transform).AddComponent<ItemSpawnPoint>();
        point.transform.position = Vector3.right;
        point.IncreaseLevelPerDepth = true;
        point.ItemToSpawn = List((Asset<HealingItem>(), 1), (potion, 4));
        int picked = 0, grabbed = 0;
        point.OnPickedUp.AddListener(() => picked++);
        point.OnTelekinesisPickedUp.AddListener(() => grabbed++);
        Activate(tile.gameObject);
        var puppet = Body(Vector3.zero);
        // Health 40 plus the potion's 30 healing gives the 70 asserted after pickup.
        puppet.Health.SetHealth(40);
        Run(0.1f);

        var chest = Object.FindObjectOfType<ItemChest>();
        Assert.Equal(("Epic chest(Clone)", Vector3.right), (chest.name, chest.transform.position));
        // The spawn point deactivates once it has placed its chest.
        Assert.False(point.gameObject.activeInHierarchy);
        var model = chest.GetComponentsInChildren<Transform>().Last();
        Assert.Equal("Flask(Clone)", model.name);
        // ToItemChest maps the visual model, the chest's last child, back to the chest itself.
        Assert.Same(chest, ItemChest.ToItemChest(model.gameObject));
        // Picking up through Pickupable and through PickupItem each raises its own event once, and
        // the chest is destroyed afterwards.
        chest.GetComponent<Pickupable>().Pickup();
        chest.PickupItem(puppet);
        Run(0.1f);
        Assert.Equal((1, 1), (picked, grabbed));
        Assert.False(chest);
        Assert.Equal(70, puppet.Health.CurrentHealth);
    }

    [Fact]
    public void SkeletonizerTurnsBonesAndEnemyCorpsesIntoSkeletonsEachCostingOneMore()
    {
        var map = Level(true);
        var enemy = Asset<Faction>();
        player.Enemies.Add(enemy);
        var bone = Asset<HealingItem>();
        var body = Make("Skeleton");
        body.AddComponent<BoxCollider>();
        var soul = Asset<Soul>();
        soul.Body = body.AddComponent<Puppet>();
        Activate(Host.MakeAsset(body));
        var go = Make("Skeletonizer");
        go.transform.position = new Vector3(20, 0, 0);
        var skeletonizer = go.AddComponent<Skeletonizer>();
        skeletonizer.SpawnPosition = go.transform;
        skeletonizer.SpawnSoul = soul;
        skeletonizer.SpawnFaction = player;
        skeletonizer.BoneItem = bone;
        skeletonizer.StartingItem = Asset<HealingItem>();
        // Mask covers layer 3, where the chests lie, and BodyMask covers layer 6, where the
        // corpse's marionette and limb are put below.
        skeletonizer.Mask = 1 << 3;
        skeletonizer.BodyMask = 1 << 6;
        var dispenser = Make("Dispenser", go.transform).AddComponent<ItemDispenser>();
        dispenser.Item = bone;
        dispenser.SpawnInterval = 1;
        Activate(go);
        Run(0.1f);
        // The Skeletonizer registers its own transform both as a flee position and as a drop point
        // for resources.
        Assert.Contains(go.transform, map.FleePosition);
        Assert.Contains(go.transform, map.DropResourceLocation);

        Run(1);
        // After one second the dispenser's first bone has become the only puppet present.
        Assert.Single(Object.FindObjectsOfType<Puppet>());
        manager.SpawnItemChest(bone, new Vector3(21, 0, 0), Quaternion.identity);
        Run(0.1f);
        // One more bone chest alone does not produce a second skeleton, because each skeleton
        // costs one more than the last.
        Assert.Single(Object.FindObjectsOfType<Puppet>());
        var corpse = Body(new Vector3(19, 0, 1));
        corpse.OwningPlayer = enemy;
        var marionette = corpse.Marionette.gameObject;
        marionette.layer = 6;
        marionette.AddComponent<BoxCollider>();
        marionette.AddComponent<MarionettePuppet>();
        Make("Limb", corpse.Marionette).AddComponent<BoxCollider>().gameObject.layer = 6;
        // Killing the enemy corpse on the body layer lets the Skeletonizer consume it. That
        // destroys the corpse, adds the second skeleton and uses up the bone chest.
        corpse.Health.Kill();
        Run(0.1f);
        Assert.False(corpse);
        Assert.Equal(2, Object.FindObjectsOfType<Puppet>().Length);
        Assert.Empty(Object.FindObjectsOfType<ItemChest>());
        // Two more seconds with the dispenser running add no third puppet.
        Run(2);
        Assert.Equal(2, Object.FindObjectsOfType<Puppet>().Length);
    }

    [Fact]
    public void EquipmentDescribesItsPartsAndWhoEquipsItAndValuesItself()
    {
        var sword = Sword();
        var skill = (IDamageDealingSkill)sword.AddedSkills[0];
        skill.Name = "Slash";
        // $Name in a skill description is replaced by the skill's name, giving Slash in the
        // expected text.
        skill.Description = "$Name";
        Assert.Equal(" <b>Resist <Color=yellow>25% Might</Color> <Color=green>50% Music</Color> damage.</b> <b>Increase <Color=cyan>50% Magic</Color> damage.</b> Slash " +
            "\n<i><color=grey>Equippable by <b>Minions</b> in <b>right hand</b>.</color></i>", sword.GetDescription());
        var hat = Asset<EquipmentItem>();
        hat.Description = "Hat";
        hat.AddedResistances = new Elements(0.5f, -1, 0);
        hat.EquipmentType = EquipmentType.PlayerOnly;
        Assert.Equal("Hat \n<i><color=grey>Equippable by <b>Reva</b> on <b>head</b>.</color></i>", hat.GetDescription());

        skill.Damage = new Elements(4, 0, 0);
        skill.CooldownTime = 2;
        sword.AddedSkills = new ISkill[] { skill, Asset<Rssurect>() };
        sword.OnValidate();
        // ItemValue stays at its default until AutoCalculateItemValue is set; then OnValidate
        // computes (2.25, 5, 0.5) for this sword.
        Assert.Equal(default(Elements), sword.ItemValue);
        sword.AutoCalculateItemValue = true;
        sword.OnValidate();
        Assert.Equal(new Elements(2.25f, 5, 0.5f), sword.ItemValue);
    }

    [Fact]
    public void FoundItemsOfAllowedRaritiesLieOnTheNextChildPoints()
    {
        Level();
        var found = new[] { ItemRarity.Epic, ItemRarity.Common, ItemRarity.Epic }.Select(r =>
        {
            var item = Asset<HealingItem>();
            item.Rarity = r;
            GamePersistentStateManager.Instance.FoundItem(item);
            return (IItem)item;
        }).ToArray();
        var shelf = Make("Shelf");
        // Only Epic is allowed, so the Common item is skipped.
        shelf.AddComponent<FoundPlayerItems>().AllowedRaritys = new System.Collections.Generic.List<ItemRarity> { ItemRarity.Epic };
        for (int x = 1; x <= 3; x++)
            Make("Point", shelf.transform).transform.position = Vector3.right * x;
        Activate(shelf);
        Run(0.1f);
        // The two Epic items fill the first two child points in order and the third point stays
        // empty. Neither chest can be auto-looted.
        Assert.Equal(new[] { (found[0], Vector3.right, false), (found[2], Vector3.right * 2, false) },
            Object.FindObjectsOfType<ItemChest>().Select(c => (c.ContainingItem, c.transform.position, c.CanAutoLoot)));
    }

    [Fact]
    public void GiveItemsOnStartEquipsItsItems()
    {
        Level();
        var puppet = Body(Vector3.zero);
        var sword = Sword();
        // GiveItemsOnStart equips its items on start, so the sword's skill becomes the default
        // attack.
        puppet.gameObject.AddComponent<GiveItemsOnStart>().ItemsToGive = new[] { sword };
        Run(0.1f);
        Assert.Equal(new[] { sword }, puppet.State.EquippedItems);
        Assert.Same(sword.AddedSkills[0], puppet.DefaultAttackSkill);
    }
}
