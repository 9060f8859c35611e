/*
 * Tests the title and pause-menu options screens: each control applies at once to the screen,
 * QualitySettings, post-processing profiles, audio volume or StaticDataManager, Apply writes
 * GameSettings.json, and Cancel brings back the last applied values. A first visit writes defaults
 * from the desktop size, and a later enable reads an edited file back into the controls and into
 * the run. File reads the JSON again on each call, so every check sees what is on disk, and it
 * throws if the file is absent.
 */
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Rendering;
using Xunit;

public class Settings : TitleTest
{
    SavedSettings File() => JsonUtility.FromJson<SavedSettings>(System.IO.File.ReadAllText(Path.Combine(data, "GameSettings.json")));
    /// <summary>
    /// The wheels are a struct copy, so reading is fine but a change needs the whole settings
    /// struct assigned back.
    /// </summary>
    static ColorGradingModel.LinearWheelsSettings Wheels(Camera c) => c.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings.colorWheels.linear;

    [Fact] // gamma included: renderCam keeps its own grading
    public void TitleOptionsWriteDefaultsAndApplyEachControl()
    {
        Screen.SetResolution(1600, 900, true); // the desktop's size, not the last mode
        MainMenuNav nav = Title();
        OptionsManager o = nav.GetComponent<OptionsManager>();
        SavedSettings s = File();
        Assert.True(s.hasRun && s.fullScreen && s.bloom && s.reflection && s.vSync && s.antialiasing && !s.tutorialCoplete);
        // Defaults: quality 3, volume 1, shader 2, gamma 0, sensitivity 2, and dropdown index 1,
        // which is the 1600 width.
        Assert.Equal((3, 1f, 2, 0f, 2f, 1), (s.qualitySettings, s.volumeSetting, s.shaderSettings, s.gammaSetting, s.mSens, o.resolutionDropdown.value));
        Assert.Equal((1, 1600), (s.resolutionIndex, Screen.width));
        PostProcessingProfile render = o.renderCam.GetComponent<PostProcessingBehaviour>().profile;
        ColorGradingModel.Settings g = render.colorGrading.settings;
        // A red lift on renderCam only lets the gamma step below show it changes gamma and keeps
        // the other wheel values.
        g.colorWheels.linear.lift = Color.red;
        // Settings is a struct, so the edited copy must be assigned back or the lift is lost.
        render.colorGrading.settings = g;
        Click("Options");
        o.fullScreenToggle.isOn = false;
        Assert.True(!Screen.fullScreen && Screen.fullScreenMode == FullScreenMode.Windowed);
        // Index 0 stands for 1280x720 in this list.
        o.resolutionDropdown.value = 0;
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        o.vSyncToggle.isOn = false;
        // Turning vSync off also sets limitFPS in the run's DataManager.
        Assert.True(QualitySettings.vSyncCount == 0 && DataManager.Ins.limitFPS);
        o.aaToggle.isOn = o.bloomToggle.isOn = o.screenSpaceReflectionToggle.isOn = false;
        // The three toggles must switch their effects off in the render, main and game profiles
        // alike.
        foreach (PostProcessingProfile p in new[] { render, o.mainCam.GetComponent<PostProcessingBehaviour>().profile, o.profileGame })
            Assert.False(p.antialiasing.enabled || p.bloom.enabled || p.screenSpaceReflection.enabled);
        o.gammaSlider.value = 0.5f;
        // The gamma slider writes the alpha of the linear gamma wheel in four profiles: both
        // cameras, the menu profile and the game profile.
        Assert.Equal((0.5f, 0.5f, 0.5f, 0.5f), (Wheels(o.mainCam).gamma.a, Wheels(o.renderCam).gamma.a, o.profileMenu.colorGrading.settings.colorWheels.linear.gamma.a, o.profileGame.colorGrading.settings.colorWheels.linear.gamma.a));
        Assert.Equal(Color.red, Wheels(o.renderCam).lift);
        o.soundVolumeSlider.value = 0.3f;
        Assert.Equal((0.3f, 0.3f), (AudioListener.volume, DataManager.Ins.curVol));
        // Forcing 1 first shows the quality change leaves vSyncCount at 0 instead of keeping the
        // forced value.
        QualitySettings.vSyncCount = 1;
        o.qualitySettings.value = 1;
        Assert.Equal((1, 0), (QualitySettings.GetQualityLevel(), QualitySettings.vSyncCount));
        o.shaderQuality.value = 0;
        // Shader index 0 gives Tier1; the later tests see index 1 give Tier2.
        Assert.Equal(GraphicsTier.Tier1, Graphics.activeTier);
        o.invertX.isOn = o.invertY.isOn = true;
        o.lookSensitivity.value = 5;
        StaticDataManager sdm = StaticDataManager.Ins;
        Assert.True(sdm.xval && sdm.yval && sdm.mSense == 5);
        Click("Apply");
        // Apply writes every changed control and returns to the main canvas.
        s = File();
        Assert.True(nav.mainCanvas.activeSelf && !s.fullScreen && !s.vSync && !s.antialiasing && !s.bloom && !s.reflection && s.xval && s.yval);
        Assert.Equal((0, 0.5f, 0.3f, 1, 0, 5f), (s.resolutionIndex, s.gammaSetting, s.volumeSetting, s.qualitySettings, s.shaderSettings, s.mSens));
        Click("Options");
        o.soundVolumeSlider.value = 0.9f;
        o.invertX.isOn = false;
        // Cancel undoes the 0.9 volume and the cleared invertX, bringing back the 0.3 saved by
        // Apply in the slider, the listener and curVol.
        Click("Cancel");
        Assert.True(nav.mainCanvas.activeSelf && o.invertX.isOn && sdm.xval);
        Assert.Equal((0.3f, 0.3f, 0.3f), (o.soundVolumeSlider.value, AudioListener.volume, DataManager.Ins.curVol));
        Clean();
    }

