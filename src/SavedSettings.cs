/// <summary>
/// The settings kept in GameSettings.json by the options menus.
/// </summary>
[System.Serializable]
public class SavedSettings
{
    public bool hasRun;
    public bool fullScreen;
    public bool bloom;
    public bool reflection;
    public int qualitySettings;
    public float volumeSetting;
    public bool vSync;
    public int shaderSettings;
    public float gammaSetting;
    public float mSens;
    public bool xval;
    public bool yval;
    public int resolutionIndex;
    public bool antialiasing;
    public bool tutorialCoplete;
}
