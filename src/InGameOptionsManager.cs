/*
 * Drives an in-game settings screen: each widget's change handler applies its value to the engine,
 * the post-processing profiles or shared singletons right away, and records it in a SavedSettings
 * object that is written to GameSettings.json under persistentDataPath. On enable, listeners are
 * attached. The component then either loads that file into the widgets or, on first run, sets
 * defaults and saves them. Unity UI setters raise onValueChanged when the value changes, so
 * pushing values into widgets also runs the handlers, and loading both fills the form and
 * reapplies each setting. Apply saves the file, and Cancel reloads it, undoing unsaved changes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class InGameOptionsManager : MonoBehaviour
{
    /// <summary>
    /// Working copy of the persisted settings: handlers write into it, SaveSettings serializes it
    /// and LoadSettings replaces it with the parsed file.
    /// </summary>
    public SavedSettings savedSettings;
    public Button resetGamma;
    public Toggle screenSpaceReflectionToggle;
    public Toggle bloomToggle;
    public Toggle fullScreenToggle;
    public Toggle vSyncToggle;
    public Dropdown resolutionDropdown;
    public Toggle aaToggle;
    public Dropdown qualitySettings;
    public Dropdown shaderQuality;
    public Button cancel;
    public Button applyButton;
    public Slider gammaSlider;
    public Slider soundVolumeSlider;

    /// <summary>
    /// Filled from Screen.resolutions in OnEnable; the dropdown options are built from it in the
    /// same order, so a dropdown index is also an index into this array.
    /// </summary>
    public Resolution[] resolutions;
    private Resolution currentRes;
    /// <summary>
    /// Gamma is written to both profiles, while bloom, reflections and antialiasing are stored only
    /// in the game profile and on the camera's current profile.
    /// </summary>
    public UnityEngine.PostProcessing.PostProcessingProfile profileMenu;
    public UnityEngine.PostProcessing.PostProcessingProfile profileGame;

    public Camera mainCam;

    /// <summary>
    /// Set from hasRun: true on first run, otherwise whatever the file held.
    /// </summary>
    public bool returnPlayer;
    public Toggle invertY;
    public Toggle invertX;
    public Slider lookSensitivity;


    void OnEnable()
    {
        // A fresh object is created so the first-run branch has something to fill; LoadSettings
        // replaces it.
        savedSettings = new SavedSettings();
        resolutions = Screen.resolutions;
        // The list is cleared first, so re-enabling this component does not append the options
        // again.
        resolutionDropdown.options.Clear();
        foreach (Resolution _resolution in resolutions)
        {
            resolutionDropdown.options.Add(new Dropdown.OptionData(_resolution.ToString()));
        }
        // Listeners are attached before any value is assigned below, so each assignment that
        // changes a widget also runs its handler.
        invertY.onValueChanged.AddListener((a) => { onYchange(); });
        invertX.onValueChanged.AddListener((a) => { onXchange(); });

        lookSensitivity.onValueChanged.AddListener((a) => { onSensChange(); });
        fullScreenToggle.onValueChanged.AddListener((a) => { OnFullscreenToggle(); });
        resolutionDropdown.onValueChanged.AddListener((a) => { OnResolutionChange(); });
        vSyncToggle.onValueChanged.AddListener((a) => { OnVsyncToggle(); });
        aaToggle.onValueChanged.AddListener((a) => { OnAntialiasingToggle(); });
        applyButton.onClick.AddListener(() => { OnApplyButtonClick(); });
        gammaSlider.onValueChanged.AddListener((a) => { OnGammeSlide(); });
        soundVolumeSlider.onValueChanged.AddListener((a) => { OnVolumeSlide(); });
        resetGamma.onClick.AddListener(() => { OnGammaReset(); });
        screenSpaceReflectionToggle.onValueChanged.AddListener((a) => { OnScreenSpaceRefToggle(); });
        bloomToggle.onValueChanged.AddListener((a) => { OnBloomToggle(); });
        cancel.onClick.AddListener(() => { OnCancel(); });
        qualitySettings.onValueChanged.AddListener((a) => { OnQualityChange(); });
        shaderQuality.onValueChanged.AddListener((a) => { OnShaderChange(); });

        if (File.Exists(Application.persistentDataPath + "/GameSettings.json"))
        {
            LoadSettings();
        }
        else
        {

            // First run: each chained assignment sets the widget, the saved field and, where
            // present, the live engine or singleton value to the same default in one statement.
            returnPlayer = savedSettings.hasRun = true;

            Screen.fullScreen = fullScreenToggle.isOn = savedSettings.fullScreen = true;

            profileGame.bloom.enabled = bloomToggle.isOn = savedSettings.bloom = true;

            screenSpaceReflectionToggle.isOn = savedSettings.reflection = true;

            qualitySettings.value = savedSettings.qualitySettings = 3;

            AudioListener.volume = DataManager.Ins.curVol = savedSettings.volumeSetting = soundVolumeSlider.value = 1;

            // Setting vSyncCount directly keeps vSync on even when the toggle was already on,
            // since assigning an unchanged isOn raises no event.
            QualitySettings.vSyncCount = 1;
            vSyncToggle.isOn = savedSettings.vSync = true;

            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier3;
            shaderQuality.value = savedSettings.shaderSettings = 2;

            lookSensitivity.value = StaticDataManager.Ins.mSense = savedSettings.mSens = 2;

            invertX.isOn = StaticDataManager.Ins.xval = savedSettings.xval = false;
            invertY.isOn = StaticDataManager.Ins.yval = savedSettings.yval = false;

            Resolution current = Screen.currentResolution;
            // Only a matching entry is given to the dropdown, which fires OnResolutionChange.
            for (int i = 0; i < resolutions.Length; i++)
            {
                // Only width and height are compared, so entries differing only in refresh rate
                // all match and the loop keeps the last; e.g. a size listed at index 5 and again
                // at index 6 leaves index 6. If nothing matches, resolutionIndex keeps the value
                // the new SavedSettings held.
                if (resolutions[i].width == current.width && resolutions[i].height == current.height)
                {
                    resolutionDropdown.value = savedSettings.resolutionIndex = i;
                }

            }
            aaToggle.isOn = savedSettings.antialiasing = true;
            StaticDataManager.Ins.tutorialComplete = savedSettings.tutorialCoplete = false;
            // Writing the defaults makes the next enable take the load branch.
            SaveSettings();
        }

    }

    public void onXchange()
    {
        // Stored in the shared singleton, which InGameUiHandler.applyMouseSettings reads, as well
        // as in the saved settings.
        StaticDataManager.Ins.xval = savedSettings.xval = invertX.isOn;
    }

    public void onYchange()
    {

        StaticDataManager.Ins.yval = savedSettings.yval = invertY.isOn;
    }

    public void onSensChange()
    {

        // The sensitivity reaches the player only when InGameUiHandler.applyMouseSettings runs,
        // which InGameOptionsClose triggers.
        StaticDataManager.Ins.mSense = savedSettings.mSens = lookSensitivity.value;

    }

    public void OnFullscreenToggle() // save settings and apply mode.
    {


        // Besides the flag, the mode is set explicitly: on gives ExclusiveFullScreen, off gives
        // Windowed.
        Screen.fullScreen = savedSettings.fullScreen = fullScreenToggle.isOn;
        Screen.fullScreen = fullScreenToggle.isOn;
        if (!fullScreenToggle.isOn)
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
        if (fullScreenToggle.isOn)
        {
            Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
        }

    }

    public void OnQualityChange() // save settings and apply mode.
    {
        // The dropdown index goes straight to SetQualityLevel, so the option order must match the
        // project's quality levels.
        int policy = savedSettings.qualitySettings = qualitySettings.value;
        QualitySettings.SetQualityLevel(policy);
        // A Unity quality level carries its own vSync count, so the toggle is reapplied after the
        // switch to keep the user's choice.
        OnVsyncToggle();

    }

    public void OnShaderChange() // save settings and apply mode.
    {
        // Indices 0, 1 and 2 map to tiers 1, 2 and 3; any other index is still saved but leaves
        // the tier unchanged.
        int policy = savedSettings.shaderSettings = shaderQuality.value;
        if (policy == 0)
        {
            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier1;
        }
        if (policy == 1)
        {
            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier2;
        }
        if (policy == 2)
        {
            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier3;
        }
    }

    public void OnResolutionChange()
    {
        // Uses the current Screen.fullScreen. During LoadSettings the dropdown is set before the
        // fullscreen toggle, so the resolution is applied with the mode active at that moment.
        Screen.SetResolution(resolutions[resolutionDropdown.value].width, resolutions[resolutionDropdown.value].height, Screen.fullScreen);
        savedSettings.resolutionIndex = resolutionDropdown.value;
    }

    public void OnVsyncToggle()
    {
        // Only two counts are used: 1 syncs to every vertical blank, 0 turns sync off.
        if (vSyncToggle.isOn)
        {
            QualitySettings.vSyncCount = 1;
            savedSettings.vSync = true;
        }
        else if (!vSyncToggle.isOn)
        {
            QualitySettings.vSyncCount = 0;
            savedSettings.vSync = false;
        }
    }

    public void OnAntialiasingToggle()
    {
        // Changes what the camera renders now; the game profile is changed too, so the choice
        // holds whenever that profile is in use.
        mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.antialiasing.enabled = aaToggle.isOn;
        profileGame.antialiasing.enabled = savedSettings.antialiasing = aaToggle.isOn;
    }

    public void TutorialComplete()
    {

        // Copies the singleton's flag into the saved settings; it reaches disk only on the next
        // SaveSettings.
        savedSettings.tutorialCoplete = StaticDataManager.Ins.tutorialComplete;


    }

    public void OnApplyButtonClick()
    {
        // Writes the in-memory values; closing then calls applyMouseSettings, so inversion and
        // sensitivity take effect.
        SaveSettings();
        InGameUiHandler.Ins.InGameOptionsClose();
    }

    public void OnCancel()
    {
        // Reloading the file resets the widgets to the last saved values, and the handlers fired
        // by those assignments reapply the old values to the engine.
        LoadSettings();
        InGameUiHandler.Ins.InGameOptionsClose();
    }

    public void OnGammeSlide()
    {
        // ColorGradingModel.Settings is a struct, so it is copied out, its gamma alpha changed and
        // the copy assigned back; editing the local alone would change nothing.
        UnityEngine.PostProcessing.ColorGradingModel.Settings mainGrading = mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.colorGrading.settings;
        mainGrading.colorWheels.linear.gamma.a = gammaSlider.value;
        mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.colorGrading.settings = mainGrading;

        // The menu profile's settings are the base for both profiles, so the game profile's colour
        // grading is replaced by the menu's with the new gamma.
        UnityEngine.PostProcessing.ColorGradingModel.Settings profileGrading = profileMenu.colorGrading.settings;
        profileGrading.colorWheels.linear.gamma.a = savedSettings.gammaSetting = gammaSlider.value;
        profileMenu.colorGrading.settings = profileGrading;
        profileGame.colorGrading.settings = profileGrading;

    }

    public void OnBloomToggle()
    {
        mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.bloom.enabled = bloomToggle.isOn;
        profileGame.bloom.enabled = savedSettings.bloom = bloomToggle.isOn;

    }
    public void OnScreenSpaceRefToggle()
    {
        mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.screenSpaceReflection.enabled = screenSpaceReflectionToggle.isOn;
        profileGame.screenSpaceReflection.enabled = savedSettings.reflection = screenSpaceReflectionToggle.isOn;
    }

    public void OnGammaReset() // gammeslider refresh
    {
        // Setting the slider to 0 raises its event when the value changes, so OnGammeSlide applies
        // gamma 0 to the camera and both profiles.
        savedSettings.gammaSetting = gammaSlider.value = 0.0f;
    }

    public void OnVolumeSlide()
    {

        // AudioListener.volume is the global volume, so this scales every sound at once.
        AudioListener.volume = savedSettings.volumeSetting = soundVolumeSlider.value;

    }


    public void SaveSettings()
    {

        // The true argument pretty-prints the JSON; the file is overwritten whole each time.
        string jsonExport = JsonUtility.ToJson(savedSettings, true);
        File.WriteAllText(Application.persistentDataPath + "/GameSettings.json", jsonExport);
    }


    public void LoadSettings()
    {

        // The parsed object replaces the working copy before any widget is set, so handlers fired
        // below write into the loaded object. File.ReadAllText throws on a missing file, which
        // OnEnable avoids by checking first.
        savedSettings = JsonUtility.FromJson<SavedSettings>(File.ReadAllText(Application.persistentDataPath + "/GameSettings.json"));

        aaToggle.isOn = savedSettings.antialiasing;
        vSyncToggle.isOn = savedSettings.vSync;
        resolutionDropdown.value = savedSettings.resolutionIndex;
        // Screen.fullScreen is also set directly, because the toggle raises no event when its
        // value is unchanged.
        fullScreenToggle.isOn = Screen.fullScreen = savedSettings.fullScreen;
        gammaSlider.value = savedSettings.gammaSetting;
        screenSpaceReflectionToggle.isOn = savedSettings.reflection;
        bloomToggle.isOn = savedSettings.bloom;
        soundVolumeSlider.value = savedSettings.volumeSetting;
        returnPlayer = savedSettings.hasRun;
        qualitySettings.value = savedSettings.qualitySettings;
        AudioListener.volume = savedSettings.volumeSetting;
        DataManager.Ins.curVol = savedSettings.volumeSetting;
        shaderQuality.value = savedSettings.shaderSettings;
        // The tutorial flag has no widget and goes to both singletons.
        StaticDataManager.Ins.tutorialComplete = DataManager.Ins._tutorialDone = savedSettings.tutorialCoplete;
        invertX.isOn = StaticDataManager.Ins.xval = savedSettings.xval;
        invertY.isOn = StaticDataManager.Ins.yval = savedSettings.yval;
        lookSensitivity.value = StaticDataManager.Ins.mSense = savedSettings.mSens;
        // Updates the dropdown caption to the assigned index.
        resolutionDropdown.RefreshShownValue();

    }
}
