/*
 * Runs the options menu and persists it as JSON in persistentDataPath/GameSettings.json. Each
 * enable rebuilds the resolution list, wires every control to a handler, then either loads the
 * file or applies first-run defaults and writes them. Each handler applies its change to the
 * engine (Screen, QualitySettings, Graphics tier, AudioListener, post-processing profiles). It
 * also mirrors the change into savedSettings and the StaticDataManager and DataManager singletons.
 * Apply writes savedSettings, and Cancel reloads the file; both then call MainMenuNav.MainSwitch.
 * Because listeners are attached before loading, assigning a control value during load or defaults
 * fires its handler whenever the value actually changes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CI.QuickSave;

public class OptionsManager : MonoBehaviour
{
    public SavedSettings savedSettings;
    public Button resetGamma;
    public Toggle screenSpaceReflectionToggle;
    public Toggle bloomToggle;
    public Toggle fullScreenToggle;
    public Toggle vSyncToggle;
    public Toggle invertY;
    public Toggle invertX;
    public Slider lookSensitivity;
    public Dropdown resolutionDropdown;
    public Toggle aaToggle;
    public Dropdown qualitySettings;
    public Dropdown shaderQuality;
    public Button cancel;
    public Button applyButton;
    public Slider gammaSlider;
    public Slider soundVolumeSlider;
    public Button tutorial;

    bool tutorialComplete;

    /// <summary>
    /// Filled from Screen.resolutions in the same order as the dropdown options, so dropdown index
    /// i always means resolutions[i].
    /// </summary>
    public Resolution[] resolutions;      
    Resolution currentRes;

    public PostProcessingProfile profileMenu;
    public PostProcessingProfile profileGame;
    public Camera mainCam;
    public Camera renderCam;

    /// <summary>
    /// Mirrors savedSettings.hasRun: true after first-run defaults, otherwise whatever the file
    /// holds.
    /// </summary>
    public bool returnPlayer;

    /// <summary>
    /// Listeners are added on every enable and never removed, so reopening the menu runs them
    /// repeatedly.
    /// </summary>
    private void OnEnable()
    {
        savedSettings = new SavedSettings();

        resolutions = Screen.resolutions;
        resolutionDropdown.options.Clear();
        foreach (Resolution res in resolutions)
        {
            resolutionDropdown.options.Add(new Dropdown.OptionData(res.ToString()));
        }


        invertY.onValueChanged.AddListener(delegate { onYchange(); });
        invertX.onValueChanged.AddListener(delegate { onXchange(); });
        lookSensitivity.onValueChanged.AddListener(delegate { onSensChange(); });

        fullScreenToggle.onValueChanged.AddListener(delegate { OnFullscreenToggle(); });
        resolutionDropdown.onValueChanged.AddListener(delegate { OnResolutionChange(); });
        vSyncToggle.onValueChanged.AddListener(delegate { OnVsyncToggle(); });
        aaToggle.onValueChanged.AddListener(delegate { OnAntialiasingToggle(); });
        applyButton.onClick.AddListener(delegate { OnApplyButtonClick(); });

        gammaSlider.onValueChanged.AddListener(delegate { OnGammeSlide(); });
        soundVolumeSlider.onValueChanged.AddListener(delegate { OnVolumeSlide(); });
        resetGamma.onClick.AddListener(delegate { OnGammaReset(); });
        screenSpaceReflectionToggle.onValueChanged.AddListener(delegate { OnScreenSpaceRefToggle(); });
        bloomToggle.onValueChanged.AddListener(delegate { OnBloomToggle(); });

        cancel.onClick.AddListener(delegate { OnCancel(); });
        qualitySettings.onValueChanged.AddListener(delegate { OnQualityChange(); });
        shaderQuality.onValueChanged.AddListener(delegate { OnShaderChange(); });

        // Clears tutorial completion in both savedSettings and StaticDataManager and writes the
        // file immediately, without waiting for Apply.
        tutorial.onClick.AddListener(delegate { savedSettings.tutorialCoplete = StaticDataManager.Ins.tutorialComplete = false; SaveSettings(); });


        // The file's presence alone chooses between loading and first-run defaults.
        if (File.Exists(Application.persistentDataPath + "/GameSettings.json"))
        {
            LoadSettings();
        }
        else
        {
            // The defaults below set controls, engine state and savedSettings together, so the
            // file written at the end matches what is on screen.
            returnPlayer = savedSettings.hasRun = true;
            savedSettings.fullScreen = fullScreenToggle.isOn = true;
            Screen.fullScreen = true;
            savedSettings.bloom = profileGame.bloom.enabled = bloomToggle.isOn = true;
            savedSettings.reflection = screenSpaceReflectionToggle.isOn = true;
            // Setting the dropdown fires OnQualityChange, which calls SetQualityLevel(3) and then
            // OnVsyncToggle with whatever vSyncToggle currently shows; the explicit vSync lines
            // below settle it afterwards.
            savedSettings.qualitySettings = qualitySettings.value = 3;
            savedSettings.volumeSetting = soundVolumeSlider.value = AudioListener.volume = DataManager.Ins.curVol = 1f;
            QualitySettings.vSyncCount = 1;
            savedSettings.vSync = vSyncToggle.isOn = true;
            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier3;
            savedSettings.shaderSettings = shaderQuality.value = 2;
            savedSettings.gammaSetting = gammaSlider.value = 0;
            savedSettings.mSens = StaticDataManager.Ins.mSense = lookSensitivity.value = 2;
            savedSettings.xval = StaticDataManager.Ins.xval = invertX.isOn = false;
            savedSettings.yval = StaticDataManager.Ins.yval = invertY.isOn = false;

            // If no supported mode matches the desktop size, neither resolutionIndex nor the
            // dropdown value is assigned here.
            Resolution scrnRes = Screen.currentResolution;
            // Only a matching entry is given to the dropdown; the last match wins as the stored
            // index.
            for (int i = 0; i < resolutions.Length; i++)
            {
                if (resolutions[i].width == scrnRes.width && resolutions[i].height == scrnRes.height)
                {
                    savedSettings.resolutionIndex = resolutionDropdown.value = i;
                }
            }
            
            savedSettings.antialiasing = aaToggle.isOn = true;
            
            savedSettings.tutorialCoplete = StaticDataManager.Ins.tutorialComplete = false;

            SaveSettings();
        }

    }

    public void onXchange()
    {
        StaticDataManager.Ins.xval = savedSettings.xval = invertX.isOn;
    }

    public void SetController()
    {
    }

    public void onYchange()
    {
        StaticDataManager.Ins.yval = savedSettings.yval = invertY.isOn;
    }

    public void onSensChange()
    {
        StaticDataManager.Ins.mSense = savedSettings.mSens = lookSensitivity.value;
    }

    public void OnFullscreenToggle()
    {
         

        savedSettings.fullScreen = Screen.fullScreen = fullScreenToggle.isOn;
        Screen.fullScreen = fullScreenToggle.isOn;

        // The mode follows the flag: off selects Windowed, on selects ExclusiveFullScreen.
        if (!fullScreenToggle.isOn)
        {
            
            Screen.fullScreenMode = FullScreenMode.Windowed;
            
        }
        if (fullScreenToggle.isOn)
        {
            
            Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;

        }

    }

    /// <summary>
    /// In Unity each quality level carries its own VSync count, so OnVsyncToggle runs afterwards to
    /// reapply the toggle's state over the level's value.
    /// </summary>
    public void OnQualityChange()
    {
        int q = savedSettings.qualitySettings = qualitySettings.value;
        QualitySettings.SetQualityLevel(q);
        OnVsyncToggle();
    }

    /// <summary>
    /// Dropdown index 0, 1 or 2 maps to Tier1, Tier2 or Tier3; any other index is still stored but
    /// leaves the tier unchanged.
    /// </summary>
    public void OnShaderChange()
    {
        int s = savedSettings.shaderSettings = shaderQuality.value;

        if (s == 0)
        {
            Graphics.activeTier = GraphicsTier.Tier1;
        }
        if (s == 1)
        {
            Graphics.activeTier = GraphicsTier.Tier2;
        }
        if (s == 2)
        {
            Graphics.activeTier = GraphicsTier.Tier3;
        }

    }

    public void OnResolutionChange()
    {
        // Keeps the current fullscreen flag and changes only the size.
        Screen.SetResolution(resolutions[resolutionDropdown.value].width, resolutions[resolutionDropdown.value].height, Screen.fullScreen);
        savedSettings.resolutionIndex = resolutionDropdown.value;
    }

    public void OnVsyncToggle()
    {
        // On: one vertical blank per frame and limitFPS false. Off: vSyncCount 0 and limitFPS
        // true.
        if (vSyncToggle.isOn)
        {
            QualitySettings.vSyncCount = 1;
            DataManager.Ins.limitFPS = false;
          savedSettings.vSync = true;

        }
        else if (vSyncToggle.isOn == false)
        {
            QualitySettings.vSyncCount = 0;
            DataManager.Ins.limitFPS = true;
           savedSettings.vSync = false;
        }
    }


    /// <summary>
    /// Applied to both cameras' profiles and to profileGame, and only profileGame's value is
    /// mirrored into savedSettings.
    /// </summary>
    public void OnAntialiasingToggle()
    {
        renderCam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled = aaToggle.isOn;
        mainCam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled = aaToggle.isOn;
        profileGame.antialiasing.enabled = savedSettings.antialiasing = aaToggle.isOn;
    }


    public void OnApplyButtonClick()
    {
        SaveSettings();

        GetComponent<MainMenuNav>().MainSwitch();

    }

    public void OnCancel()
    {
        LoadSettings();
        GetComponent<MainMenuNav>().MainSwitch();
    }

    public void OnGammeSlide()
    {
        // colorGrading.settings is a struct, so each copy is read, its gamma alpha changed, and
        // the copy assigned back; changing the copy alone would leave the profile untouched.
        var mainGrading = mainCam.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings;
        mainGrading.colorWheels.linear.gamma.a = gammaSlider.value;
        mainCam.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings = mainGrading;

       var renderGrading = renderCam.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings;
        renderGrading.colorWheels.linear.gamma.a = gammaSlider.value;
        renderCam.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings = renderGrading;


        var profileGrading = profileMenu.colorGrading.settings;
        profileGrading.colorWheels.linear.gamma.a = savedSettings.gammaSetting = gammaSlider.value;
         profileMenu.colorGrading.settings = profileGrading;
        // profileGame receives profileMenu's whole colour-grading settings, not only the gamma
        // value.
        profileGame.colorGrading.settings = profileGrading;




    }
   
    public void OnBloomToggle()
    {
        renderCam.GetComponent<PostProcessingBehaviour>().profile.bloom.enabled = bloomToggle.isOn;
        mainCam.GetComponent<PostProcessingBehaviour>().profile.bloom.enabled = bloomToggle.isOn;
        profileGame.bloom.enabled = savedSettings.bloom = bloomToggle.isOn;
    }

    public void OnScreenSpaceRefToggle()
    {
        renderCam.GetComponent<PostProcessingBehaviour>().profile.screenSpaceReflection.enabled = screenSpaceReflectionToggle.isOn;
        mainCam.GetComponent<PostProcessingBehaviour>().profile.screenSpaceReflection.enabled = screenSpaceReflectionToggle.isOn;
        profileGame.screenSpaceReflection.enabled = savedSettings.reflection = screenSpaceReflectionToggle.isOn;
    }

    public void OnGammaReset()
    {
        // Moving the slider fires OnGammeSlide when the value differs, and that pushes gamma 0
        // into every profile.
        savedSettings.gammaSetting = gammaSlider.value = 0f;
    }

    public void OnVolumeSlide()
    {
        // The volume reaches AudioListener for immediate effect and DataManager.curVol;
        // savedSettings.volumeSetting is written on both lines with the same value.
        AudioListener.volume = savedSettings.volumeSetting = soundVolumeSlider.value;
        DataManager.Ins.curVol = savedSettings.volumeSetting = soundVolumeSlider.value;

    }

    /// <summary>
    /// Overwrites the file with pretty-printed JSON. It is called only by Apply, the tutorial reset
    /// and first-run defaults, so other changes stay in memory until one of these runs.
    /// </summary>
    public void SaveSettings()
    {
        string jsondata = JsonUtility.ToJson(savedSettings, true);
        File.WriteAllText(Application.persistentDataPath + "/GameSettings.json", jsondata);
    }

    //load settings
    public void LoadSettings()
    {
        // Replaces savedSettings wholesale, so any unsaved edits are discarded; that is how Cancel
        // reverts. Handlers fired by the assignments below write the same loaded values back.
        savedSettings = JsonUtility.FromJson<SavedSettings>(File.ReadAllText(Application.persistentDataPath + "/GameSettings.json"));
        aaToggle.isOn = savedSettings.antialiasing;
        // vSync is restored before qualitySettings, so the OnVsyncToggle call made from
        // OnQualityChange sees the loaded vSync state.
        vSyncToggle.isOn = savedSettings.vSync;
        resolutionDropdown.value = savedSettings.resolutionIndex;
        // Screen.fullScreen is set first; the windowed or exclusive mode switch happens only
        // through OnFullscreenToggle when the toggle's value changes.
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

        // NewGame reads StaticDataManager.Ins.tutorialComplete to pick between the tutorial and
        // main load scenes.
        StaticDataManager.Ins.tutorialComplete = DataManager.Ins._tutorialDone = savedSettings.tutorialCoplete;
        invertX.isOn = StaticDataManager.Ins.xval = savedSettings.xval;
        invertY.isOn = StaticDataManager.Ins.yval = savedSettings.yval;
        lookSensitivity.value = StaticDataManager.Ins.mSense = savedSettings.mSens;


        // The caption is refreshed because OnEnable rebuilt the options list and the assigned
        // index may already equal the old one, which fires no change.
        resolutionDropdown.RefreshShownValue();
    }
}
