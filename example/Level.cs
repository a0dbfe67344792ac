// What the editor would hold for one small level, built in code: the assets (data and prefabs, placeholder art) and
// the two scenes, "Main" (managers, camera, HUD) and the map "Crypt" (map data, floor, Reva, spawn points).
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

static class Level
{
    /// <summary>
    /// Layer indices; each mask below is built as 1 &lt;&lt; layer, so Ground gives 256, Characters
    /// 512 and Items 1024.
    /// </summary>
    const int Ground = 8, Characters = 9, Items = 10;
    public const string MapScene = "Crypt";

    /// <summary>
    /// One sprite object shared by every item, skill and HUD icon built here.
    /// </summary>
    static readonly Sprite Blank = new Sprite { name = "Blank" };
    /// <summary>
    /// Value 1 at time 0 and at time 2, so the curve stays flat at 1 over that span; both the
    /// grabber spring and the minions' agent pull use it.
    /// </summary>
    static readonly AnimationCurve One = new AnimationCurve(new Keyframe(0, 1), new Keyframe(2, 1));

    /// <summary>
    /// These statics are filled by MakeAssets and read by BuildMain and BuildMap, so MakeAssets has
    /// to run before either scene is built.
    /// </summary>
    static Faction Undead, Villagers;
    static Scenario Scenario;
    static ScenarioManagerData ScenarioData;
    static SceneLoaderData LoaderData;
    static Soul MinionSoul, EnemySoul;
    static EquipmentItem Grimoire, Crown, Helm;
    static InteractWith TalkTo;
    static IAIBehaviour[] Commands;
    static GameObject Placeholder, EmptyIcon;
    static MagicalWall BoneWall;
    static PlayerCursor CursorPrefab;
    static PlayerCameraRig RigPrefab;
    static IEffect ClickEffect;
    static ItemChest ChestPrefab;
    static SkillIcon SkillIconPrefab;
    static PuppetIcon PuppetIconPrefab;
    static ItemGUI ItemPrefab;
    static EffectsIcon EffectsPrefab;

    // set when the scenes are built, for the host to read back
    public static Puppet Reva;
    public static PuppetSpawnPoint MinionSpawn, EnemySpawn;

