/*
 * Keeps the player's progress and stores it as JSON in the persistent data folder. That progress
 * covers scenario results, found items, saved souls, unlocked scenarios and the last played
 * scenario. GamePersistanceState holds it at runtime with lists, sets, a dictionary and Scenario
 * references. GamePersistanceStateSerialized flattens it for JsonUtility into arrays, item strings
 * and scenario IDs, and each class has a constructor that builds it from the other. Awake loads
 * the file and Start subscribes to level-won and item-found events. The state is written when a
 * level is won and when the component is destroyed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GamePersistentStateManager : MonoBehaviour
{
    /// <summary>
    /// Marked serializable so JsonUtility can write it as an element of the ScenarioResults array.
    /// </summary>
    [Serializable]
    public class ScenarioResult
    {
        public int ScenarioID;
        public float TimeTaken;
    }

    [Serializable]
    public class SavedSoulDataSerialized
    {
        public string Handle;
        public string[] Items;
        public string Name;

        /// <summary>
        /// Items become strings through IItem.ToStringArray; the SavedSoulData constructor that
        /// takes this class turns them back with IItem.FillWithItems.
        /// </summary>
        public SavedSoulDataSerialized(SavedSoulData soul)
        {
            Handle = soul.Handle;
            Name = soul.Name;
            Items = IItem.ToStringArray(soul.Items);
        }

    }

    /// <summary>
    /// Runtime form of a soul, stored in SavedSouls under its Handle.
    /// </summary>
    public class SavedSoulData
    {
        public string Handle;
        public List<IItem> Items;
        public string Name;

        public SavedSoulData(SavedSoulDataSerialized state) {
            Handle = state.Handle;
            Name = state.Name;
            Items = new List<IItem>();

            IItem.FillWithItems(Items, state.Items);
        }
        /// <summary>
        /// Only the puppet's equipped items are captured, and the given Handle becomes the soul's
        /// key in SavedSouls.
        /// </summary>
        public SavedSoulData(Puppet puppet, string Handle)
        {
            this.Handle = Handle;
            Name = puppet.Name;
            Items = new List<IItem>();

            foreach (EquipmentItem Item in puppet.State.EquippedItems)
            {
                Items.Add(Item);
            }
        }
    }

    /// <summary>
    /// Mirror of GamePersistanceState in a JSON-friendly shape: scenarios as IDs, items as strings,
    /// and the soul dictionary as an array.
    /// </summary>
    public class GamePersistanceStateSerialized
    {

        public GamePersistanceStateSerialized(GamePersistanceState state)
        {
            ScenarioResults = state.ScenarioResult.ToArray();
            FoundItems = IItem.ToStringArray(state.FoundItems);
            // The array is sized to the dictionary count and filled by a running index; each entry
            // carries its Handle so the dictionary can be rebuilt on load.
            SavedSouls = new SavedSoulDataSerialized[state.SavedSouls.Count];
            
            int Index = 0;
            foreach (SavedSoulData soul in state.SavedSouls.Values)
            {
                SavedSouls[Index++] = new SavedSoulDataSerialized(soul);
            }

            // When no last played scenario is set, ID 0 is written.
            if (state.LastPlayedScenario)
            {
                LastPlayedScenario = state.LastPlayedScenario.ScenarioID;
            }
            else
            {
                LastPlayedScenario = 0;
            }

            UnlockedScenarios = new int[state.UnlockedScenarios.Count];
            Index = 0;

            foreach (Scenario scenario in state.UnlockedScenarios)
            {
                UnlockedScenarios[Index++] = scenario.ScenarioID;
            }
        }

        public ScenarioResult[] ScenarioResults;
        public string[] FoundItems;
        public SavedSoulDataSerialized[] SavedSouls;
        public int[] UnlockedScenarios;
        public int LastPlayedScenario;
    }

    public class GamePersistanceState
    {
        /// <summary>
        /// New-game state: every collection is empty and LastPlayedScenario stays null.
        /// </summary>
        public GamePersistanceState() {
            ScenarioResult = new List<ScenarioResult>();
            FoundItems = new HashSet<IItem>();
            SavedSouls = new Dictionary<string, SavedSoulData>();
            UnlockedScenarios = new HashSet<Scenario>();
        }

        /// <summary>
        /// Scenarios are looked up by ID through ScenarioManager.Instance, so that manager and its
        /// Data must be ready before Load runs.
        /// </summary>
        public GamePersistanceState(GamePersistanceStateSerialized serialized)
        {
            LastPlayedScenario = ScenarioManager.Instance.Data.GetScenario(serialized.LastPlayedScenario);
            // If the saved ID resolves to no scenario, the first start-unlocked scenario is used,
            // so StartUnlockedScenarios needs at least one entry.
            if (!LastPlayedScenario)
            {
                LastPlayedScenario = ScenarioManager.Instance.Data.StartUnlockedScenarios[0];
            }

            UnlockedScenarios = new HashSet<Scenario>();
            foreach (int ScenarioID in serialized.UnlockedScenarios)
            {
                UnlockedScenarios.Add(ScenarioManager.Instance.Data.GetScenario(ScenarioID));
            }
            
            ScenarioResult = new List<ScenarioResult>();
            FoundItems = new HashSet<IItem>();
            IItem.FillWithItems(FoundItems, serialized.FoundItems);
            if (serialized.ScenarioResults != null)
            {
                foreach (ScenarioResult res in serialized.ScenarioResults)
                {
                    ScenarioResult.Add(res);
                }
            }
            SavedSouls = new Dictionary<string, SavedSoulData>();
            if (serialized.SavedSouls != null)
            {
                foreach (SavedSoulDataSerialized souldata in serialized.SavedSouls)
                {
                    // Dictionary.Add throws on a repeated Handle, so a file that lists the same
                    // handle twice fails to load.
                    SavedSouls.Add(souldata.Handle, new SavedSoulData(souldata));
                }
            }
        }

        public List<ScenarioResult> ScenarioResult;
        public HashSet<IItem> FoundItems;
        public Dictionary<string, SavedSoulData> SavedSouls;
        public Scenario LastPlayedScenario;
        public HashSet<Scenario> UnlockedScenarios;


        /// <summary>
        /// Linear scan: a scenario counts as completed if any result carries its ID, so repeated
        /// wins add entries without changing the answer.
        /// </summary>
        public bool IsCompleted(Scenario scenario)
        {
            foreach (ScenarioResult res in ScenarioResult)
            {
                if (res.ScenarioID == scenario.ScenarioID)
                {
                    return true;
                }
            }
            return false;
        }

        public void SaveSoul(SavedSoulData soulData)
        {
            // Indexer assignment replaces a soul that has the same Handle instead of throwing.
            SavedSouls[soulData.Handle] = soulData;
        }
    }


    public static string gameDataFileName = "save.sav";
    public static GamePersistentStateManager Instance;

    public GamePersistentStateManager.GamePersistanceState SavedGame { get; private set; }

    /// <summary>
    /// Loading in Awake lets components that run later, in their Start methods, read SavedGame.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        SavedGame = Load();
    }

    public void Start()
    {
        // Subscribing in Start relies on GameManager.Instance and EventManager.Instance being set
        // by then.
        GameManager.Instance.OnLevelWon += LevelWon;
        EventManager.Instance.OnItemFound += ItemFound;
    }

    private void ItemFound(IItem item, Puppet Puppet)
    {
        // Only items found by the player's own faction are recorded.
        if (Puppet.OwningPlayer == EventManager.Instance.PlayerFaction)
        {
            FoundItem(item);
        }
    }

    private void LevelWon()
    {
        FinishedLevel(MapData.Instance.Scenario);
    }

    public void OnDestroy()
    {
        // Found items, souls and unlocks are written only here or by a later level win, because
        // those methods do not save.
        Save();

        GameManager.Instance.OnLevelWon -= LevelWon;
        EventManager.Instance.OnItemFound -= ItemFound;
    }

    public void Save()
    {
        Debug.Log("Save to file: " + FilePath);

        // The whole state is flattened and written again each time, replacing the previous file.
        string json = JsonUtility.ToJson(new GamePersistentStateManager.GamePersistanceStateSerialized(SavedGame));
        File.WriteAllText(FilePath, json);

        Debug.Log("Saved: "+json);
    }

    public static string FilePath { get { return Path.Combine(Application.persistentDataPath, gameDataFileName); } }

    public GamePersistentStateManager.GamePersistanceState Load()
    {
        // With no file a new empty state is returned; read or parse errors are not caught and
        // propagate from Awake.
        if (File.Exists(FilePath))
        {
            Debug.Log("Load save file: " + FilePath);

            var json = File.ReadAllText(FilePath);

            var serialized = JsonUtility.FromJson<GamePersistentStateManager.GamePersistanceStateSerialized>(json);

            return new GamePersistentStateManager.GamePersistanceState(serialized);
        }
        Debug.Log("Can not find save file: " + FilePath);
        return new GamePersistentStateManager.GamePersistanceState();
    }

    public void FinishedLevel(Scenario scenario)
    {
        // TimeTaken is fixed at 999; only the scenario ID is checked by IsCompleted.
        var res = new GamePersistentStateManager.ScenarioResult()
        {
            ScenarioID = scenario.ScenarioID,
            TimeTaken = 999f
        };

        SavedGame.ScenarioResult.Add(res);
        Save();
    }

    public void FoundItem(IItem Item)
    {
        // The HashSet ignores an item that was already found.
        SavedGame.FoundItems.Add(Item);
    }

    public void SaveSoul(SavedSoulData soulData)
    {
        SavedGame.SaveSoul(soulData);
    }

    public void SetScenarioUnlocked(Scenario scenario)
    {
        SavedGame.UnlockedScenarios.Add(scenario);
    }
}
