using UnityEngine;
using System.IO;

public class TutorialSaveSystem : MonoBehaviour
{
    public static TutorialSaveSystem Ins;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// Marks the tutorial complete in GameSettings.json, keeping the other settings, so later
    /// launches skip it.
    /// </summary>
    public void TutorialComplete()
    {
        string path = Application.persistentDataPath + "/GameSettings.json";
        SavedSettings savedSettings = new SavedSettings();
        if (File.Exists(path))
        {
            savedSettings = JsonUtility.FromJson<SavedSettings>(File.ReadAllText(path));
        }
        savedSettings.tutorialCoplete = true;
        File.WriteAllText(path, JsonUtility.ToJson(savedSettings, true));
    }
}