    /// <summary>
    /// With a parent the object keeps no world pose of its own (worldPositionStays is false), so x,
    /// y, z are local to the parent; without one they are world coordinates. The layer defaults to
    /// 0.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, int layer = 0)
    {
        var go = new GameObject(name);
        go.layer = layer;
        if (parent)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The asset name set here is what other code reads back later, e.g. Spawn names its point from
    /// soul.name, giving "Bonny spawn".
    /// </summary>
    static T Data<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Returns the same component so a call can wrap the last step of a build, as in
    /// Prefab(Go(...).AddComponent&lt;...&gt;()).
    /// </summary>
    static T Prefab<T>(T component) where T : Component
    {
        Host.MakeAsset(component.gameObject);
        return component;
    }

    /// <summary>
    /// The Slider is added before the HealthSlider on the same object, so both sit together under
    /// the given parent.
    /// </summary>
    static HealthSlider HealthBar(Transform parent)
    {
        var go = Go("Health", parent);
        go.AddComponent<Slider>();
        return go.AddComponent<HealthSlider>();
    }

    // the data and prefabs, made between Host.BeginScene and Host.EndScene
    public static void MakeAssets()
    {
        Undead = Data<Faction>("Undead");
        Villagers = Data<Faction>("Villagers");
        // Each faction lists the other, so hostility goes both ways.
        Undead.Enemies.Add(Villagers);
        Villagers.Enemies.Add(Undead);

        Scenario = Data<Scenario>("Crypt scenario");
        Scenario.ScenarioID = 1;
        Scenario.MapScene = MapScene;
        ScenarioData = Data<ScenarioManagerData>("Scenarios");
        // The one scenario is both the whole list and unlocked from the start; its MapScene
        // "Crypt" is the name Program registers with BuildMap.
        ScenarioData.Scenarios = new[] { Scenario };
        ScenarioData.StartUnlockedScenarios = new[] { Scenario };

        var loading = Go("LoadingScreen").AddComponent<LoadingScreen>();
        loading.Panel = Go("Panel", loading.transform);
        loading.Subtext = Go("Subtext", loading.Panel.transform).AddComponent<Text>();
        LoaderData = Data<SceneLoaderData>("Scene loader");
        // The loading screen is built with its panel and subtext first, then passed to Prefab and
        // stored as a GameObject.
        LoaderData.LoadingScreenUI = Prefab(loading).gameObject;
        // These scene names match the ones Program registers: an empty "AlwaysLoaded" and "Main".
        LoaderData.AlwaysLoaded = "AlwaysLoaded";
        LoaderData.MainScenes = new[] { "Main" };

        var bolt = Data<IDamageDealingSkill>("Bone bolt");
        bolt.Name = "Bone bolt";
        bolt.Icon = Blank;
        bolt.AttackSkillPriority = 1;
        // Chained assignment: cast time and cooldown are both 0.5 s.
        bolt.CastTime = bolt.CooldownTime = 0.5f;
        // 10 in the first element, 0 in the other two.
        bolt.Damage = new Elements(10, 0, 0);
        TalkTo = Data<InteractWith>("Talk to");

        // Holding the Grimoire grants Bone bolt; BuildMap gives it to Reva at start.
        Grimoire = Item("Grimoire", EquipmentSlot.LeftHand);
        Grimoire.AddedSkills = new ISkill[] { bolt };
        Crown = Item("Bone crown", EquipmentSlot.Head);
        Crown.Rarity = ItemRarity.Rare;
        // A bonus of 0.2 in the first element only.
        Crown.DamageBonus = new Elements(0.2f, 0, 0);

        Helm = Item("Skull helm", EquipmentSlot.Head);
        // Overrides the PlayerOnly type that Item sets, making this the one item here meant for a
        // minion.
        Helm.EquipmentType = EquipmentType.Minion;

        // the commander's orders, from follow (lowest) to an attack order (highest)
        var fetch = Data<PickupItemChest>("Fetch");
        fetch.PickupPriority = 4;
        // BuildMap reads this array by index, so the order is fixed: 0 follow (priority 1), 1 move
        // (2), 2 attack-move (3), 3 fetch (4), 4 attack (5).
        Commands = new IAIBehaviour[] { Move("Follow", 1), Move("Move", 2), Attack("Attack-move", 3, true, true), fetch, Attack("Attack", 5, false, false) };

        var cursor = Go("Cursor");
        cursor.AddComponent<Rigidbody>();
        CursorPrefab = cursor.AddComponent<PlayerCursor>();
        // Ground is the only layer the cursor's HitMask rays hit, so its plain position lands on
        // the floor.
        CursorPrefab.HitMask = 1 << Ground;
        CursorPrefab.CharacterHitMask = 1 << Characters;
        // Chained: both item masks are 1 << Items.
        CursorPrefab.PickupableHitMask = CursorPrefab.ItemHitMask = 1 << Items;
        // Characters and Items together: 512 | 1024 = 1536.
        CursorPrefab.HoverableMask = (1 << Characters) | (1 << Items);
        CursorPrefab.HoverOverGround = 0.5f;
        CursorPrefab.CloseDistance = 2f;
        CursorPrefab.HoverEffect = Go("Hover", cursor.transform).AddComponent<ParticleSystem>();
        var grabber = cursor.AddComponent<PhysicsGrabber>();
        grabber.CursorParticleSystem = Go("Cursor particles", cursor.transform).AddComponent<ParticleSystem>();
        grabber.PickupableParticleSystem = Go("Pickup particles", cursor.transform).AddComponent<ParticleSystem>();
        grabber.Spring = 30f;
        grabber.SpringCurve = One;
        Go("Draw", cursor.transform).AddComponent<MouseDraw>();
        Prefab(CursorPrefab);

        var rig = Go("Camera rig");
        // The rig is tilted 50° down, and its virtual camera sits 10 units back along the rig's
        // local z.
        rig.transform.rotation = Quaternion.Euler(50, 0, 0);
        RigPrefab = rig.AddComponent<PlayerCameraRig>();
        RigPrefab.Camera = Go("Virtual camera", rig.transform, 0, 0, -10).AddComponent<CinemachineVirtualCamera>();
        RigPrefab.CameraMaxDistance = 20f;
        RigPrefab.FilterFactor = 5f;
        // Like the cursor, the rig is fully assembled before Prefab is called.
        Prefab(RigPrefab);

        ClickEffect = Prefab(Go("Click").AddComponent<IEffect>());
        Placeholder = Host.MakeAsset(Go("Placeholder art"));
        BoneWall = Prefab(Go("Bone wall").AddComponent<MagicalWall>());

        // On the Items layer, so the cursor's item masks and Reva's ActivationLayers hit it. The
        // collider centre is raised 0.5 above the object's origin.
        var chest = Go("Chest", null, 0, 0, 0, Items);
        chest.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        chest.AddComponent<Rigidbody>();
        chest.AddComponent<Pickupable>().CanPickUp = true;
        chest.AddComponent<TextOnHover>();
        ChestPrefab = Prefab(chest.AddComponent<ItemChest>());

        // Body is built first because MakeSoul reads the body's health, so Bonny's Life is 30.
        MinionSoul = MakeSoul("Bonny", Body("Skeleton", 30f));
        MinionSoul.Skills = new ISkill[] { Blow("Bone claw", 4f) };
        EnemySoul = MakeSoul("Farmer", Body("Villager", 40f));
        EnemySoul.Skills = new ISkill[] { Blow("Pitchfork", 3f) };
        // Searching but not an attack-move, so Attack gives it RemoveWhenDone false and the farmer
        // keeps it after a fight ends.
        EnemySoul.Behaviours = new IAIBehaviour[] { Attack("Fight back", 1, true, false) };

        // The cooldown image is added as a child before the icon is passed to Prefab.
        SkillIconPrefab = Icon("Skill icon").AddComponent<SkillIcon>();
        SkillIconPrefab.CooldownFill = Go("Cooldown", SkillIconPrefab.transform).AddComponent<Image>();
        Prefab(SkillIconPrefab);
        EmptyIcon = Host.MakeAsset(Icon("Empty skill icon"));
        PuppetIconPrefab = Go("Puppet icon").AddComponent<PuppetIcon>();
        PuppetIconPrefab.Health = HealthBar(PuppetIconPrefab.transform);
        PuppetIconPrefab.Selected = Go("Selected", PuppetIconPrefab.transform).AddComponent<Image>();
        Prefab(PuppetIconPrefab);
        ItemPrefab = Prefab(Icon("Item icon").AddComponent<ItemGUI>());
        EffectsPrefab = Prefab(Icon("Effect icon").AddComponent<EffectsIcon>());
    }

    /// <summary>
    /// The asset name doubles as the display name; Program looks up the helm's chest by
    /// ContainingItem.Name == "Skull helm".
    /// </summary>
    static EquipmentItem Item(string name, EquipmentSlot slot)
    {
        var item = Data<EquipmentItem>(name);
        item.Name = name;
        item.Icon = Blank;
        item.EquipmentType = EquipmentType.PlayerOnly;
        item.EquipmentSlot = slot;
        return item;
    }

    static MoveToPosition Move(string name, int priority)
    {
        var move = Data<MoveToPosition>(name);
        move.MovePriority = priority;
        return move;
    }

    // searching attacks take the closest enemy in sight within 5 units
    static AttackTargets Attack(string name, int priority, bool search, bool attackMove)
    {
        var attack = Data<AttackTargets>(name);
        attack.AttackPriority = priority;
        if (search)
        {
            // A fresh evaluator is made for each searching attack, not shared between them.
            var closest = Data<GetClosestTargets>("Closest enemy");
            closest.TargetEnemies = true;
            attack.TargetEvaluation = closest;
        }
        attack.AgressionRadius = 5f;
        // Ground is the only layer listed as blocking an attack.
        attack.AttackBlockingLayers = 1 << Ground;
        attack.AttackDistance = 1.5f;
        attack.MoveToTargetPosition = attackMove;
        attack.RemoveWhenDone = attackMove || !search;
        return attack;
    }

    // a close-range attack once a second
    static IDamageDealingSkill Blow(string name, float might)
    {
        var blow = Data<IDamageDealingSkill>(name);
        blow.Name = name;
        blow.AttackSkillPriority = 1;
        blow.CastTime = 0.5f;
        blow.CooldownTime = 1f;
        blow.Damage = new Elements(might, 0, 0);
        return blow;
    }

    // an icon of the HUD: an image showing a blank sprite
    static GameObject Icon(string name)
    {
        var go = Go(name);
        go.AddComponent<Image>().sprite = Blank;
        return go;
    }

    /// <summary>
    /// body must already carry a HealthComponent with MaxHealth set, as built by MakePuppet,
    /// because Life is copied from it.
    /// </summary>
    static Soul MakeSoul(string name, Puppet body)
    {
        var soul = Data<Soul>(name);
        soul.Name = name;
        soul.Body = body;
        soul.Life = body.GetComponent<HealthComponent>().MaxHealth;
        soul.Speed = 3.5f;
        soul.Acceleration = 8f;
        return soul;
    }

    // a walking puppet's prefab; no pull on the feet, as the stand-in has no gravity and no collisions
    static Puppet Body(string name, float life)
    {
        // MakePuppet comes first so that Origin exists when Hang uses it.
        var puppet = MakePuppet(Go(name), life);
        // The NavMeshAgent is added here, before Hang, so the lookup for body.agent finds it.
        puppet.gameObject.AddComponent<NavMeshAgent>();
        puppet.gameObject.AddComponent<AIController>();
        var body = Hang<MarionetteAgent>(puppet);
        body.agent = puppet.GetComponent<NavMeshAgent>();
        // The limb rigidbodies are written straight into the body's fields through out.
        Limbs(body, out body.Hip, out body.Head, out body.LeftFoot, out body.RightFoot);
        body.Health = puppet.GetComponent<HealthComponent>();
        body.PuppetHeight = 2f;
        body.StandableFloor = 1 << Ground;
        body.MoveTowardsAgentForce = One;
        // Minions pull toward their agent with force scale 10; Reva's body in BuildMap uses 3.
        body.FootDownForce = 0f;
        body.MoveTowardsAgentForceScale = 10f;
        body.MaxAgentDistance = 2f;
        body.AgentLerpSpeed = 5f;
        body.MaxZDistance = 1f;
        body.TeleportBackDistance = 3f;
        // Returns the puppet component, which MakeSoul then takes as the soul's Body.
        return Prefab(puppet);
    }

    static Puppet MakePuppet(GameObject go, float life)
    {
        var box = go.AddComponent<BoxCollider>();
        // Centre at y 1 with height 2, so the box spans from the object's origin up to y 2.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(0.8f, 2, 0.8f);
        var puppet = go.AddComponent<Puppet>();
        // HealthComponent is fetched rather than added, so it must already be on the object once
        // Puppet is added. MaxHealth and CurrentHealth start equal, e.g. 40 for the Villager.
        var health = go.GetComponent<HealthComponent>();
        health.MaxHealth = health.CurrentHealth = life;
        health.Alive = true;
        // Origin sits at y 1, the middle of the box; Hang later uses it as the marionette's middle
        // point.
        puppet.Origin = Go("Origin", go.transform, 0, 1, 0).transform;
        puppet.Name = go.name;
        return puppet;
    }

    // the body hangs under the puppet; the puppet's Marionette takes it out of the hierarchy at Start
    static T Hang<T>(Puppet puppet) where T : MarionettePuppet
    {
        // The body is created under the puppet, and the same object is stored both as
        // puppet.Marionette and as the Marionette's MarionettePuppet.
        var body = Go("Marionette", puppet.transform).AddComponent<T>();
        puppet.Marionette = body.transform;
        var strings = puppet.gameObject.AddComponent<Marionette>();
        strings.MarionettePuppet = body.gameObject;
        strings.MarionetteMiddlePoint = puppet.Origin;
        return body;
    }

    // the hip carries the other parts, and its collider is what the cursor finds of a puppet
    static void Limbs(MarionettePuppet body, out Rigidbody hip, out Rigidbody head, out Rigidbody left, out Rigidbody right)
    {
        // The hip sits 1 up on the Characters layer, so the cursor's CharacterHitMask (512) finds
        // it. Head and feet are children of the hip: the feet at local y -1, i.e. at the puppet's
        // ground level, 0.2 to each side.
        hip = Go("Hip", body.transform, 0, 1, 0, Characters).AddComponent<Rigidbody>();
        hip.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.6f);
        head = Go("Head", hip.transform, 0, 0.7f, 0).AddComponent<Rigidbody>();
        left = Go("LeftFoot", hip.transform, -0.2f, -1, 0).AddComponent<Rigidbody>();
        right = Go("RightFoot", hip.transform, 0.2f, -1, 0).AddComponent<Rigidbody>();
    }