    [Fact] // a later enable loads the file into the controls and the run; Reset Tutorial saves the cleared flag
    public void TitleOptionsLoadTheFileAndResetTheTutorial()
    {
        Title();
        SavedSettings s = File();
        // The file is edited on disk while the options are closed, so only the next enable can
        // pick it up.
        s.volumeSetting = 0.4f; s.gammaSetting = -0.5f; s.mSens = 7; s.yval = s.tutorialCoplete = true; s.vSync = false; s.qualitySettings = 5; s.shaderSettings = 1;
        System.IO.File.WriteAllText(Path.Combine(data, "GameSettings.json"), JsonUtility.ToJson(s));
        // A second Title re-enables OptionsManager, which reads the edited file.
        OptionsManager o = Title().GetComponent<OptionsManager>();
        Assert.Equal((0.4f, -0.5f, 7f, 5, 1), (o.soundVolumeSlider.value, o.gammaSlider.value, o.lookSensitivity.value, o.qualitySettings.value, o.shaderQuality.value));
        Assert.True(o.invertY.isOn && !o.vSyncToggle.isOn && StaticDataManager.Ins.tutorialComplete);
        // Shader setting 1 maps to Tier2; the volume and sensitivity reach the listener and
        // StaticDataManager as well as the controls.
        Assert.Equal((0.4f, GraphicsTier.Tier2, 7f), (AudioListener.volume, Graphics.activeTier, StaticDataManager.Ins.mSense));
        Click("Options");
        Click("Reset Tutorial");
        // Reset Tutorial clears the flag in memory and on disk but rewrites the rest, so the 0.4
        // volume stays.
        Assert.False(StaticDataManager.Ins.tutorialComplete || File().tutorialCoplete);
        Assert.Equal(0.4f, File().volumeSetting);
        Host.Register("main", 3, MainLevel.Build);
        for (int run = 0; run < 2; run++) // the run keeps the settings, after a death too
        {
            // limitFPS is true because the file now holds vSync off.
            Assert.Equal((0.4f, true), (DataManager.Ins.curVol, DataManager.Ins.limitFPS));
            Host.Load("main"); Host.Run(2, 0.1f);
            Assert.Equal((0.4f, true), (AudioListener.volume, DataManager.Ins.limitFPS));
            // The second pass runs after this death call, checking the settings survive it.
            InGameUiHandler.Ins.Death(0, 0); Host.Run(0.5f, 0.1f);
        }
        Clean();
    }

