/*
 * Builds a controllable player character in a code-made scene, then drives it with Rewired input
 * values and mouse positions to check walking, camera control, telekinesis, hovering, chest
 * looting and circle summoning. Build lays out the shared scene: managers, a top-down camera, a
 * ground slab, and the cursor and camera-rig prefabs that the player instantiates. It also builds
 * a puppet that carries the PlayerController, the summoner, the camera target and a small ragdoll.
 * Tests then use Set for action values, Point for screen positions and Run to advance time. The
 * layer constants keep the ground, body, item and crate masks separate.
 */
using UnityEngine;
using Xunit;
using static InputNames;

public class RevaTests : World
{
    /// <summary>
    /// Layer numbers used to build bit masks, for example 1 &lt;&lt; Item is 1024.
    /// </summary>
    const int Ground = 8, Body = 9, Item = 10, Crate = 11;
    PlayerController reva;
    Puppet puppet;
    PlayerMarionette doll;
    PlayerSummoner summoner;
    /// <summary>
    /// Sets an action's value on Rewired player 0, the same player the controller reads.
    /// </summary>
    static void Set(string action, float v) => Rewired.ReInput.players.GetPlayer(0).SetValue(action, v);
    /// <summary>
    /// The rig and the grabber only exist after Build has run, because the player spawns them from
    /// the prefabs set there.
    /// </summary>
    PlayerCameraRig Rig => reva.GetComponent<CameraTarget>().VirtualCamera;
    PhysicsGrabber Grabber => reva.CursorInstance.GetComponent<PhysicsGrabber>();

    /// <summary>
    /// Counts enter and exit calls so a test can check how many of each arrived.
    /// </summary>
    class Hover : MonoBehaviour, ICursorHoverable
    {
        public int In, Out;
        public void OnCursorEnter() => In++;
        public void OnCursorExit() => Out++;
    }

    /// <summary>
    /// Names the GameObject after T and puts it on the given layer before adding T, so masks built
    /// from the constants can hit it.
    /// </summary>
    static T New<T>(Component parent = null, int layer = 0) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { layer = layer };
        if (parent)
            go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // A ground unit is 46.765 pixels from the camera 20 up.
    static void Point(float x, float z) => Input.mousePosition = new Vector3(960 + x * 46.765f, 540 + z * 46.765f, 0);

