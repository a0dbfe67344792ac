/*
 * Scene hook that plays its Cutscene through the shared CutsceneUserInterface. It maps each
 * numbered trigger the cutscene fires to the UnityEvent at that index and raises its own
 * OnCutsceneEnded when the cutscene finishes. Its handlers stay attached only while its own
 * cutscene runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutsceneIngame : MonoBehaviour
{
    public Cutscene Cutscene;
    public bool RunOnSceneStart;
    public UnityEvent OnCutsceneEnded;

    public UnityEvent[] OnCutsceneTrigger;

    private void Start()
    {
        if(RunOnSceneStart && CutsceneUserInterface.Instance)
        {
            StartCutscene();
        }
    }

    public void CutsceneTrigger(int trigger)
    {
        // Trigger numbers with no matching array entry are ignored.
        if (trigger < OnCutsceneTrigger.Length && OnCutsceneTrigger[trigger] != null)
        {
            OnCutsceneTrigger[trigger].Invoke();
        }
    }

    public void StartCutscene()
    {
        CutsceneUserInterface.Instance.OnCutsceneEnded.AddListener(CutsceneEnded);
        CutsceneUserInterface.Instance.OnCutsceneTrigger.AddListener(CutsceneTrigger);
        CutsceneUserInterface.Instance.StartCutscene(Cutscene);
    }

    void CutsceneEnded()
    {
        // Detaching here stops a later cutscene, started by another component, from calling this
        // one's handlers.
        CutsceneUserInterface.Instance.OnCutsceneEnded.RemoveListener(CutsceneEnded);
        CutsceneUserInterface.Instance.OnCutsceneTrigger.RemoveListener(CutsceneTrigger);
        OnCutsceneEnded.Invoke();
    }
}
