/*
 * Tests the game's sounds, game sessions, Discord presence and performance reports by building
 * small scenes, stepping the loop and checking the objects, presence fields and analytics events
 * that result. Effect and Level build the shared setup: an AudioManager with a sound prefab and a
 * sample effect, and a map whose MapData carries scenario 7, "Crypt", next to a PerformanceManager
 * taking four samples. The tests find objects by type, so they rely on each test starting from a
 * reset world.
 */
using System.Reflection;
using DiscordRPC;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using Xunit;

public class SoundTests : World
{
    /// <summary>
    /// The prefab gets its components while inactive and is only then made an asset and activated.
    /// The new AudioManager's soundBase is its SoundObject.
    /// </summary>
    static AudioManager.SoundEffect Effect(AudioClip clip)
    {
        var prefab = Make("Sound");
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<SoundObject>();
        Host.MakeAsset(prefab).SetActive(true);
        Activate(Make("Audio")).AddComponent<AudioManager>().soundBase = prefab.GetComponent<SoundObject>();
        return new AudioManager.SoundEffect { source = clip, pitch = 2, volume = 0.5f, pitchVariance = 0.1f, volumeVariance = 0.2f, priority = 7, delay = 0.3f };
    }

    /// <summary>
    /// MapData.Instance is read straight after AddComponent, so the map is activated before its
    /// components are added. The PerformanceManager is activated only after its sample count and
    /// report time are set.
    /// </summary>
    static PerformanceManager Level(float reportTime)
    {
        var go = Activate(Make("Map"));
        go.AddComponent<EventManager>();
        go.AddComponent<GameManager>();
        go.AddComponent<GUIManager>();
        go.AddComponent<LoadingScreen>().Panel = Make("Panel");
        go.AddComponent<MapData>().Scenario = Asset<Scenario>();
        (MapData.Instance.Scenario.ScenarioID, MapData.Instance.Scenario.ScenarioName) = (7, "Crypt");
        var performance = Make("Performance").AddComponent<PerformanceManager>();
        (performance.SamplesToTake, performance.ReportTime) = (4, reportTime);
        Activate(performance.gameObject);
        return performance;
    }

    [Fact]
    public void SoundPlaysAtItsPlaceWithItsSettingsAndGoesAfterTheClip()
    {
        var effect = Effect(AudioClip.Create("boom", 1));
        effect.group = new AudioMixerGroup();
        var horn = Make("Horn");
        horn.transform.position = Vector3.one;
        horn.AddComponent<SoundOnEnable>().sound = effect;
        Activate(horn);

        var sound = Object.FindObjectOfType<SoundObject>();
        var source = sound.GetComponent<AudioSource>();
        // The sound is named "Sound: " plus the clip name, sits at the horn's position and takes
        // the effect's priority and mixer group.
        Assert.Equal(("Sound: boom", Vector3.one, 7, effect.group), (sound.name, sound.transform.position, source.priority, source.outputAudioMixerGroup));
        // The ranges treat each variance as a fraction of its base: 2 × (1 ± 0.1) gives 1.8 to
        // 2.2, and 0.5 × (1 ± 0.2) gives 0.4 to 0.6.
        Assert.InRange(source.pitch, 1.8f, 2.2f);
        Assert.InRange(source.volume, 0.4f, 0.6f);
        Assert.Equal((effect.source, 0.3f), Assert.Single(source.Played));
        // Treating the clip as one second long, it plays for 1/pitch seconds after the 0.3 s
        // delay. The checks fall 0.05 s before and 0.05 s after that end.
        Host.Run(1 / source.pitch + 0.25f, 0.01f);
        Assert.True(sound);
        Host.Run(0.1f, 0.01f);
        Assert.False(sound);
    }

    [Fact]
    public void SpawnSoundPlaysOnceAtStartAttachedOrInPlace()
    {
        var effect = Effect(AudioClip.Create("hum", 9));
        var (carrier, spot) = (Make("Carrier"), Make("Spot"));
        spot.transform.position = Vector3.one;
        foreach (var go in new[] { carrier, spot })
            go.AddComponent<SoundWhenSpawn>().Sound = effect;
        carrier.GetComponent<SoundWhenSpawn>().AttachToMe = true;
        Activate(carrier);
        Activate(spot);
        // Activation alone spawns nothing; the sounds appear only once the loop runs.
        Assert.Empty(Object.FindObjectsOfType<SoundObject>());
        Run(1);
        var sounds = Object.FindObjectsOfType<SoundObject>();
        Assert.Equal(2, sounds.Length);
        Assert.Single(sounds, s => s.transform.parent == carrier.transform);
        Assert.Single(sounds, s => !s.transform.parent && s.transform.position.Equals(Vector3.one));
    }

