using UnityEngine;

/// <summary>
/// The run's data: progress, achievement flags and the player's state, kept across scene loads
/// until Death ends the run. SaveGame writes and reads most fields under their own names.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager Ins;

    //General
    public int scene;
    public bool casualPlay;
    public bool hasSaved;
    public float curVol = 1;
    public bool limitFPS;
    public float runTime;

    //Player
    public bool camIsLocked;
    public bool canNotBePaused;
    public bool dying;
    public bool playerCrouch;
    public bool noCrouch;
    public bool isHiding;
    public bool tabletUp;
    public bool flashlightOn;
    // 600 is a full charge, drained by the second while the light is on.
    public float flashlightPower = 600;
    public bool hasNaveHelper;
    public bool navHelperFirst;
    public bool hasPad;

    //Counters
    public int placeboButton;
    public int proximity;
    public int bioReads;
    public int seen;
    public int recharges;

    //Achievement flags
    public bool _hasFlashLight;
    public bool _lightOn;
    public bool _turboButton;
    public bool _hide;
    public bool _tutorialDone;
    public bool _die;
    public bool _beatGame;
    public bool _cardCollect;
    public bool _hideDie;
    public bool _shurin;
    public bool _amada;
    public bool _wilrem;
    public bool _ark;
    public bool _stayDown;
    public bool _EEdev;
    public bool _noCharge;
    public bool _cleanRun;
    public bool _pButtons;
    public bool _noSee;
    public bool _cheat;
    public bool _ivoted;
    public bool _dataMine;
    public bool _tablet;
    public bool _noKill;

    //Level
    public bool monsterOut;
    public int nodeSet;
    public bool navDoorOpen;
    public bool testingSwitched;
    public bool[] portCount = new bool[11];
    public bool[] cubes = new bool[5];
    public bool[] cubesInPlace = new bool[5];
    public bool MainDoorPuzzleComplete;
    public int activePuzzle;
    public bool PuzzleRoom1Complete;
    public bool PuzzleRoom2Complete;
    public bool PuzzleRoom3Complete;
    public bool PuzzleRoom4Complete;
    public bool p1doorChoice;
    public bool p2doorChoice;
    public bool p3doorChoice;
    public bool p4doorChoice;
    public int p1doornum;
    public int p2doornum;
    public int p3doornum;
    public int p4doornum;
    public int puzzle1choice;
    public int puzzle2choice;
    public int puzzle3choice;
    public int puzzle4choice;
    public bool allComplete;
    // The rooms' names in the order they were completed; free slots hold "empty".
    public string[] puzzleComp = { "empty", "empty", "empty", "empty" };
    public bool TerminalSwitchesOn;
    public bool TerminalDoorSolve;
    public bool TermSwitch1;
    public bool TermSwitch2;
    public bool TermSwitch3;
    public bool TermSwitch4;
    public bool keyBase;
    public bool keyPartAmada;
    public bool keyPartShurin;
    public bool keyPartWilrem;
    public bool keyPartArk;
    public bool keyPartCount;
    public bool keyPartEnd;
    public bool valve1Turn;
    public bool valve2Turn;
    public bool valve3Turn;
    public bool valve4Turn;
    public bool pressureSolved;
    public bool endPuzzleSolved;
    public bool cardDoorOpen;
    public bool testDoorOpen;
    public bool pDoorOpen;
    // The purge wheels' code, set in the inspector; not saved.
    public int[] endSeq = new int[11];

    //Twitch
    public bool connected;
    public bool twitchintOn;
    public string twitchauth;
    public string twitchchannel;
    public string twitchname;

    // Setting one of these to true records the achievement flag and tells Steam, with the key
    // SteamHandler numbers it by.
    public bool HasFlashLight { get { return _hasFlashLight; } set { _hasFlashLight = value; Achieve(value, 1); } }
    public bool TurboButton { get { return _turboButton; } set { _turboButton = value; Achieve(value, 2); } }
    public bool HideSpot { get { return _hide; } set { _hide = value; Achieve(value, 3); } }
    public bool TutorialDone { get { return _tutorialDone; } set { _tutorialDone = value; Achieve(value, 5); } }
    public bool Die { get { return _die; } set { _die = value; Achieve(value, 6); } }
    public bool CardCollect { get { return _cardCollect; } set { _cardCollect = value; Achieve(value, 8); } }
    public bool HideDie { get { return _hideDie; } set { _hideDie = value; Achieve(value, 9); } }
    public bool PButtons { get { return _pButtons; } set { _pButtons = value; Achieve(value, 17); } }
    public bool Cheat { get { return _cheat; } set { _cheat = value; Achieve(value, 19); } }
    public bool Ivoted { get { return _ivoted; } set { _ivoted = value; Achieve(value, 22); } }
    public bool DataMine { get { return _dataMine; } set { _dataMine = value; Achieve(value, 23); } }
    public bool Tablet { get { return _tablet; } set { _tablet = value; Achieve(value, 24); } }
    public bool NoKill { get { return _noKill; } set { _noKill = value; Achieve(value, 25); } }

    private void Awake()
    {
        Ins = this;
        DontDestroyOnLoad(gameObject);
    }

    void Achieve(bool done, int key)
    {
        if (done)
        {
            SteamHandler.Ins.ChangeAchievementState(key);
        }
    }

    /// <summary>
    /// Ends the run's data. The title scene makes a fresh DataManager.
    /// </summary>
    public void Death()
    {
        Destroy(gameObject);
    }
}
