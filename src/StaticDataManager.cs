using UnityEngine;

/// <summary>
/// Holds settings and the connection state so they carry over between scenes.
/// </summary>
public class StaticDataManager : MonoBehaviour {

    public static StaticDataManager Ins;

    public bool tutorialComplete;

    //Settings
    public bool lightNotip;
    public bool runNotip;
    public bool bigHead;
    public bool xval;
    public bool yval;
    public float mSense;

    //Twitch
    public bool twitchConnected;
    public float twitchTimerValue;

    private void Awake()
    {
        // The first instance is kept; a copy from a reloaded scene removes itself.
        if (Ins != null)
        {
            Destroy(gameObject);
            return;
        }
        Ins = this;
        DontDestroyOnLoad(this);
    }
}
