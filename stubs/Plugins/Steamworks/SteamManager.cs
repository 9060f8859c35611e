// Stands in for SteamManager, the behaviour that comes with Steamworks.NET: it starts the Steam API
// in Awake and runs the due callbacks each frame. Here starting is just marking the stand-in up.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    /// <summary>True while a SteamManager that has woken is alive.</summary>
    public static bool Initialized { get { return instance != null; } }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        SteamAPI.RunCallbacks();
    }
}
