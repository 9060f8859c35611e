using UnityEngine;
using MFPP;

/// <summary>
/// The player's own state beside MFPP.Player: the collar timer, the flashlight, the tablet, the nav
/// helper, the creature's distance and sight, the deaths, and the trigger volumes walked into.
/// </summary>
public class PlayerBehavior : MonoBehaviour
{
    public static PlayerBehavior Ins;

    public GameObject flashLight;
    public bool canTurnOnFlashlight;
    public GameObject monster;
    public bool canSeeMonster;
    public bool inPuzzleRoom;
    public float dist;

    //Collar
    public float timerValue;
    public float fullTime = 600;
    // Below this many seconds the warning sound plays.
    public float lowTime = 60;
    bool warned;
    bool collarKilled;

    //Tablet: the raised tablet and its pages (0 first pickup, 1 to 11 the data ports)
    public GameObject tabletScreen;
    public GameObject[] tabletPages;

    // The nav helper (the object with Helper.cs)
    public GameObject navHelper;

    // Told of a death when the Twitch chat is on.
    public TwitchInGame twitch;

    private void Awake()
    {
        Ins = this;
        timerValue = fullTime;
    }

    private void Start()
    {
        if (!StaticDataManager.Ins.runNotip)
        {
            InGameUiHandler.Ins.StartCoroutine("RunTip");
        }
    }

    /// <summary>
    /// A bio-read fills the collar again.
    /// </summary>
    public void ResetCounter()
    {
        timerValue = fullTime;
        if (warned)
        {
            AudioManager.Ins.StopSound(0, 6, 2);
            warned = false;
        }
    }

    /// <summary>
    /// A death has begun: no control, the camera locked, dying (CamManager.PreDeath too).
    /// </summary>
    public void Lock()
    {
        GetComponent<Player>().pauseChar = true;
        DataManager.Ins.camIsLocked = true;
        DataManager.Ins.dying = true;
    }

    void TellChat()
    {
        if (DataManager.Ins.connected && twitch != null)
        {
            twitch.Playerdied();
        }
    }

    public void monsterDeath()
    {
        Lock();
        TellChat();
    }

    /// <summary>
    /// 1: dragged out of the hiding spot; 2: dying.
    /// </summary>
    public void HideDeath(int stage)
    {
        Lock();
        if (stage == 1)
        {
            DataManager.Ins.isHiding = false;
        }
        if (stage == 2)
        {
            TellChat();
        }
    }

    public void TabletUse(int page)
    {
        DataManager.Ins.tabletUp = true;
        InteractController.Ins.tabletUp = true;
        InGameUiHandler.Ins.canCast = false;
        GetComponent<Player>().pauseChar = true;
        tabletScreen.SetActive(true);
        for (int i = 0; i < tabletPages.Length; i++)
        {
            tabletPages[i].SetActive(i == page);
        }
    }

    public void TabletDown()
    {
        DataManager.Ins.tabletUp = false;
        InteractController.Ins.tabletUp = false;
        InGameUiHandler.Ins.canCast = true;
        GetComponent<Player>().pauseChar = false;
        tabletScreen.SetActive(false);
    }

    /// <summary>
    /// Sends the helper out from where the player stands.
    /// </summary>
    public void NavHelper()
    {
        navHelper.transform.position = transform.position;
        navHelper.SetActive(true);
    }

    public void HelperStop()
    {
        navHelper.SetActive(false);
    }

    /// <summary>
    /// The flashlight as the save left it: its light on or off, and whether it can be switched on
    /// (returned). PlayerBehaviorEnd does the same in the end level.
    /// </summary>
    public static bool LoadFlashlight(GameObject flashLight)
    {
        bool usable = DataManager.Ins._hasFlashLight && DataManager.Ins.flashlightPower > 0;
        if (DataManager.Ins._hasFlashLight)
        {
            flashLight.GetComponent<Light>().color = new Color(0.7058f, 0.9269f, 1);
        }
        DataManager.Ins.flashlightOn = usable && DataManager.Ins.flashlightOn;
        flashLight.GetComponent<Light>().enabled = DataManager.Ins.flashlightOn;
        return usable;
    }

    /// <summary>
    /// Called by SaveGame after it has restored DataManager.
    /// </summary>
    public void loadData()
    {
        canTurnOnFlashlight = LoadFlashlight(flashLight);
        InGameUiHandler.Ins.NavIconToggle(DataManager.Ins.hasNaveHelper);
        if (DataManager.Ins.hasPad)
        {
            InGameUiHandler.Ins.tablet.SetActive(true);
        }
    }

    void Collar()
    {
        if (DataManager.Ins.dying || collarKilled)
        {
            return;
        }
        // deltaTime is 0 while paused.
        timerValue -= Time.deltaTime;
        if (timerValue < lowTime && !warned)
        {
            warned = true;
            AudioManager.Ins.PlaySound(0, 6, 2, true);
        }
        if (timerValue <= 0)
        {
            timerValue = 0;
            collarKilled = true;
            Lock();
            TellChat();
            InGameUiHandler.Ins.Death(2f, 4f);
        }
    }

    void Flashlight()
    {
        Light light = flashLight.GetComponent<Light>();
        if (KeyBindingManager.GetKeyDown(KeyAction.Flashlight) && canTurnOnFlashlight)
        {
            light.enabled = !light.enabled;
            DataManager.Ins.flashlightOn = light.enabled;
            if (light.enabled && !DataManager.Ins._lightOn)
            {
                DataManager.Ins._lightOn = true;
                SteamHandler.Ins.ChangeAchievementState(4);
            }
        }
        if (DataManager.Ins.flashlightOn)
        {
            DataManager.Ins.flashlightPower -= Time.deltaTime;
            if (DataManager.Ins.flashlightPower <= 0)
            {
                DataManager.Ins.flashlightPower = 0;
                DataManager.Ins.flashlightOn = false;
                light.enabled = false;
                canTurnOnFlashlight = false;
            }
        }
    }

    private void Update()
    {
        Collar();
        Flashlight();

        if (DataManager.Ins.hasNaveHelper && KeyBindingManager.GetKeyDown(KeyAction.NavHelper))
        {
            NavHelper();
        }

        dist = Vector3.Distance(transform.position, monster.transform.position);
        // In view: in front of the camera and inside its frame.
        Vector3 view = Camera.main.WorldToViewportPoint(monster.transform.position);
        canSeeMonster = monster.activeInHierarchy && view.z > 0 && view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1;

        DataManager.Ins.playerCrouch = GetComponent<Player>().IsCrouching;
        DataManager.Ins.runTime += Time.deltaTime;
    }

    // The scene's trigger volumes, by name.
    private void OnTriggerEnter(Collider other)
    {
        switch (other.name)
        {
            case "HideInside":
                DataManager.Ins.isHiding = true;
                break;
            case "LargePuzzleRoom":
                inPuzzleRoom = true;
                break;
            case "MonsterReach":
                MonsterChase.Ins.KillCheck();
                break;
            case "ElevatorTrigger":
                FinalDoors.Ins.OpenElevator();
                break;
            case "LevelEnd":
                FinalDoors.Ins.EndGameJump();
                break;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        switch (other.name)
        {
            case "HideInside":
                DataManager.Ins.isHiding = false;
                break;
            case "LargePuzzleRoom":
                inPuzzleRoom = false;
                break;
        }
    }
}
