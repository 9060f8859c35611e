using UnityEngine;

/// <summary>
/// The player's flashlight in the end level, brought back after a load.
/// </summary>
public class PlayerBehaviorEnd : MonoBehaviour
{
    public static PlayerBehaviorEnd Ins;

    public GameObject flashLight;
    public bool canTurnOnFlashlight;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// Called by SaveGame after it has restored DataManager.
    /// </summary>
    public void loadData()
    {
        canTurnOnFlashlight = DataManager.Ins._hasFlashLight && DataManager.Ins.flashlightPower > 0;
        if (DataManager.Ins._hasFlashLight)
        {
            flashLight.GetComponent<Light>().color = new Color(0.7058f, 0.9269f, 1);
        }
        DataManager.Ins.flashlightOn = canTurnOnFlashlight && DataManager.Ins.flashlightOn;
        flashLight.GetComponent<Light>().enabled = DataManager.Ins.flashlightOn;
    }
}