    [Fact]
    public void InGameOptionsFromThePauseMenu()
    {
        Boot("main", 3, MainLevel.Build); Host.Run(1, 0.1f);
        InGameUiHandler ui = InGameUiHandler.Ins;
        InGameOptionsManager o = ui.inGameOptionSettings.GetComponent<InGameOptionsManager>();
        MFPP.Player p = MainLevel.player.GetComponent<MFPP.Player>();
        // Escape opens the pause menu; the step lets it process.
        Host.Press(KeyCode.Escape); Host.Step();
        System.IO.File.Delete(Path.Combine(data, "GameSettings.json")); // first run: the defaults take the desktop's size
        Screen.SetResolution(1280, 720, true);
        Click("Options");
        // The in-game options replace the pause panel and, without a file, start from vSync on and
        // full volume.
        Assert.True(ui.inGameOptionSettings.activeSelf && !ui.optionsPanel.activeSelf && o.vSyncToggle.isOn && o.soundVolumeSlider.value == 1);
        // The written defaults take index 0 for the 1280 desktop.
        Assert.Equal((1280, 0), (Screen.width, File().resolutionIndex));
        o.fullScreenToggle.isOn = o.vSyncToggle.isOn = o.aaToggle.isOn = o.bloomToggle.isOn = o.screenSpaceReflectionToggle.isOn = false;
        PostProcessingProfile cam = o.mainCam.GetComponent<PostProcessingBehaviour>().profile;
        foreach (PostProcessingProfile pr in new[] { cam, o.profileGame })
            Assert.False(pr.antialiasing.enabled || pr.bloom.enabled || pr.screenSpaceReflection.enabled);
        Assert.True(Screen.fullScreenMode == FullScreenMode.Windowed && QualitySettings.vSyncCount == 0);
        // Index 1 is 1600 wide; quality 5 and shader 1 give Tier2.
        o.resolutionDropdown.value = 1; o.qualitySettings.value = 5; o.shaderQuality.value = 1;
        Assert.Equal((1600, 5, GraphicsTier.Tier2), (Screen.width, QualitySettings.GetQualityLevel(), Graphics.activeTier));
        o.gammaSlider.value = -0.4f; o.soundVolumeSlider.value = 0.2f;
        Assert.Equal((-0.4f, -0.4f, -0.4f, 0.2f), (cam.colorGrading.settings.colorWheels.linear.gamma.a, o.profileMenu.colorGrading.settings.colorWheels.linear.gamma.a, o.profileGame.colorGrading.settings.colorWheels.linear.gamma.a, AudioListener.volume));
        o.invertX.isOn = true; o.lookSensitivity.value = 4;
        o.applyButton.onClick.Invoke();
        Assert.True(ui.optionsPanel.activeSelf && !ui.inGameOptionSettings.activeSelf);
        // Sensitivity 4 with X inverted gives -4 on X and 4 on Y.
        Assert.Equal((-4f, 4f), (p.Controls.MouseSensitivityX, p.Controls.MouseSensitivityY));
        SavedSettings s = File();
        Assert.True(!s.vSync && !s.bloom && s.xval && s.mSens == 4 && s.volumeSetting == 0.2f && s.resolutionIndex == 1);
        Click("Options");
        // The dropdown holds three resolutions.
        Assert.Equal(3, o.resolutionDropdown.options.Count);
        o.invertY.isOn = true; o.invertX.isOn = false; o.lookSensitivity.value = 8;
        // Setting the controls to 1 shows that Cancel puts back the applied -4 and 4 instead of
        // leaving the player unchanged.
        p.Controls.MouseSensitivityX = p.Controls.MouseSensitivityY = 1;
        o.cancel.onClick.Invoke();
        Assert.True(ui.optionsPanel.activeSelf && !ui.inGameOptionSettings.activeSelf && !StaticDataManager.Ins.yval && StaticDataManager.Ins.mSense == 4);
        Assert.Equal((-4f, 4f), (p.Controls.MouseSensitivityX, p.Controls.MouseSensitivityY));
        Clean();
    }
}
