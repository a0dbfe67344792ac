/*
 * Tests that the game's progress is saved and read back. Each save test builds a manager object
 * for a map of the first of three scenarios, activates it, and checks the state held by
 * GamePersistentStateManager.Instance or by a separate manager built through Reloaded. The
 * constructor sets up the shared assets: first unlocks second and hidden, hidden is excluded from
 * the build, and only first starts unlocked. The last test checks that OptionManager pushes a
 * volume into an AudioMixer and keeps it across a restart, but not the exhibition flag.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class SaveTests : World
{
    Scenario first, second, hidden;
    ScenarioManagerData data;
    EquipmentItem sword;
    Faction player;

    public SaveTests()
    {
        first = Scenario(1);
        second = Scenario(2);
        hidden = Scenario(3);
        hidden.IsIncludedInBuild = false;
        // Finishing first makes both others followers; the unlock test relies on hidden staying
        // locked because of the build flag set above.
        first.UnlockAfterLevel = new[] { second, hidden };
        data = Asset<ScenarioManagerData>();
        data.Scenarios = new[] { first, second, hidden };
        data.StartUnlockedScenarios = new[] { first };
        sword = Asset<EquipmentItem>();
        sword.name = "Sword";
        player = Asset<Faction>();
    }

    Scenario Scenario(int id)
    {
        var scenario = Asset<Scenario>();
        scenario.ScenarioID = id;
        return scenario;
    }

    // the managers of a map of the first scenario
    GameObject Managers()
    {
        // The object is returned without activating it, so callers can add puppets under it before
        // Activate. MapData names first as this map's scenario, which the tests expect to see as
        // completed or last played.
        var go = Make("Managers");
        go.AddComponent<GameManager>();
        go.AddComponent<EventManager>().PlayerFaction = player;
        go.AddComponent<GUIManager>();
        go.AddComponent<ScenarioManager>().Data = data;
        go.AddComponent<GamePersistentStateManager>();
        go.AddComponent<MapData>().Scenario = first;
        var screen = Make("Loading", go.transform).AddComponent<LoadingScreen>();
        screen.Panel = Make("Panel", screen.transform);
        return go;
    }

    Puppet Puppet(GameObject parent, Faction faction)
    {
        // The puppet is made a child of parent so that it is activated together with the managers;
        // its name "Reva" is what the saved soul check expects.
        var go = Make("Reva", parent.transform);
        go.AddComponent<BoxCollider>();
        var puppet = go.AddComponent<Puppet>();
        puppet.OwningPlayer = faction;
        puppet.Name = "Reva";
        return puppet;
    }

    static GamePersistentStateManager.GamePersistanceState Reloaded()
    {
        // Builds and activates a second GamePersistentStateManager on its own object and returns
        // its state, which the tests use to check what a new manager reads back.
        return Activate(Make("Reload")).AddComponent<GamePersistentStateManager>().SavedGame;
    }

    [Fact]
    public void WinningWritesTheSaveThatANewManagerReadsBack()
    {
        var managers = Managers();
        var reva = Puppet(managers, player);
        // "reva" is the handle under which the soul's name and items are expected in SavedSouls.
        reva.gameObject.AddComponent<SavePuppetSoul>().Handle = "reva";
        Activate(managers);
        Run(0.1f);
        reva.AddItem(sword);
        // UnlockedScenarios is expected to hold just hidden: the unlock of second that follows
        // from completing first is not stored there.
        GamePersistentStateManager.Instance.SetScenarioUnlocked(hidden);
        // WinGame is expected to complete the map's scenario, first, and to write the save that
        // Reloaded then reads.
        managers.AddComponent<GameStateChanger>().WinGame();
        var saved = Reloaded();
        Assert.True(saved.IsCompleted(first));
        Assert.Equal(new IItem[] { sword }, saved.FoundItems);
        Assert.Equal("Reva", saved.SavedSouls["reva"].Name);
        Assert.Equal(new IItem[] { sword }, saved.SavedSouls["reva"].Items);
        Assert.Equal(new[] { hidden }, saved.UnlockedScenarios);
    }

    [Fact]
    public void WithoutAFileOrALastScenarioTheGameStartsFresh()
    {
        Activate(Managers());
        // With no save file and no last played scenario the state has no results and a null
        // LastPlayedScenario; Save then stores the map's scenario, first, as last played.
        var fresh = GamePersistentStateManager.Instance.SavedGame;
        Assert.Empty(fresh.ScenarioResult);
        Assert.Null(fresh.LastPlayedScenario);
        GamePersistentStateManager.Instance.Save();
        Assert.Equal(first, Reloaded().LastPlayedScenario);
    }

    [Fact]
    public void OnlyThePlayersFactionFindsItems()
    {
        var managers = Managers();
        var enemy = Puppet(managers, Asset<Faction>());
        Activate(managers);
        Run(0.1f);
        // The enemy belongs to a new faction, not the EventManager's PlayerFaction, so picking up
        // the sword leaves FoundItems empty.
        enemy.AddItem(sword);
        Assert.Empty(GamePersistentStateManager.Instance.SavedGame.FoundItems);
    }

    [Fact]
    public void FinishedScenariosUnlockTheirFollowersInTheBuild()
    {
        Activate(Managers());
        var scenarios = ScenarioManager.Instance;
        var saves = GamePersistentStateManager.Instance;
        Assert.Equal(new[] { first }, scenarios.GetAllUnlockedScenarios(saves.SavedGame));
        Assert.False(scenarios.IsUnlocked(second));
        // Finishing first twice still counts as one finished scenario, as the Assert.Single below
        // shows.
        saves.FinishedLevel(first);
        saves.FinishedLevel(first);
        Assert.Single(scenarios.FinishedScenarios(saves.SavedGame));
        Assert.True(scenarios.IsCompleted(first));
        Assert.True(scenarios.IsUnlocked(second));
        // second is unlocked through first, but hidden stays locked because it is not in the
        // build, until SetScenarioUnlocked marks it.
        Assert.False(scenarios.IsUnlocked(hidden));
        saves.SetScenarioUnlocked(hidden);
        Assert.True(scenarios.IsUnlocked(hidden));
    }

    [Fact]
    public void SettingsReachTheMixerAndSurviveARestartWithoutTheShowcaseFlag()
    {
        var mixer = new AudioMixer();
        var go = Make("Options");
        go.AddComponent<OptionManager>().MasterMixer = mixer;
        Activate(go);
        var options = OptionManager.Instance;
        OptionManager.Settings heard = null;
        // The handler is attached before time advances, so it is expected to receive the settings
        // the manager pushes at startup.
        options.OnSettingsChanged += s => heard = s;
        Run(0.1f);
        Assert.NotNull(heard);
        // ExhibitionMode is set directly on the current settings object; after the restart it is
        // expected back at false while the music volume of -20 is kept.
        options.GetCurrentSettings().ExhibitionMode = true;
        options.SetMusicVolume(-20);
        float volume;
        Assert.True(mixer.GetFloat("MusicVolume", out volume));
        Assert.Equal(-20, volume);
        // The second OptionManager below uses the same mixer after the first is destroyed, and its
        // settings are expected to carry the -20 stored by the first.
        Object.Destroy(go);
        Run(0.1f);
        var again = Make("Options");
        again.AddComponent<OptionManager>().MasterMixer = mixer;
        Activate(again);
        Assert.Equal(-20, OptionManager.Instance.GetCurrentSettings().MusicVolume);
        Assert.False(OptionManager.Instance.GetCurrentSettings().ExhibitionMode);
        // ResetSettings is expected to write MusicVolume 0 back into the mixer.
        OptionManager.Instance.ResetSettings();
        Assert.True(mixer.GetFloat("MusicVolume", out volume));
        Assert.Equal(0, volume);
    }
}