    void Build()
    {
        // The mouse starts over the middle of the ground, so the first frames already have a
        // ground hit.
        Point(0, 0);
        Host.BeginScene();
        New<EventManager>();
        New<TimeManager>();
        New<GUIManager>();
        New<GameManager>().AcceptPlayerInput = true;
        var cam = New<Camera>().transform;
        cam.position = new Vector3(0, 20, 0);
        // Pitching the camera 90 degrees makes it look straight down from 20 units up, which the
        // Point scale relies on.
        cam.rotation = Quaternion.Euler(90, 0, 0);
        // The slab is 1 unit thick and centered at y 0, so its top is at y 0.5.
        New<BoxCollider>(null, Ground).size = new Vector3(100, 1, 100);
        New<PlayerUserInterfaceCursor>(New<RectTransform>()).UseMouse = true;
        New<HealthOrb>().OrbImage = New<UnityEngine.UI.Image>();
        New<SkillContainer>().EmptyIconPrefab = Host.MakeAsset(new GameObject("Icon"));

        var cursor = New<Rigidbody>().gameObject.AddComponent<PlayerCursor>();
        // Only the ground is hit for cursor placement, while items and crates form a separate
        // pickup mask.
        cursor.HitMask = 1 << Ground;
        cursor.PickupableHitMask = 1 << Item | 1 << Crate;
        // 0.5 above the 0.5 ground top puts the cursor at y 1, as the walking test asserts.
        cursor.HoverOverGround = 0.5f;
        var grab = cursor.gameObject.AddComponent<PhysicsGrabber>();
        cursor.HoverEffect = grab.CursorParticleSystem = New<ParticleSystem>(cursor);
        grab.PickupableParticleSystem = New<ParticleSystem>(cursor);
        grab.Spring = 20;
        grab.SpringCurve = new AnimationCurve(new Keyframe(0, 1));
        New<MouseDraw>(cursor);
        Host.MakeAsset(cursor.gameObject);

        var rig = New<PlayerCameraRig>();
        rig.Camera = New<Cinemachine.CinemachineVirtualCamera>(rig);
        rig.CameraGamepadSpeed = 90;
        rig.FilterFactor = 10;
        // The curve's keys run from (1, 0) to (2, 1).
        rig.DeadzoneCurve = new AnimationCurve(new Keyframe(1, 0), new Keyframe(2, 1));
        Host.MakeAsset(rig.gameObject);

        puppet = New<BoxCollider>(null, Body).gameObject.AddComponent<Puppet>();
        var go = puppet.gameObject;
        puppet.OwningPlayer = Asset<Faction>();
        puppet.AllowedEquipmentType = EquipmentType.PlayerOnly;
        var health = puppet.GetComponent<HealthComponent>();
        health.Alive = true;
        // Full health at 100 lets the chest test check a heal by lowering health first.
        health.MaxHealth = health.CurrentHealth = 100;
        reva = go.AddComponent<PlayerController>();
        reva.CursorPrefab = cursor;
        reva.ActivationDistance = 2;
        // Only layer Item within 2 units counts for activation, which makes chests eligible to
        // loot.
        reva.ActivationLayers = 1 << Item;
        reva.UseSkill = Asset<InteractWith>();
        summoner = go.AddComponent<PlayerSummoner>();
        summoner.PlaceholderEffect = Host.MakeAsset(new GameObject("Placeholder"));
        summoner.SpawnExplosion = Host.MakeAsset(New<PhysicalExplosion>().gameObject);
        summoner.Summonable = Host.MakeAsset(New<MagicalWall>().gameObject);
        // One assignment gives both SummonTimeForEffect and CircleClosenessTreshold the value 0.5.
        summoner.SummonTimeForEffect = summoner.CircleClosenessTreshold = 0.5f;
        summoner.SummonTimeCompleted = 1;
        go.AddComponent<PuppetCommander>();
        var target = go.AddComponent<CameraTarget>();
        target.VirtualCameraPrefab = rig;
        target.Target = go.transform;
        reva.Marionette = doll = New<PlayerMarionette>(puppet);
        go.AddComponent<Marionette>().MarionettePuppet = doll.gameObject;
        puppet.Marionette = doll.transform;
        doll.Hip = New<Rigidbody>(doll);
        doll.Head = New<Rigidbody>(doll.Hip);
        // The hip and the head both get local position (0, 1, 0), and the head is a child of the
        // hip.
        doll.Hip.transform.localPosition = doll.Head.transform.localPosition = Vector3.up;
        // One rigidbody is shared as both feet.
        doll.LeftFoot = doll.RightFoot = New<Rigidbody>(doll.Hip);
        doll.Health = health;
        doll.PuppetHeight = 3;
        doll.StandableFloor = 1 << Ground;
        doll.MoveTowardsAgentForceScale = 4;
        Host.EndScene();
        // Running 0.1 s lets the player spawn its cursor and rig before any test reads them.
        Run(0.1f);
    }

    [Fact]
    public void WalksByStickAlongTheCameraFacingTheCursor()
    {
        Build();
        // Holding the camera axis for one second turns the rig. The walk that follows is then
        // measured along the turned camera.
        Set(CameraHorizontal, 1);
        Run(1);
        Set(CameraHorizontal, 0);
        Point(0, 5);
        Set(MoveVertical, 1);
        Run(1);
        // Forward input along the turned camera moves the puppet mainly along +x, between 3.5 and
        // 4.1 units after one second.
        Assert.InRange(puppet.transform.position.x, 3.5f, 4.1f);
        Assert.Equal(1, reva.CursorInstance.transform.position.y, 3);
        var aim = reva.CursorInstance.transform.position - doll.Head.transform.position;
        aim.y = 0;
        Assert.InRange(Vector3.Angle(doll.Head.transform.forward, aim), 0, 10);
        // The rig trails the puppet by 0.1 to 0.9 units while the puppet walks.
        Assert.InRange(puppet.transform.position.x - Rig.transform.position.x, 0.1f, 0.9f);
        Set(MoveVertical, 0);
        var rest = Rig.transform.position.x;
        Run(0.5f);
        // Once input stops, the rig's x must stay put to 3 decimals over half a second.
        Assert.Equal(rest, Rig.transform.position.x, 3);
    }

    [Fact]
    public void TelekinesisPullsACrateUntilReleased()
    {
        Build();
        var crate = New<BoxCollider>(null, Crate).gameObject.AddComponent<Rigidbody>().gameObject.AddComponent<Pickupable>();
        crate.transform.position = new Vector3(3, 1, 0);
        crate.CanPickUp = true;
        // Point(3, 0) targets the crate at x 3: the mouse goes to 960 + 3 × 46.765, about 1100.3,
        // and stays at y 540.
        Point(3, 0);
        Run(0.1f);
        Set(GrabObject, 1);
        Run(0.1f);
        Assert.True(crate.IsPickedUp && Grabber.PickedUpObject == crate);
        Point(-3, 0);
        Run(0.5f);
        // Pointing at x -3 for 0.5 s drags the crate toward it. The range only requires it to have
        // passed x 2.
        Assert.InRange(crate.transform.position.x, -3, 2);
        Set(GrabObject, 0);
        Run(0.1f);
        Assert.Null(Grabber.PickedUpObject);
        Assert.False(crate.IsPickedUp);
    }

