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
        // The latest instance to wake replaces the static reference; earlier ones are not
        // destroyed.
        Ins = this;
        DontDestroyOnLoad(this);
    }
}
