/*
 * Tests minion AI and player commands: gathering, commanding and focusing minions with input,
 * choosing attack targets, fetching items, delivering bones to a Skeletonizer, valuing items, the
 * selection HUD and health overlays. Managers must run first, because it creates the Undead and
 * Villagers factions, which are enemies of each other, and the Claw skill that every Bones soul
 * uses. Reva builds the camera, ground, cursor, HUD and a commander whose behaviours run from
 * priority 1 (plain command) to 5 (attacking an ordered puppet). Press feeds a Rewired action for
 * a set time to drive the commander.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class MinionTests : World
{
    Faction Undead, Villagers;
    IDamageDealingSkill Claw;

    static MoveToPosition Move(int priority)
    {
        var move = Asset<MoveToPosition>();
        move.MovePriority = priority;
        return move;
    }

    static AttackTargets Attack(int priority, bool search, bool attackMove)
    {
        var attack = Asset<AttackTargets>();
        attack.AttackPriority = priority;
        var closest = Asset<GetClosestTargets>();
        closest.TargetEnemies = true;
        // With a search, the attack looks for enemies within an AgressionRadius of 3, is blocked
        // by layer 3 and strikes from 1.5 units. Without one it attacks only a target set on the
        // controller's state.
        attack.TargetEvaluation = search ? closest : null;
        (attack.AgressionRadius, attack.AttackBlockingLayers, attack.AttackDistance) = (3, 1 << 3, 1.5f);
        attack.MoveToTargetPosition = attack.RemoveWhenDone = attackMove;
        return attack;
    }

    static GameObject Prefab(GameObject go)
    {
        Host.MakeAsset(go).SetActive(true);
        return go;
    }

    static EquipmentItem Gear(EquipmentSlot slot = EquipmentSlot.Head, float value = 1)
    {
        var item = Asset<EquipmentItem>();
        item.EquipmentSlot = slot;
        // Only the Might component carries the value.
        item.ItemValue = new Elements(value, 0, 0);
        return item;
    }

    GameObject Managers()
    {
        (Undead, Villagers, Claw) = (Asset<Faction>(), Asset<Faction>(), Asset<IDamageDealingSkill>());
        Undead.Enemies.Add(Villagers);
        Villagers.Enemies.Add(Undead);
        (Claw.AttackSkillPriority, Claw.CooldownTime, Claw.Damage) = (1, 0.2f, new Elements(1, 0, 0));
        var m = Activate(Make("Managers"));
        m.AddComponent<EventManager>();
        m.AddComponent<TimeManager>();
        m.AddComponent<GameManager>().AcceptPlayerInput = true;
        m.AddComponent<GUIManager>();
        var chest = Make("Chest");
        // The chest prefab is on layer 1, which the Skeletonizer mask 2 (1 << 1) in the bone test
        // and the cursor's HoverableMask both cover.
        chest.layer = 1;
        chest.AddComponent<BoxCollider>();
        chest.AddComponent<ItemChest>();
        chest.AddComponent<TextOnHover>();
        m.AddComponent<PuppetManager>().ItemChests[ItemRarity.Common] = Prefab(chest).GetComponent<ItemChest>();
        return m;
    }

    Soul Bones(float music = 0, params IItem[] items)
    {
        var body = Make("Bones");
        body.AddComponent<BoxCollider>();
        body.AddComponent<Puppet>().Origin = body.transform;
        body.GetComponent<HealthComponent>().Alive = true;
        body.AddComponent<NavMeshAgent>();
        body.AddComponent<AIController>();
        var soul = Asset<Soul>();
        soul.Body = Prefab(body).GetComponent<Puppet>();
        soul.Life = 10;
        // Life 10 is the health the attack and overlay asserts start from; DamageBonus sets only
        // the Music component.
        soul.Speed = soul.Acceleration = 50;
        soul.DamageBonus = new Elements(0, 0, music);
        soul.Items = items;
        soul.Skills = new ISkill[] { Claw };
        return soul;
    }

    AIController Minion(Vector3 at, float music = 0, params IItem[] items)
    {
        return PuppetManager.Instance.SpawnFromSoul(Bones(music, items), Undead, at, Quaternion.identity).GetComponent<AIController>();
    }

    AIController Enemy(Vector3 at)
    {
        return PuppetManager.Instance.SpawnFromSoul(Bones(), Villagers, at, Quaternion.identity).GetComponent<AIController>();
    }

    PuppetCommander Reva()
    {
        var cam = Make("Camera");
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>();
        var ground = Make("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        var canvas = Make("Canvas");
        canvas.AddComponent<RectTransform>();
        Make("Pointer", canvas.transform).AddComponent<PlayerUserInterfaceCursor>().UseMouse = true;
        // The camera hangs 10 units above the origin looking straight down, and the pointer uses
        // this mouse position; the walk test expects the minion to end within 1 unit of the
        // origin.
        Input.mousePosition = new Vector3(960, 540, 0);
        var hud = Make("HUD");
        hud.AddComponent<HealthOrb>().OrbImage = hud.AddComponent<UnityEngine.UI.Image>();
        hud.AddComponent<SkillContainer>().EmptyIconPrefab = Prefab(Make("Empty"));

        var cursor = Make("Cursor");
        cursor.AddComponent<Rigidbody>();
        cursor.AddComponent<PhysicsGrabber>();
        var playerCursor = cursor.AddComponent<PlayerCursor>();
        // HitMask 1 is layer 0, where the ground lies, and HoverableMask 2 is layer 1, the chest
        // layer.
        playerCursor.HitMask = 1;
        playerCursor.HoverableMask = 2;
        playerCursor.HoverEffect = Make("Hover", cursor.transform).AddComponent<ParticleSystem>();
        var rig = Make("Rig");
        rig.AddComponent<PlayerCameraRig>().Camera = Make("Virtual", rig.transform).AddComponent<Cinemachine.CinemachineVirtualCamera>();

        var reva = Make("Reva");
        reva.transform.position = new Vector3(-5, 0, 0);
        reva.AddComponent<BoxCollider>();
        reva.AddComponent<Puppet>().OwningPlayer = Undead;
        reva.GetComponent<HealthComponent>().Alive = true;
        var commander = reva.AddComponent<PuppetCommander>();
        (commander.CommandBehaviour, commander.MoveCommand, commander.AttackMoveCommand) = (Move(1), Move(2), Attack(3, true, true));
        (commander.GrabItemCommand, commander.AttackPuppetCommand) = (Asset<PickupItemChest>(), Attack(5, false, false));
        ((PickupItemChest)commander.GrabItemCommand).PickupPriority = 4;
        ((AttackTargets)commander.AttackPuppetCommand).RemoveWhenDone = true;
        var player = reva.AddComponent<PlayerController>();
        player.CursorPrefab = Prefab(cursor).GetComponent<PlayerCursor>();
        player.Marionette = Make("Body").AddComponent<PlayerMarionette>();
        player.ClickEffect = player.ItemClickEffect = Prefab(Make("Click")).AddComponent<IEffect>();
        var target = reva.AddComponent<CameraTarget>();
        target.VirtualCameraPrefab = Prefab(rig).GetComponent<PlayerCameraRig>();
        target.Target = reva.transform;
        foreach (var go in new[] { cam, ground, canvas, hud, reva })
            Activate(go);
        Run(0.1f);
        return commander;
    }

    /// <summary>
    /// Sets the action on Rewired player 0 and holds it for hold seconds. It then releases the
    /// action and runs one more 0.02-second step.
    /// </summary>
    static void Press(string action, float value = 1, float hold = 0.02f)
    {
        var input = ReInput.players.GetPlayer(0);
        input.SetValue(action, value);
        Run(hold);
        input.SetValue(action, 0);
        Run(0.02f);
    }

    [Fact]
    public void GatheredMinionWalksToTheCursorOnCommand()
    {
        Managers();
        var minion = Minion(new Vector3(3, 0, 4));
        var commander = Reva();
        Press(InputNames.GatherMinions);
        Assert.Same(minion, commander.SelectedController);
        // A short press of CommandMinions issues MoveCommand. Holding it 0.3 seconds in later
        // tests issues the attack-move or, with a chest at the cursor, the grab command.
        Press(InputNames.CommandMinions);
        Assert.Same(commander.MoveCommand, minion.CurrentBehaviour);
        Run(1f);
        // At speed 50 the minion reaches the cursor point near the origin within a second and
        // keeps the move behaviour.
        Assert.True(minion.transform.position.magnitude < 1);
        Assert.Same(commander.MoveCommand, minion.CurrentBehaviour);
    }

    [Fact]
    public void AnAttackMoveAttacksTheEnemyItMeetsOnTheWay()
    {
        Managers();
        var minion = Minion(new Vector3(3, 0, 4));
        var enemy = Enemy(new Vector3(2, 0, -1));
        var commander = Reva();
        Press(InputNames.GatherMinions);
        // The long press gives an attack-move, and the enemy at (2, 0, -1) on the way becomes the
        // target.
        Press(InputNames.CommandMinions, 1, 0.3f);
        Assert.Same(commander.AttackMoveCommand, minion.CurrentBehaviour);
        Run(1f);
        Assert.Same(enemy.Puppet, minion.state.TargetCharacter);
        Assert.InRange(enemy.Puppet.Health.CurrentHealth, 1, 9);
    }

    [Fact]
    public void ASpawnedPuppetAttacksAnEnemyThatComesWithinItsRadius()
    {
        Managers();
        var go = Make("Spawner");
        go.AddComponent<HealthComponent>().Alive = true;
        var spawner = go.AddComponent<Spawner>();
        (spawner.SpawnLocation, spawner.SpawnSoul, spawner.SpawnFaction, spawner.AttackBehaviour, spawner.MaxSpawnedUnits) = (go.transform, Bones(), Villagers, Attack(1, true, false), 1);
        Activate(go);
        var minion = Minion(new Vector3(5, 0, 0));
        // Advances time so that the Spawner, limited to one unit, has spawned its Villager at the
        // origin.
        Host.Run(61, 0.1f);
        // At x = 2 the minion is within the Villager's aggression radius of 3, so the spawned unit
        // attacks it.
        minion.StartMoveTowards(new Vector3(2, 0, 0));
        Run(1f);
        Assert.InRange(minion.Puppet.Health.CurrentHealth, 1, 9);
    }

    [Fact]
    public void AttacksGoToValidLivingTargetsInSightWithinTheRadiusAndAnOrderEndsWithItsTarget()
    {
        Managers();
        var minion = Minion(Vector3.zero);
        var friend = Minion(new Vector3(1, 0, 0));
        // Three targets must be ignored: a dead enemy, an enemy 4 units away beyond the radius of
        // 3, and one at x = -2 behind the layer-3 wall at x = -1. The friend is not an enemy, so
        // the search finds nothing.
        Enemy(new Vector3(0, 0, 1)).Puppet.Health.Kill();
        Enemy(new Vector3(4, 0, 0));
        var wall = Make("Wall");
        (wall.layer, wall.transform.position) = (3, new Vector3(-1, 0, 0));
        Activate(wall).AddComponent<BoxCollider>();
        Enemy(new Vector3(-2, 0, 0));
        var search = Attack(1, true, false);
        minion.AddBehaviour(search);
        minion.ReevaluateBehaviour();
        Assert.Null(minion.CurrentBehaviour);
        Enemy(new Vector3(0, 0, -2.5f));
        var near = Enemy(new Vector3(0, 0, -2));
        minion.ReevaluateBehaviour();
        // Of the two enemies now in range, the one at distance 2 is picked over the one at 2.5.
        Assert.Same(near.Puppet, minion.state.TargetCharacter);

        minion.RemoveBehaviour(search);
        var order = Attack(2, false, false);
        order.RemoveWhenDone = true;
        minion.AddBehaviour(order);
        minion.state.TargetCharacter = friend.Puppet;
        minion.ReevaluateBehaviour();
        Run(0.5f);
        // The order stays current while aimed at the friend, but the friend's health stays at 10.
        Assert.Equal((order, 10f), (minion.CurrentBehaviour, friend.Puppet.Health.CurrentHealth));
        friend.Puppet.Health.Kill();
        minion.ReevaluateBehaviour();
        minion.state.TargetCharacter = near.Puppet;
        minion.ReevaluateBehaviour();
        // Once its target has died the RemoveWhenDone order is gone, so a new target does not
        // bring it back.
        Assert.Null(minion.CurrentBehaviour);
    }

    [Fact]
    public void FocusWrapsAroundAndTheKilledLeaveTheSelection()
    {
        Managers();
        var bard = Minion(new Vector3(0, 0, 2), 1);
        var brute = Minion(new Vector3(0, 0, 3));
        var commander = Reva();
        Press(InputNames.GatherMinions);
        Press(InputNames.GatherMinions);
        // Two gather presses select both minions, with brute first.
        Assert.Equal(new[] { brute, bard }, commander.SelectedControllers);
        Press(InputNames.ChooseMinion);
        Assert.Same(bard, commander.SelectedController);
        Press(InputNames.ChooseMinion);
        Assert.Same(brute, commander.SelectedController);
        // ChooseMinion steps forward with 1 and back with -1, wrapping past either end of the
        // selection.
        Press(InputNames.ChooseMinion, -1);
        Assert.Same(bard, commander.SelectedController);
        // A killed minion leaves the selection, and focus passes to one that remains.
        bard.Puppet.Health.Kill();
        Assert.Equal(new[] { brute }, commander.SelectedControllers);
        Assert.Same(brute, commander.SelectedController);
    }

    [Fact]
    public void FetchingAChestDropsWhatTheMinionWearsInThatSlot()
    {
        Managers();
        var worn = Gear();
        var minion = Minion(new Vector3(3, 0, 4), 0, worn);
        var chest = PuppetManager.Instance.SpawnItemChest(Gear(), Vector3.zero, Quaternion.identity);
        var commander = Reva();
        Press(InputNames.GatherMinions);
        Press(InputNames.CommandMinions, 1, 0.3f);
        // The minion drops its worn head item into a new chest, since the fetched chest holds an
        // item for the same slot.
        Assert.DoesNotContain(worn, minion.Puppet.State.EquippedItems);
        Assert.Contains(Object.FindObjectsOfType<ItemChest>(), c => c.ContainingItem == worn);
        Assert.Same(chest, minion.state.TargetItemChest);
        Assert.Same(commander.GrabItemCommand, minion.CurrentBehaviour);
        Run(1f);
        Assert.False(chest);
        Assert.Contains(chest.ContainingItem, minion.Puppet.State.EquippedItems);
        // After equipping the fetched item, the minion falls back to the commander's plain command
        // behaviour.
        Assert.Same(commander.CommandBehaviour, minion.CurrentBehaviour);
    }

    [Fact]
    public void AMinionCarriesItsBonesToTheNearestDropWhereTheSkeletonizerEatsThem()
    {
        var m = Managers();
        m.AddComponent<LoadingScreen>().Panel = Make("Panel", m.transform);
        var far = Make("Far", m.transform).transform;
        far.position = new Vector3(-8, 0, 0);
        // The far drop point is 8 units from the minion. The Skeletonizer, which adds itself as a
        // drop point, is 4 units away and so is the nearest.
        m.AddComponent<MapData>().DropResourceLocation.Add(far);
        var (bone, sack) = (Gear(EquipmentSlot.Side), Gear(EquipmentSlot.Tail));
        var go = Make("Skeletonizer");
        go.transform.position = new Vector3(4, 0, 0);
        var skeletonizer = go.AddComponent<Skeletonizer>();
        (skeletonizer.SpawnPosition, skeletonizer.SpawnSoul, skeletonizer.SpawnFaction) = (go.transform, Bones(), Undead);
        (skeletonizer.BoneItem, skeletonizer.StartingItem, skeletonizer.Mask) = (bone, Gear(), 2);
        // Mask 2 covers layer 1, where dropped item chests lie, so delivered bones are consumed.
        Activate(go);
        var drop = Asset<DropResourceItems>();
        drop.ItemEvaluator = Asset<GetResourceItems>();
        ((GetResourceItems)drop.ItemEvaluator).ResourceItems = new IItem[] { bone };
        drop.ReturnItemPriority = 5;
        // The sack adds the drop strategy, which returns the resource bone at priority 5.
        sack.AddedStrategies = new IAIBehaviour[] { drop };
        var minion = Minion(Vector3.zero, 0, Gear(), sack, bone);
        Run(1.5f);
        Assert.DoesNotContain(bone, minion.Puppet.State.EquippedItems);
        Assert.Empty(Object.FindObjectsOfType<ItemChest>());
        // Both controllers are Undead puppets: the minion and the skeleton made from its bone.
        Assert.Equal(2, Object.FindObjectsOfType<AIController>().Length);
        minion.Puppet.RemoveItem(sack);
        minion.Puppet.AddItem(bone);
        minion.ReevaluateBehaviour();
        // With the sack removed its drop strategy is gone, so the minion has no behaviour even
        // while carrying a bone.
        Assert.Null(minion.CurrentBehaviour);
    }

    [Fact]
    public void ItemsAreValuedAsTheEvaluatorsSay()
    {
        Managers();
        var puppet = Minion(Vector3.zero, 0, Gear()).Puppet;
        // Health 40 of 100 is under the 50% threshold, so healing items have value.
        puppet.Health.SetHealth(40, 100);
        var heal = Asset<GetHealItems>();
        heal.HealIfUnderPercentage = 0.5f;
        var potion = Asset<HealingItem>();
        potion.Healing = 60;
        Assert.Equal(1f, heal.ItemValue(potion, puppet), 3);
        potion.Healing = 20;
        Assert.Equal(0.6f, heal.ItemValue(potion, puppet), 3);
        var better = Asset<GetBetterEquipment>();
        better.IncludeHealingItems = true;
        // The puppet here wears a value-1 head item. Against it, the potion is valued at 2, a
        // value-2 head item at 0.12 and an equal one at 0. A value-1 item for the free Side slot
        // gets 0.11, and a player-only item gets 0.
        Assert.Equal(2f, better.ItemValue(potion, puppet));
        Assert.Equal(0.12f, better.ItemValue(Gear(EquipmentSlot.Head, 2), puppet), 3);
        Assert.Equal(0f, better.ItemValue(Gear(), puppet));
        var free = Gear(EquipmentSlot.Side);
        Assert.Equal(0.11f, better.ItemValue(free, puppet), 3);
        free.EquipmentType = EquipmentType.PlayerOnly;
        Assert.Equal(0f, better.ItemValue(free, puppet));
        puppet.Health.SetHealth(60, 100);
        // At 60 of 100 health, above the threshold, the heal evaluator values the potion at 0.
        Assert.Equal(0f, heal.ItemValue(potion, puppet));
    }

    [Fact]
    public void TheHudMarksTheFocusedMinionWhichTrailsCloserBehindReva()
    {
        Managers();
        var bard = Minion(new Vector3(0, 0, 2), 1);
        var brute = Minion(new Vector3(0, 0, 3));
        bard.Puppet.Name = "Bard";
        var blobs = new[] { brute, bard }.Select(m => Make("Blob", m.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<UnitSelectionBlob>()).ToArray();
        var hud = Make("Selection");
        var box = hud.AddComponent<SelectedPuppetsBox>();
        box.PuppetContainer = hud.transform;
        var icon = Make("Icon");
        box.PuppetIconPrefab = icon.AddComponent<PuppetIcon>();
        box.PuppetIconPrefab.Selected = icon.AddComponent<Image>();
        box.PuppetIconPrefab.Health = icon.AddComponent<Slider>().gameObject.AddComponent<HealthSlider>();
        Prefab(icon);
        var dialog = Make("Dialog", hud.transform).AddComponent<PuppetDialog>();
        dialog.PuppetName = dialog.gameObject.AddComponent<Text>();
        dialog.HealthSlider = dialog.gameObject.AddComponent<Slider>().gameObject.AddComponent<HealthSlider>();
        Activate(hud);
        var reva = Reva();
        Press(InputNames.GatherMinions);
        Press(InputNames.GatherMinions);
        Press(InputNames.ChooseMinion);
        bard.Puppet.Health.SetHealth(4);
        // Icons follow the selection order, and only the focused bard's icon is marked. The
        // focused minion's blob turns green while the other stays white, and the dialog shows the
        // focused puppet's name and health.
        Assert.Equal(new[] { (brute.Puppet, false), (bard.Puppet, true) }, hud.transform.GetComponentsInChildren<PuppetIcon>().Select(i => (i.Puppet, i.Selected.enabled)));
        Assert.Equal(new[] { (true, Color.white), (true, Color.green) }, blobs.Select(b => (b.gameObject.activeInHierarchy, b.GetComponent<SpriteRenderer>().color)));
        Assert.Equal(("Bard", 4f), (dialog.PuppetName.text, dialog.GetComponent<Slider>().value));
        Run(0.5f);
        var back = reva.transform.position - reva.transform.forward;
        // The focused minion trails one unit behind Reva, and the other trails three units behind.
        Assert.Equal((back, back - 2 * reva.transform.forward), (bard.state.TargetPosition, brute.state.TargetPosition));
    }

    [Fact]
    public void TheOverlayIsSpawnedOnceAtStartOrOnFirstDamage()
    {
        Managers();
        var ui = Make("Overlay");
        var overlays = Activate(Make("Overlays")).AddComponent<MinionOverlaymanager>();
        overlays.InterfacePrefab = ui.AddComponent<MinionUserInterface>();
        overlays.InterfacePrefab.Health = ui.AddComponent<Slider>().gameObject.AddComponent<HealthSlider>();
        Prefab(ui);
        var early = Minion(Vector3.zero).gameObject.AddComponent<ThinkVisualizer>();
        // early spawns its overlay at start and late only on its first damage, so one step yields
        // a single overlay.
        early.SpawnAtStart = early.SpawnAtDamage = true;
        var late = Minion(Vector3.one).gameObject.AddComponent<ThinkVisualizer>();
        late.SpawnAtDamage = true;
        Host.Step(0.02f);
        Assert.Single(overlays.GetComponentsInChildren<MinionUserInterface>());
        foreach (var v in new[] { early, late, late })
            v.GetComponent<HealthComponent>().DealDamage(new DamagePayload { Damage = new Elements(2, 0, 0) });
        // early takes one hit of 2 and late takes two, leaving 8 and 6; late's second hit adds no
        // second overlay.
        Assert.Equal(new[] { 8f, 6f }, overlays.GetComponentsInChildren<Slider>().Select(s => s.value));
    }
}
