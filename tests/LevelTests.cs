/*
 * Tests the level life cycle on the World test host. It covers a map loading and spawning its
 * contents before play starts, a goal zone winning the level, the rules for winning and losing,
 * reloading scenes for a chosen scenario, and pause handles on TimeManager. Map builds the
 * managers, loading screen, a Rare chest prefab, a leveled soul and a depth-3 tile holding a
 * puppet spawn point, plus an item spawn point. It returns the root, which each test activates
 * when its own setup is done.
 */
using System.Collections.Generic;
using DunGen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : World
{
    Scenario scenario;
    PuppetSpawnPoint spawn;
    LoadingScreen screen;
    GameStateChanger changer;

    static GameObject Prefab(GameObject go)
    {
        // Turns a built object into a prefab asset, activates it and returns it.
        return Activate(Host.MakeAsset(go));
    }

    // the managers, a loading screen and a map with a puppet spawn point on a dungeon tile and an item spawn point
    GameObject Map()
    {
        var managers = Make("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<EventManager>();
        managers.AddComponent<GUIManager>();
        managers.AddComponent<TimeManager>();
        managers.AddComponent<GamePersistentStateManager>();
        changer = managers.AddComponent<GameStateChanger>();
        screen = Make("Loading", managers.transform).AddComponent<LoadingScreen>();
        screen.Panel = Make("Panel", screen.transform);
        screen.Subtext = screen.gameObject.AddComponent<Text>();
        var chest = Make("Chest");
        chest.AddComponent<ItemChest>();
        chest.AddComponent<Pickupable>();
        var body = Make("Body");
        body.AddComponent<BoxCollider>();
        var shallow = Asset<Soul>();
        var deep = Asset<Soul>();
        shallow.Body = deep.Body = body.AddComponent<Puppet>();
        Prefab(body);
        deep.Name = "Bonehead";
        var soul = Asset<LeveledSoul>();
        // The deep soul needs level 4. With IncreaseLevelPerDepth on a depth-3 tile and a cap of
        // 4, the spawn point reaches that level, so the spawned name is Bonehead.
        soul.Souls = new[] { new LeveledSoulItem { Soul = shallow }, new LeveledSoulItem { Soul = deep, RequiredLevel = 4 } };
        var puppets = managers.AddComponent<PuppetManager>();
        puppets.ItemChests = new Dictionary<ItemRarity, ItemChest>();
        // The item spawned on this map is Rare, so only a Rare chest prefab is registered.
        puppets.ItemChests[ItemRarity.Rare] = Prefab(chest).GetComponent<ItemChest>();
        (scenario = Asset<Scenario>()).MaxItemLevel = 4;
        managers.AddComponent<MapData>().Scenario = scenario;
        var tile = Make("Tile", managers.transform).AddComponent<Tile>();
        tile.Placement.PathDepth = 3;
        spawn = Make("Spawn", tile.transform).AddComponent<PuppetSpawnPoint>();
        spawn.soul = soul;
        spawn.player = Asset<Faction>();
        spawn.IncreaseLevelPerDepth = true;
        var item = Asset<EquipmentItem>();
        item.Rarity = ItemRarity.Rare;
        item.Name = "Bone";
        Make("Item", managers.transform).AddComponent<ItemSpawnPoint>().ItemToSpawn = item;
        return managers;
    }

    [Fact]
    public void TheMapSpawnsEverythingThenTheLevelPlays()
    {
        var map = Map();
        Activate(map);
        // The map starts in Loading and switches to Playing only after a frame has run.
        Assert.Equal(GameManager.GameState.Loading, GameManager.Instance.State);
        Run(0.1f);
        Assert.Equal(GameManager.GameState.Playing, GameManager.Instance.State);
        Assert.True(GameManager.Instance.AcceptPlayerInput);
        // MaxDepth matches the tile's PathDepth of 3.
        Assert.Equal(3, MapData.Instance.MaxDepth);
        Assert.Equal("Bonehead", spawn.SpawnedCharacter.Name);
        Assert.Equal("Bone", Object.FindObjectOfType<ItemChest>().ContainingItem.Name);
        Assert.False(screen.Panel.activeInHierarchy);
    }

    [Fact]
    public void RevaInTheGoalZoneWinsTheLevelOnce()
    {
        var map = Map();
        var zone = Make("Goal", map.transform);
        // The zone is centred at the origin and reaches one unit each way. Reva's unit box at x =
        // 2.2 lies outside it, and at x = 0.5 inside.
        zone.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var trigger = zone.AddComponent<PlayerTriggerZone>();
        // Bit 9 matches the layer Reva is put on.
        trigger.ObjectMask = 1 << 9;
        int reached = 0;
        trigger.OnReachedGoalWeight.AddListener(() => reached++);
        trigger.OnReachedGoalWeight.AddListener(changer.WinGame);
        var reva = Make("Reva", map.transform);
        reva.layer = 9;
        reva.AddComponent<BoxCollider>();
        reva.AddComponent<PlayerController>().enabled = false;
        reva.transform.position = new Vector3(2.2f, 0, 0);
        Activate(map);
        Run(0.5f);
        Assert.Equal(0, reached);
        reva.transform.position = new Vector3(0.5f, 0, 0);
        Run(0.5f);
        // Staying inside for half a second raises the event only once.
        Assert.Equal(1, reached);
        Assert.Equal(GameManager.GameState.Won, GameManager.Instance.State);
        // Winning marks the scenario as completed in the saved game.
        Assert.True(GamePersistentStateManager.Instance.SavedGame.IsCompleted(scenario));
    }

    [Fact]
    public void WinningOrLosingNeedsAPlayingLevel()
    {
        Activate(Map());
        // WinGame throws while the state is still Loading. Once the state is Lost, both WinGame
        // and Defeated throw too.
        Assert.Throws<System.Exception>(() => changer.WinGame());
        Run(0.1f);
        changer.Defeated();
        Assert.Equal(GameManager.GameState.Lost, GameManager.Instance.State);
        Assert.Throws<System.Exception>(() => changer.WinGame());
        Assert.Throws<System.Exception>(() => changer.Defeated());
    }

    [Fact]
    public void LeavingAPlayingLevelNeedsNoListener()
    {
        Activate(Map());
        Run(0.1f);
        // Destroying GameManager during play must let the next frames run without an exception.
        Object.Destroy(GameManager.Instance);
        Run(0.1f);
    }

    [Fact]
    public void LoadingAScenarioRebuildsTheMainScenesThenItsMap()
    {
        var ui = Make("LoadingUI");
        var loading = ui.AddComponent<LoadingScreen>();
        loading.Panel = Make("Panel", ui.transform);
        loading.Subtext = ui.AddComponent<Text>();
        var data = Asset<SceneLoaderData>();
        data.LoadingScreenUI = Prefab(ui);
        data.AlwaysLoaded = "Always";
        data.MainScenes = new[] { "Managers", "UI" };
        var scenario = Asset<Scenario>();
        scenario.ScenarioID = 4;
        scenario.MapScene = "Crypt";
        var scenarios = Asset<ScenarioManagerData>();
        scenarios.Scenarios = scenarios.StartUnlockedScenarios = new[] { scenario };
        int loaded = 0;
        System.Action loader = () =>
        {
            var sceneLoader = new GameObject("Loader").AddComponent<SceneLoader>();
            sceneLoader.SceneLoaderData = data;
            sceneLoader.OnLoaded.AddListener(() => loaded++);
        };
        // Registered scenes build their objects when loaded. Managers and Crypt each create a
        // SceneLoader through loader, and every loader adds its OnLoaded calls to loaded.
        Host.RegisterScene("Always", () => { });
        Host.RegisterScene("UI", () => { });
        Host.RegisterScene("Managers", () =>
        {
            loader();
            var go = new GameObject("Managers");
            go.AddComponent<GameManager>();
            go.AddComponent<EventManager>();
            go.AddComponent<ScenarioManager>().Data = scenarios;
            go.AddComponent<GamePersistentStateManager>();
        });
        Host.RegisterScene("Menu", () =>
        {
            new GameObject("Play").AddComponent<LoadScenario>().Scenario = scenario;
        });
        Host.RegisterScene("Crypt", () =>
        {
            loader();
            new GameObject("Map").AddComponent<MapData>().Scenario = scenario;
        });
        SceneManager.LoadScene("Managers");
        SceneManager.LoadScene("UI", LoadSceneMode.Additive);
        SceneManager.LoadScene("Menu", LoadSceneMode.Additive);
        Run(0.1f);
        var steps = new List<string>();
        // The handler is hooked only after the first load, so steps records just the reload that
        // LoadScenario starts.
        SceneManager.sceneLoaded += (scene, mode) => steps.Add(scene.name + " " + mode);
        var screen = Object.FindObjectOfType<LoadingScreen>();
        // texts starts with an empty entry so each frame adds the subtext only when it changes.
        var texts = new List<string> { "" };
        Object.FindObjectOfType<LoadScenario>().Load();
        Assert.True(screen.Panel.activeInHierarchy);
        for (int frame = 0; frame < 10; frame++)
        {
            Host.Step(0.02f);
            if (texts[texts.Count - 1] != screen.Subtext.text)
                texts.Add(screen.Subtext.text);
        }
        // Three loaders were made, for the first Managers load, its reload and Crypt, and only one
        // of them remains.
        Assert.Equal(3, loaded);
        Assert.Single(Object.FindObjectsOfType<SceneLoader>());
        // The reload replaces everything with Managers, then adds UI and the scenario's Crypt map;
        // the Always scene and the menu are not loaded again.
        Assert.Equal(new[] { "Managers Single", "UI Additive", "Crypt Additive" }, steps);
        // The loading subtext names each scene in turn.
        Assert.Equal(new[] { "", "Managers", "UI", "Crypt" }, texts);
        Assert.Equal("Crypt", SceneManager.GetActiveScene().name);
        Assert.Equal(scenario, GamePersistentStateManager.Instance.SavedGame.LastPlayedScenario);
        Assert.Equal(GameManager.GameState.Playing, GameManager.Instance.State);
        Assert.False(screen.Panel.activeInHierarchy);
    }

    [Fact]
    public void PauseHandlesHoldTimeUntilTheLastIsReleased()
    {
        var time = Activate(Make("Time")).AddComponent<TimeManager>();
        // Pausing twice with handle 1 counts once: a single Unpause(1) releases it, and time stays
        // paused only while handle 2 is held.
        time.Pause(1);
        time.Pause(1);
        time.Pause(2);
        Assert.True(Time.timeScale < 0.001f);
        time.Unpause(1);
        Assert.True(time.IsPaused);
        time.Unpause(2);
        Assert.False(time.IsPaused);
        Assert.Equal(1f, Time.timeScale);
        time.Pause(3);
        // Destroying the TimeManager while handle 3 still pauses restores the time scale to 1.
        Object.Destroy(time);
        Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
    }
}
