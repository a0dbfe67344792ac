using UnityEngine;

/// <summary>
/// Every scenario of the game and the ones unlocked from the start.
/// </summary>
public class ScenarioManagerData : ScriptableObject
{
    public Scenario[] Scenarios;
    public Scenario[] StartUnlockedScenarios;

    public Scenario GetScenario(int id)
    {
        foreach (Scenario scenario in Scenarios)
        {
            if (scenario && scenario.ScenarioID == id)
            {
                return scenario;
            }
        }
        return null;
    }
}
