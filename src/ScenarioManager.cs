/*
 * Answers which scenarios are finished and which are unlocked, derived from the saved game's
 * scenario results and the data asset. A scenario counts as unlocked if it is in
 * StartUnlockedScenarios, in a finished scenario's UnlockAfterLevel list, or in the save's
 * UnlockedScenarios. Each query rebuilds its arrays from scratch, so results follow the current
 * save.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioManager : MonoBehaviour
{
    public static ScenarioManager Instance;
    public ScenarioManagerData Data;
 
    public void Awake()
    {
        Instance = this;
    }
    
    public Scenario[] FinishedScenarios(GamePersistentStateManager.GamePersistanceState SavedGame){
        // The HashSet drops duplicates when one scenario has several results; array order follows
        // the set, not the save.
        var scenarios = new HashSet<Scenario>();
        foreach(var scenarioResult in SavedGame.ScenarioResult){
            scenarios.Add(Data.GetScenario(scenarioResult.ScenarioID));
        }
        var array = new Scenario[scenarios.Count];
        scenarios.CopyTo(array); 
        return array;
    }

    public bool IsUnlocked(Scenario scenario){
        foreach(var sc in GetAllUnlockedScenarios(GamePersistentStateManager.Instance.SavedGame))
            if(sc == scenario)
                return true;
        foreach(var sc in GamePersistentStateManager.Instance.SavedGame.UnlockedScenarios)
            if(sc == scenario)
                return true;
        return false;
    }

    public bool IsCompleted(Scenario scenario){
        foreach(var sc in FinishedScenarios(GamePersistentStateManager.Instance.SavedGame)){
            if(sc == scenario)
                return true;
        }
        return false;
    }

    public Scenario[] GetAllUnlockedScenarios(GamePersistentStateManager.GamePersistanceState SavedGame){
        var result = new HashSet<Scenario>();
        // Only scenarios marked IsIncludedInBuild are added, both from finished scenarios and from
        // the start list.
        foreach(var s in FinishedScenarios(SavedGame)){
            foreach(var unlocked in s.UnlockAfterLevel)
                if(unlocked.IsIncludedInBuild)
                    result.Add(unlocked);
        }
        foreach(var s in Data.StartUnlockedScenarios)
            if(s.IsIncludedInBuild)
                result.Add(s);
        var array = new Scenario[result.Count];
        result.CopyTo(array); 
        return array;
    }
}
