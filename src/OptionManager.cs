/*
 * Holds the player's audio settings, persisting them as JSON under the SETTINGS key in PlayerPrefs
 * and pushing them into the AudioMixer. Every volume setter and ResetSettings write a field and
 * then call UpdateSettings, which applies all four mixer parameters, notifies OnSettingsChanged
 * listeners and saves, so one call does all three. Awake loads the saved settings and Start
 * applies them.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OptionManager : MonoBehaviour {
    public static OptionManager Instance;
    public AudioMixer MasterMixer;

    public static string SETTINGS = "SETTINGS";

    public delegate void SettingsChanged(Settings currentSettings);
    public event SettingsChanged OnSettingsChanged;

    public class Settings{
        public float MasterVolume;
        public float EffectsVolume;
        public float MusicVolume;
        public float VoiceVolume;
        public bool ExhibitionMode;

        public Settings(){
            MasterVolume = 0;
            EffectsVolume = 0;
            MusicVolume = 0;
            ExhibitionMode = false;
        }
    }

    Settings currentSettings = new Settings();

    void Awake () {
        Instance = this;
        // LoadSettings replaces currentSettings when a saved entry exists; otherwise fresh
        // defaults are used.
        if(!LoadSettings())
            currentSettings = new Settings();

        // Exhibition mode is never kept from a save: it is cleared on every start and set only
        // when the process was launched with the --showcase argument.
        currentSettings.ExhibitionMode = false; //Reset

        var cmdLine = System.Environment.GetCommandLineArgs();
        foreach(var arg in cmdLine){
            if(arg == "--showcase")
                currentSettings.ExhibitionMode = true;
        }
    }

    void Start(){
        UpdateSettings();
    }

    public void SetQuality(int level){
        // Passing true also applies the costly quality changes; UpdateSettings then re-applies and
        // saves the audio values, though the quality level itself is not stored in Settings.
        QualitySettings.SetQualityLevel(level, true);
        UpdateSettings();
    }

    public Settings GetCurrentSettings(){
        return currentSettings;
    }

    void UpdateSettings(){
        MasterMixer.SetFloat("MasterVolume", currentSettings.MasterVolume);
        MasterMixer.SetFloat("MusicVolume", currentSettings.MusicVolume);
        MasterMixer.SetFloat("EffectsVolume", currentSettings.EffectsVolume);
        MasterMixer.SetFloat("VoiceVolume", currentSettings.VoiceVolume);
        if(OnSettingsChanged != null)
            OnSettingsChanged(currentSettings);

        SaveSettings(currentSettings);
    }

    public bool LoadSettings(){
        if(!PlayerPrefs.HasKey(SETTINGS)){
            return false;
        }
        currentSettings = JsonUtility.FromJson<Settings>(PlayerPrefs.GetString(SETTINGS));
        return true;
    }

    public void SaveSettings(Settings settings){
        PlayerPrefs.SetString(SETTINGS, JsonUtility.ToJson(settings));
    }

    public void ResetSettings(){
        currentSettings = new Settings();
        UpdateSettings();
    }

    #region Setters
    public void SetMusicVolume(float volume){
        currentSettings.MusicVolume = volume;
        UpdateSettings();
    }

    public void SetEffectVolume(float volume){
        currentSettings.EffectsVolume = volume;
        UpdateSettings();
    }

    public void SetMasterVolume(float volume){
        currentSettings.MasterVolume = volume;
        UpdateSettings();
    }

    public void SetVoiceVolume(float volume){
        currentSettings.VoiceVolume = volume;
        UpdateSettings();
    }

    /// <summary>
    /// Unlike the other setters, resolution is neither stored in Settings nor saved or broadcast.
    /// </summary>
    public void SetResolution(int width, int height, bool fullscreen){
        Screen.SetResolution(width, height, fullscreen);
    }

    #endregion
}