    [Fact]
    public void StickStopsWhenPausedBlockedOrBusy()
    {
        Build();
        Set(MoveVertical, 1);
        // Each entry switches one blocker on or off: a time pause under id 1, player input being
        // refused, or the puppet using a skill. Movement must stop while any one of them is on.
        foreach (var stop in new System.Action<bool>[]
        {
            on => { if (on) TimeManager.Instance.Pause(1); else TimeManager.Instance.Unpause(1); },
            on => GameManager.Instance.AcceptPlayerInput = !on,
            on => puppet.State.IsUsingSkill = on,
        })
        {
            Run(0.02f);
            Assert.Equal(1, doll.MoveDirection.z, 3);
            stop(true);
            Run(0.02f);
            Assert.Equal(Vector3.zero, doll.MoveDirection);
            // The blocker is cleared before the next one is tested, so the next loop starts by
            // checking that movement resumes.
            stop(false);
        }
    }

    [Fact]
    public void HeldMoveCameraTurnsAndZoomsWithinBounds()
    {
        // The tuple on the next line sets rotate speed 200, zoom speed 20 and a distance range of
        // 2 to 6.
        Build();
        (Rig.CameraSpeed, Rig.CameraZoomSpeed, Rig.CameraMinDistance, Rig.CameraMaxDistance) = (200, 20, 2, 6);
        Set(MoveCamera, 1);
        // The two inputs are flipped together, so each pass ends at opposite limits: pitch 85 with
        // z -6 (minus the max distance), then pitch 10 with z -2 (minus the min distance).
        foreach (var (v, pitch, z) in new[] { (-1, 85f, -6f), (1, 10f, -2f) })
        {
            Set(CursorVertical, v);
            Set(ChooseMinion, -v);
            Run(1);
            Assert.Equal(pitch, Rig.transform.eulerAngles.x, 2);
            Assert.Equal(z, Rig.Camera.transform.localPosition.z, 3);
        }
    }

    [Fact]
    public void GamepadMovesTheInterfaceCursorWithinItsCircle()
    {
        Build();
        var ui = PlayerUserInterfaceCursor.Instance;
        ui.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        ui.Speed = 10;
        var input = Rewired.ReInput.players.GetPlayer(0);
        // Making a fresh joystick the last-used device moves the interface cursor by stick rather
        // than by mouse.
        input.SetLastActiveController(input.AddJoystick());
        Set(CursorHorizontal, 1);
        Set(CursorVertical, 1);
        Run(0.1f);
        // At Speed 10, 0.1 s of full diagonal input moves the cursor 50 pixels on each axis from
        // (960, 540).
        Assert.Equal(new Vector2(1010, 590), ui.Position());
        Run(2);
        // The offset (381.838, 381.838) has length about 540, half of the 1080 height, so the
        // cursor stops on a circle of that radius around the center.
        Assert.InRange((ui.Position() - new Vector2(960, 540) - new Vector2(381.838f, 381.838f)).magnitude, 0, 0.01f);
    }

    [Fact]
    public void HoverablesHearEnterAndExitOnlyOverTheGameArea()
    {
        Build();
        // Hover checks are limited to the Crate layer so the ground never counts as a hover.
        reva.CursorInstance.HoverableMask = 1 << Crate;
        var box = New<BoxCollider>(null, Crate).gameObject.AddComponent<Hover>();
        box.transform.position = new Vector3(3, 1, 0);
        var ui = PlayerUserInterfaceCursor.Instance;
        // Counts are cumulative. Pointing at the box alone gives nothing until the game area is
        // entered, leaving the game area sends an exit, re-entering sends a second enter, and
        // moving off the box sends a second exit.
        foreach (var (step, enter, exit) in new (System.Action, int, int)[] {
            (() => Point(3, 0), 0, 0), (ui.StartHoverGamerArea, 1, 0), (ui.EndHoverGameArea, 1, 1), (ui.StartHoverGamerArea, 2, 1), (() => Point(-3, 0), 2, 2) })
        {
            step();
            Run(0.1f);
            Assert.Equal((enter, exit), (box.In, box.Out));
        }
    }

