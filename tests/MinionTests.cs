using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class MinionTests : World
{
    public class Walk : IAIBehaviour
    {
        public int Priority;
        public override void ExecuteStrategy(AIController c) { c.StartMoveTowards(c.state.TargetPosition); }
        public override int GetPriority(AIController c) { return Priority; }
        public override string GetDebugDescription(AIController c) { return ""; }
        public override bool ShouldRemove(AIController c) { return false; }
        public override Sprite GetSprite(AIController c) { return null; }
    }

    public class SideItems : IItemEvaluation
    {
        public override float ItemValue(IItem item, Puppet p) { return ((EquipmentItem)item).EquipmentSlot == EquipmentSlot.Side ? 1 : 0; }
    }

    Faction Undead;

    static Walk Walker(int priority)
    {
        var w = Asset<Walk>();
        w.Priority = priority;
        return w;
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
        item.ItemValue = new Elements(value, 0, 0);
        return item;
    }

    GameObject Managers()
    {
        Undead = Asset<Faction>();
        var m = Activate(Make("Managers"));
        m.AddComponent<EventManager>();
        m.AddComponent<TimeManager>();
        m.AddComponent<GameManager>().AcceptPlayerInput = true;
        m.AddComponent<GUIManager>();
        var chest = Make("Chest");
        chest.layer = 1;
        chest.AddComponent<BoxCollider>();
        chest.AddComponent<ItemChest>();
        chest.AddComponent<TextOnHover>();
        m.AddComponent<PuppetManager>().ItemChests[ItemRarity.Common] = Prefab(chest).GetComponent<ItemChest>();
        return m;
    }

    AIController Minion(Vector3 at, float music = 0, params IItem[] items)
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
        soul.Speed = soul.Acceleration = 50;
        soul.DamageBonus = new Elements(0, 0, music);
        soul.Items = items;
        return PuppetManager.Instance.SpawnFromSoul(soul, Undead, at, Quaternion.identity).GetComponent<AIController>();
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
        Input.mousePosition = new Vector3(960, 540, 0);
        var hud = Make("HUD");
        hud.AddComponent<HealthOrb>().OrbImage = hud.AddComponent<UnityEngine.UI.Image>();
        hud.AddComponent<SkillContainer>().EmptyIconPrefab = Prefab(Make("Empty"));

        var cursor = Make("Cursor");
        cursor.AddComponent<Rigidbody>();
        cursor.AddComponent<PhysicsGrabber>();
        var pc = cursor.AddComponent<PlayerCursor>();
        pc.HitMask = 1;
        pc.HoverableMask = 2;
        pc.HoverEffect = Make("Hover", cursor.transform).AddComponent<ParticleSystem>();
        var rig = Make("Rig");
        rig.AddComponent<PlayerCameraRig>().Camera = Make("Virtual", rig.transform).AddComponent<Cinemachine.CinemachineVirtualCamera>();

        var reva = Make("Reva");
        reva.transform.position = new Vector3(-5, 0, 0);
        reva.AddComponent<BoxCollider>();
        reva.AddComponent<Puppet>().OwningPlayer = Undead;
        reva.GetComponent<HealthComponent>().Alive = true;
        var commander = reva.AddComponent<PuppetCommander>();
        commander.CommandBehaviour = Walker(1);
        commander.MoveCommand = Walker(2);
        commander.GrabItemCommand = Walker(3);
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
        Press(InputNames.CommandMinions);
        Assert.Same(commander.MoveCommand, minion.CurrentBehaviour);
        Run(0.5f);
        Assert.True(minion.transform.position.magnitude < 3);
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
        Assert.Equal(new[] { brute, bard }, commander.SelectedControllers);
        Press(InputNames.ChooseMinion);
        Assert.Same(bard, commander.SelectedController);
        Press(InputNames.ChooseMinion);
        Assert.Same(brute, commander.SelectedController);
        Press(InputNames.ChooseMinion, -1);
        Assert.Same(bard, commander.SelectedController);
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
        Assert.DoesNotContain(worn, minion.Puppet.State.EquippedItems);
        Assert.Contains(Object.FindObjectsOfType<ItemChest>(), c => c.ContainingItem == worn);
        Assert.Same(chest, minion.state.TargetItemChest);
        Assert.Same(commander.GrabItemCommand, minion.CurrentBehaviour);
    }

    [Fact]
    public void TheHighestBehaviourCarriesValuedItemsToTheNearestDropAndIsRemovedAfter()
    {
        var m = Managers();
        m.AddComponent<LoadingScreen>().Panel = Make("Panel", m.transform);
        var drops = m.AddComponent<MapData>().DropResourceLocation;
        drops.Add(Make("Far", m.transform).transform);
        drops.Add(Make("Near", m.transform).transform);
        drops[0].position = new Vector3(-8, 0, 0);
        drops[1].position = new Vector3(4, 0, 0);
        var gold = Gear(EquipmentSlot.Side);
        var minion = Minion(Vector3.zero, 0, Gear(), gold);
        var drop = Asset<DropResourceItems>();
        drop.ItemEvaluator = Asset<SideItems>();
        drop.ReturnItemPriority = 5;
        drop.RemoveAfterPickup = true;
        var idle = Walker(1);
        minion.AddBehaviour(idle);
        minion.AddBehaviour(drop);
        Run(0.1f);
        Assert.Same(drop, minion.CurrentBehaviour);
        Run(1.5f);
        Assert.Equal(EquipmentSlot.Head, Assert.Single(minion.Puppet.State.EquippedItems).EquipmentSlot);
        var chest = System.Array.Find(Object.FindObjectsOfType<ItemChest>(), c => c.ContainingItem == gold);
        Assert.True((chest.transform.position - drops[1].position).magnitude <= 1);
        minion.Puppet.AddItem(Gear(EquipmentSlot.Side));
        minion.ReevaluateBehaviour();
        Assert.Same(idle, minion.CurrentBehaviour);
    }

    [Fact]
    public void ItemsAreValuedAsTheEvaluatorsSay()
    {
        Managers();
        var puppet = Minion(Vector3.zero, 0, Gear()).Puppet;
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
        Assert.Equal(2f, better.ItemValue(potion, puppet));
        Assert.Equal(0.12f, better.ItemValue(Gear(EquipmentSlot.Head, 2), puppet), 3);
        Assert.Equal(0f, better.ItemValue(Gear(), puppet));
        var free = Gear(EquipmentSlot.Side);
        Assert.Equal(0.11f, better.ItemValue(free, puppet), 3);
        free.EquipmentType = EquipmentType.PlayerOnly;
        Assert.Equal(0f, better.ItemValue(free, puppet));
        puppet.Health.SetHealth(60, 100);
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
        Assert.Equal(new[] { (brute.Puppet, false), (bard.Puppet, true) }, hud.transform.GetComponentsInChildren<PuppetIcon>().Select(i => (i.Puppet, i.Selected.enabled)));
        Assert.Equal(new[] { (true, Color.white), (true, Color.green) }, blobs.Select(b => (b.gameObject.activeInHierarchy, b.GetComponent<SpriteRenderer>().color)));
        Assert.Equal(("Bard", 4f), (dialog.PuppetName.text, dialog.GetComponent<Slider>().value));
        Run(0.5f);
        var back = reva.transform.position - reva.transform.forward;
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
        early.SpawnAtStart = early.SpawnAtDamage = true;
        var late = Minion(Vector3.one).gameObject.AddComponent<ThinkVisualizer>();
        late.SpawnAtDamage = true;
        Host.Step(0.02f);
        Assert.Single(overlays.GetComponentsInChildren<MinionUserInterface>());
        foreach (var v in new[] { early, late, late })
            v.GetComponent<HealthComponent>().DealDamage(new DamagePayload { Damage = new Elements(2, 0, 0) });
        Assert.Equal(new[] { 8f, 6f }, overlays.GetComponentsInChildren<Slider>().Select(s => s.value));
    }
}
