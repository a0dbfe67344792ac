/*
 * Tracks frame rate as a rolling average over SamplesToTake frames. It sends that average, with
 * hardware and quality details, as an Analytics custom event every ReportTime seconds and again
 * when destroyed. The scenario ID is added only if MapData had an instance one second after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class PerformanceManager : MonoBehaviour
{
    public static PerformanceManager Instance;

    public float AverageFPS { get; private set; }
    public float CurrentFPS { get; private set; }
    public int SamplesToTake;
    private int CurrentSample;
    private float[] Samples;
    public float ReportTime = 300f;
    
    private Scenario currentScenario;

    private void Awake()
    {
        Instance = this;
        // SamplesToTake must be set before Awake, since the buffer size is fixed here.
        Samples = new float[SamplesToTake];
        InvokeRepeating("ReportPerformance", ReportTime, ReportTime);
        Invoke("SetScenario", 1f);
    }

    private void SetScenario()
    {
        if (MapData.Instance)
        {
            currentScenario = MapData.Instance.Scenario;
        }
    }
    public void OnDestroy()
    {
        ReportPerformance();
    }

    void Update()
    {
        // Uses unscaled delta time so pausing or slow motion does not change the reading.
        CurrentFPS = 1f / Time.unscaledDeltaTime;
        // Writes into a ring buffer, overwriting the oldest sample. Until the buffer fills,
        // unwritten slots stay 0 and pull the average down.
        CurrentSample = (CurrentSample + 1) % Samples.Length;
        Samples[CurrentSample] = CurrentFPS;
        float CombinedSamples = 0;
        foreach(float frameRate in Samples)
        {
            CombinedSamples += frameRate;
        }
        AverageFPS = CombinedSamples / Samples.Length;
    }

    public void ReportPerformance()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Quality Setting", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        data.Add("Operating System", SystemInfo.operatingSystem);
        data.Add("Average Framerate", AverageFPS);
        data.Add("System memory", SystemInfo.systemMemorySize);
        data.Add("Graphic memory", SystemInfo.graphicsMemorySize);
        data.Add("Graphics Device Name", SystemInfo.graphicsDeviceName);
        data.Add("Graphics Device Shader Level", SystemInfo.graphicsShaderLevel);
        data.Add("Processor model", SystemInfo.processorType);
        data.Add("Processor Frequency", SystemInfo.processorFrequency);
        if(currentScenario)
        {
            data.Add("Scenario ID", currentScenario.ScenarioID);
        }

        Analytics.CustomEvent("Performance Report", data);
    }

}