    /// <summary>
    /// Chests sit at y 1 and z 1 on the Item layer, within the 2-unit activation distance of the
    /// player. auto sets CanAutoLoot, and the returned Pickupable is what the grabber holds.
    /// </summary>
    static Pickupable Chest(IItem item, float x, bool auto = true)
    {
        var chest = New<BoxCollider>(null, Item).gameObject.AddComponent<ItemChest>();
        (chest.ContainingItem, chest.CanAutoLoot) = (item, auto);
        chest.transform.position = new Vector3(x, 1, 1);
        return chest.gameObject.AddComponent<Rigidbody>().gameObject.AddComponent<Pickupable>();
    }

    [Fact]
    public void ChestsAreTakenWhenDamagedOrHeldUsableAndNew()
    {
        Build();
        var heal = Asset<HealingItem>();
        heal.Healing = 30;
        var mine = Asset<EquipmentItem>();
        mine.EquipmentType = EquipmentType.PlayerOnly;
        var healing = Chest(heal, -1);
        var shelf = Chest(heal, -1.5f, false);
        var equipment = Chest(mine, 0);
        var same = Chest(mine, 0.5f);
        var minions = Chest(Asset<EquipmentItem>(), 1);
        Grabber.PickUp(minions);
        Run(0.1f);
        // At full health the healing chest is left alone, and minions stays because it is being
        // held.
        Assert.True(healing && equipment && minions);
        Grabber.Drop();
        puppet.Health.SetHealth(50);
        Run(0.1f);
        Assert.False(healing);
        // Health set to 50 plus the item's 30 healing gives 80.
        Assert.Equal(80, puppet.Health.CurrentHealth);
        Grabber.PickUp(equipment);
        Run(0.1f);
        Assert.False(equipment);
        // Holding a player-only equipment chest equips it and empties the grabber.
        Assert.Null(Grabber.PickedUpObject);
        Assert.Contains(mine, puppet.State.EquippedItems);
        Grabber.PickUp(same);
        Run(0.1f);
        // The second chest holds the same item, which is already equipped, so it stays. minions
        // stays after the earlier drop, and shelf stays because CanAutoLoot is false.
        Assert.True(same && minions && shelf);
    }

    /// <summary>
    /// Advances up to 300 steps of 0.02 s, checking done before each step. With circle, it moves
    /// around a radius-2 circle at the origin in 0.2-radian steps, about 31 steps per turn.
    /// Otherwise it moves along z 3 from x -4 in 0.2-unit steps.
    /// </summary>
    void Draw(bool circle, System.Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Point(circle ? 2 * (float)System.Math.Cos(i * 0.2f) : i * 0.2f - 4, circle ? 2 * (float)System.Math.Sin(i * 0.2f) : 3);
            Run(0.02f);
        }
    }

    [Fact]
    public void CirclesSummonTheNewestTwoOtherPathsCancel()
    {
        Build();
        MagicalWall first = null;
        for (int n = 0; n < 3; n++)
        {
            summoner.StartSummoning();
            Draw(true, () => !summoner.IsSummoning);
            // Keeps the wall from the first summon so the test can later check that it is gone.
            first = first ?? Object.FindObjectOfType<MagicalWall>();
        }
        var walls = Object.FindObjectsOfType<MagicalWall>();
        // After three summons, the first wall is destroyed and exactly two remain.
        Assert.False(first || walls.Length != 2);
        Run(2.1f);
        summoner.StartSummoning();
        Draw(true, () => summoner.PlaceholderEffectInstance.activeInHierarchy);
        // After the placeholder appears, a straight path must end summoning without a new wall or
        // an explosion.
        Draw(false, () => !summoner.IsSummoning);
        Assert.False(summoner.IsSummoning);
        Assert.Equal(walls, Object.FindObjectsOfType<MagicalWall>());
        Assert.Empty(Object.FindObjectsOfType<PhysicalExplosion>());
    }

    [Fact]
    public void HeldGrabOnTheGroundSummonsACircleAtItsMiddleNotALine()
    {
        Build();
        foreach (var circle in new[] { false, true })
        {
            // Point(2, 0) is on bare ground, so the held grab starts summoning instead of picking
            // something up.
            Point(2, 0);
            Set(GrabObject, 1);
            Run(0.02f);
            Draw(circle, () => !summoner.IsSummoning);
            Set(GrabObject, 0);
            Run(0.1f);
            var wall = Object.FindObjectOfType<MagicalWall>();
            // Only the circle pass must leave a wall within 1 unit of its center at the origin.
            // The line pass must leave none there.
            Assert.Equal(circle, wall && new Vector2(wall.transform.position.x, wall.transform.position.z).magnitude < 1);
        }
    }
}
