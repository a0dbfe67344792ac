/*
 * Component that loads its assigned Scenario when Load is called.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class LoadScenario : MonoBehaviour
{
    public Scenario Scenario;

    public void Load()
    {
        Scenario.LoadScenario();
    }
}