    [Fact]
    public void FirstGameSessionOutlivesSceneLoadsLaterOnesRemoveThemselves()
    {
        var first = Activate(Make("Session")).AddComponent<GameSession>();
        GameObject later = null;
        // The builder runs when "Next" loads and records the second session's object so the test
        // can inspect it.
        Host.RegisterScene("Next", () => (later = new GameObject("Later")).AddComponent<GameSession>());
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        Run(0.1f);
        Assert.True(first && later);
        Assert.Same(first, GameSession.Instance);
        // The later object survives, but its GameSession component is removed.
        Assert.False(later.GetComponent<GameSession>());
    }

    [Fact]
    public void NoClipPlaysNothing()
    {
        var effect = Effect(null);
        AudioManager.Instance.Play(effect, Vector3.zero);
        Assert.Empty(Object.FindObjectsOfType<SoundObject>());
    }

    [Fact]
    public void DiscordShowsTheScenarioAndThePlayersRareDeeds()
    {
        Level(300);
        var (player, enemy, named, random) = (Asset<Faction>(), Asset<Faction>(), Asset<Soul>(), Asset<Soul>());
        (random.RandomName, random.name) = (true, "Rex");
        var discord = Make("Discord");
        discord.AddComponent<DiscordController>().ApplicationID = "1";
        discord.AddComponent<DiscordIntegration>().PlayerFaction = player;
        Activate(discord);
        // The client is a non-public field, so it is read by reflection at each call.
        var presence = () => ((DiscordRpcClient)typeof(DiscordController).GetField("Client", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DiscordController.Instance)).CurrentPresence;
        Puppet Spawn(Faction f, Soul soul)
        {
            var puppet = Make("Puppet").AddComponent<Puppet>();
            (puppet.OwningPlayer, puppet.Soul, puppet.Name) = (f, soul, soul.name);
            return puppet;
        }
        void Kill(Puppet killer, Soul soul) => EventManager.Instance.BroadcastPuppetKilled(Spawn(enemy, soul), new DamagePayload { Source = killer }, 1);
        void Find(Puppet finder, ItemRarity rarity)
        {
            var item = Asset<HealingItem>();
            (item.Rarity, item.Name) = (rarity, rarity.ToString());
            EventManager.Instance.BroadcastItemFound(item, finder);
        }
        var (hero, foe) = (Spawn(player, named), Spawn(enemy, named));

        // The scenario name reaches the presence State between 0.45 s and 0.55 s.
        Run(0.45f);
        Assert.Null(presence()?.State);
        Run(0.1f);
        Assert.Equal("Crypt", presence().State);
        Kill(hero, random);
        Kill(hero, named);
        Kill(foe, random);
        Find(hero, ItemRarity.Common);
        Find(foe, ItemRarity.Legendary);
        // Of the five events, only the player's kill of the random-named soul changed Details. The
        // player's kill of the other soul, the enemy's kill, the common find and the enemy's
        // legendary find all left it alone.
        Assert.Equal("Killed Rex", presence().Details);
        Find(hero, ItemRarity.Epic);
        Assert.Equal("Found Epic", presence().Details);
        Object.Destroy(discord.GetComponent<DiscordIntegration>());
        // Destroy takes effect only after the loop steps, so the later Rare find must leave
        // Details alone.
        Run(0.1f);
        Find(hero, ItemRarity.Rare);
        Assert.Equal("Found Epic", presence().Details);
    }

    [Fact]
    public void FrameRateAveragesUnscaledFramesOverTheSamples()
    {
        var performance = Level(300);
        Time.timeScale = 0.5f;
        Host.Run(0.04f, 0.02f);
        // A 0.02 s frame is 50 fps. The average of 25 equals (50 + 50) / 4, two frames over four
        // samples. Four 0.04 s frames then give 25 each.
        Assert.Equal(50f, performance.CurrentFPS, 2);
        Assert.Equal(25f, performance.AverageFPS, 2);
        Host.Run(0.16f, 0.04f);
        Assert.Equal(25f, performance.AverageFPS, 2);
    }

    [Fact]
    public void PerformanceReportsEveryReportTimeAndOnDestroyWithTheScenarioOnceRead()
    {
        // With a 0.6 s report time, reports go out at 0.6 s and 1.2 s, and a third goes out when
        // the object is destroyed at 1.3 s.
        Object.Destroy(Level(0.6f), 1.3f);
        Run(1.4f);

        var reports = Analytics.SentEvents.FindAll(e => e.Key == "Performance Report").ConvertAll(e => e.Value);
        Assert.Equal(3, reports.Count);
        // The first report goes out before the scenario is read, so only the later two carry its
        // ID.
        Assert.False(reports[0].ContainsKey("Scenario ID"));
        Assert.Equal((7, 7), (reports[1]["Scenario ID"], reports[2]["Scenario ID"]));
        Assert.Equal(50f, (float)reports[1]["Average Framerate"], 2);
        Assert.Equal(QualitySettings.names[QualitySettings.GetQualityLevel()], reports[1]["Quality Setting"]);
        Assert.Equal(SystemInfo.systemMemorySize, reports[1]["System memory"]);
    }
}