    static PuppetSpawnPoint Spawn(ISoul soul, Faction faction, float x, float z)
    {
        // y is always 0, the top of the floor built in BuildMap.
        var point = Go(soul.name + " spawn", null, x, 0, z).AddComponent<PuppetSpawnPoint>();
        point.soul = soul;
        point.player = faction;
        return point;
    }

    public static void BuildMain()
    {
        // LoaderData comes from MakeAssets, so BuildMain needs it to have run first.
        Go("Scene loader").AddComponent<SceneLoader>().SceneLoaderData = LoaderData;
        var managers = Go("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<EventManager>().PlayerFaction = Undead;
        managers.AddComponent<TimeManager>();
        managers.AddComponent<ScenarioManager>().Data = ScenarioData;
        managers.AddComponent<GamePersistentStateManager>();
        var puppets = managers.AddComponent<PuppetManager>();
        // Chained: Common and Rare chests both use the same ChestPrefab.
        puppets.ItemChests[ItemRarity.Common] = puppets.ItemChests[ItemRarity.Rare] = ChestPrefab;
        // Program finds this LoadScenario with FindObjectOfType and calls Load to start the
        // scenario.
        Go("Play button").AddComponent<LoadScenario>().Scenario = Scenario;

        var camera = Go("Main Camera", null, 0, 20, 0);
        // The tag lets Camera.main find this camera. It sits 20 up, rotated 90° about x to look
        // straight down, which is what Program.PointAt assumes.
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCamera>();

        var hud = Go("HUD");
        // A 1920×1080 RectTransform serves as the root for every HUD element below.
        hud.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        var gui = managers.AddComponent<GUIManager>();
        gui.GUIRoot = hud.transform;
        gui.GUICanvases = new[] { hud.AddComponent<Canvas>() };
        Go("Pointer", hud.transform).AddComponent<PlayerUserInterfaceCursor>().UseMouse = true;
        var orb = Go("Health orb", hud.transform);
        orb.AddComponent<HealthOrb>().OrbImage = orb.AddComponent<Image>();
        var skills = Go("Skills", hud.transform).AddComponent<SkillContainer>();
        skills.SkillContainerTransform = skills.transform;
        skills.SkillIconPrefab = SkillIconPrefab;
        skills.EmptyIconPrefab = EmptyIcon;
        var selected = Go("Selected minions", hud.transform).AddComponent<SelectedPuppetsBox>();
        selected.PuppetContainer = selected.transform;
        selected.PuppetIconPrefab = PuppetIconPrefab;
        var dialog = Go("Puppet dialog", hud.transform).AddComponent<PuppetDialog>();
        dialog.PuppetName = Go("Name", dialog.transform).AddComponent<Text>();
        // Items and effects both go under the dialog's own transform.
        dialog.ItemContainer = dialog.EffectsContainer = dialog.transform;
        dialog.ItemPrefab = ItemPrefab;
        dialog.EffectsPrefab = EffectsPrefab;
        dialog.HealthSlider = HealthBar(dialog.transform);
    }

    public static void BuildMap()
    {
        Go("Map data").AddComponent<MapData>().Scenario = Scenario;
        // Centre at y -0.5 with height 1, so the 40×40 floor's top face is at y 0, on the Ground
        // layer.
        Go("Floor", null, 0, -0.5f, 0, Ground).AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);

        // Stored in a public static so Program can read Reva after the scene is built.
        Reva = MakePuppet(Go("Reva"), 100f);
        Reva.OwningPlayer = Undead;
        Reva.AllowedEquipmentType = EquipmentType.PlayerOnly;
        var body = Hang<PlayerMarionette>(Reva);
        Limbs(body, out body.Hip, out body.Head, out body.LeftFoot, out body.RightFoot);
        body.Health = Reva.GetComponent<HealthComponent>();
        body.PuppetHeight = 2f;
        body.StandableFloor = 1 << Ground;
        body.FootDownForce = 0f;
        body.MoveTowardsAgentForceScale = 3f;
        var go = Reva.gameObject;
        var player = go.AddComponent<PlayerController>();
        // Matches ReInput player 0, which Program drives.
        player.PlayerID = 0;
        player.CursorPrefab = CursorPrefab;
        player.Marionette = body;
        player.ActivationDistance = 2f;
        // Only objects on the Items layer within 2 units can be activated.
        player.ActivationLayers = 1 << Items;
        player.UseSkill = TalkTo;
        player.ClickEffect = player.ItemClickEffect = ClickEffect;
        var summoner = go.AddComponent<PlayerSummoner>();
        summoner.PlaceholderEffect = summoner.SpawnExplosion = Placeholder;
        summoner.Summonable = BoneWall.gameObject;
        // Chained: both values are 0.5.
        summoner.CircleClosenessTreshold = summoner.SummonTimeForEffect = 0.5f;
        summoner.SummonTimeCompleted = 1f;
        var commander = go.AddComponent<PuppetCommander>();
        // Indices follow the fixed order of Commands set in MakeAssets.
        commander.CommandBehaviour = Commands[0];
        commander.MoveCommand = Commands[1];
        commander.AttackMoveCommand = Commands[2];
        commander.GrabItemCommand = Commands[3];
        commander.AttackPuppetCommand = Commands[4];
        var cameraTarget = go.AddComponent<CameraTarget>();
        cameraTarget.VirtualCameraPrefab = RigPrefab;
        cameraTarget.Target = go.transform;
        // Reva starts with the Grimoire and, through it, Bone bolt.
        go.AddComponent<GiveItemsOnStart>().ItemsToGive = new[] { Grimoire };

        // Minion at (3, 0, 2) for the Undead, enemy at (-5, 0, 4) for the Villagers; Program reads
        // SpawnedCharacter from both points.
        MinionSpawn = Spawn(MinionSoul, Undead, 3, 2);
        EnemySpawn = Spawn(EnemySoul, Villagers, -5, 4);
        // This point spawns the Crown; the Helm's point is at (6, 0, 0).
        Go("Chest spawn", null, 4, 0, -3).AddComponent<ItemSpawnPoint>().ItemToSpawn = Crown;
        Go("Helm spawn", null, 6, 0, 0).AddComponent<ItemSpawnPoint>().ItemToSpawn = Helm;
    }
}
