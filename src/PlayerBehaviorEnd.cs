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
        canTurnOnFlashlight = PlayerBehavior.LoadFlashlight(flashLight);
    }
}
