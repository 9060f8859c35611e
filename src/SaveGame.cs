/*
 * Saves and restores game progress through the QuickSave library, using an AES-protected root
 * named "Elog" and an optional root named "twitch". SaveData writes the fields shared by every
 * scene from DataManager.Ins and the player transform. When the current scene is 3, it then writes
 * a second batch of puzzle, monster and door state. LoadScene reads only the saved scene number
 * into DataManager.Ins.scene and switches to the matching loader scene. LoadData depends on that
 * number already being set: it restores the shared fields, then either hands off to
 * PlayerBehaviorEnd (scene 4) or rebuilds the scene-3 world by calling many singleton managers in
 * a fixed order.
 */
using UnityEngine;
using System.IO;
using CI.QuickSave;

public class SaveGame : MonoBehaviour
{
    /// <summary>
    /// Singleton handle that other scripts use to reach this component. It is assigned only in
    /// Start, so it is null until Start has run on some instance, and a later instance's Start
    /// replaces it.
    /// </summary>
    public static SaveGame Ins;
    /// <summary>
    /// Created in Start and reused by every method. Each method sets the AES mode and the password
    /// on it before opening a reader or writer, so Save, Load and LoadScene all use the same mode
    /// and password, which is what lets a file written by SaveData be read back.
    /// </summary>
    public QuickSaveSettings settings;
    /// <summary>
    /// Scene object whose transform is saved under "PPos"/"PRot" and restored only in the scene-3
    /// branch of LoadData.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Scene object whose transform is saved under "MPos"/"MRot" only when the scene is 3. In
    /// LoadData it may be overwritten by a fixed position in casual play.
    /// </summary>
    public GameObject monster;
    /// <summary>
    /// Written under the key "version" with every save.
    /// </summary>
    private int version = 1;
    public void Start()
    {
        Ins = this;
        // Settings must exist before SaveData, LoadData or LoadScene run, because those methods
        // set properties on this object without checking it for null.
        settings = new QuickSaveSettings();
    }

    /// <summary>
    /// Writes the full save in one or two commits. The shared block is always committed first. A
    /// scene-3 block follows only when DataManager.Ins.scene is 3, so saves made in other scenes
    /// hold none of the puzzle keys that LoadData reads in its scene-3 branch.
    /// </summary>
    public void SaveData()
    {
        settings.SecurityMode = SecurityMode.Aes;

        settings.Password = "<SAVE_PASSWORD>";
        
        
        // Opens a writer on the "Elog" root. Key strings must match LoadData's Read calls exactly,
        // because values are looked up by name rather than by order.
        var writer = QuickSaveWriter.Create("Elog", settings);

        writer.Write("version", version);
        // The player transform is written for every scene, but LoadData reads it back only inside
        // its scene-3 branch.
        writer.Write("PPos", player.transform.position);
        writer.Write("PRot", player.transform.rotation);
        // Several keys written here for every scene, such as casualPlay, curVol, limitFPS and
        // _EEdev, are also read back only inside the scene-3 branch of LoadData.
        writer.Write("casualPlay", DataManager.Ins.casualPlay);
        writer.Write("_hasFlashLight", DataManager.Ins._hasFlashLight);
        writer.Write("_lightOn", DataManager.Ins._lightOn);
        writer.Write("curVol", DataManager.Ins.curVol);
        writer.Write("limitFPS", DataManager.Ins.limitFPS);
        writer.Write("playerCrouch", DataManager.Ins.playerCrouch);
        // This is the key LoadScene reads to decide which loader scene to open. LoadData never
        // reads it and relies on DataManager.Ins.scene having been set beforehand.
        writer.Write("DM-scene", DataManager.Ins.scene);
        writer.Write("_EEdev", DataManager.Ins._EEdev);
        writer.Write("runTime", DataManager.Ins.runTime);
        writer.Write("_die", DataManager.Ins._die);
        writer.Write("_beatGame", DataManager.Ins._beatGame);
        writer.Write("_cardCollect", DataManager.Ins._cardCollect);
        writer.Write("_hideDie", DataManager.Ins._hideDie);
        writer.Write("_shurin", DataManager.Ins._shurin);
        writer.Write("_amada", DataManager.Ins._amada);
        writer.Write("_wilrem", DataManager.Ins._wilrem);
        writer.Write("_ark", DataManager.Ins._ark);
        writer.Write("_stayDown", DataManager.Ins._stayDown);
        writer.Write("_noCharge", DataManager.Ins._noCharge);
        writer.Write("_cleanRun", DataManager.Ins._cleanRun);
        writer.Write("_pButtons", DataManager.Ins._pButtons);
        writer.Write("_noSee", DataManager.Ins._noSee);
        writer.Write("_cheat", DataManager.Ins._cheat);
        writer.Write("placeboButton", DataManager.Ins.placeboButton);
        writer.Write("proximity", DataManager.Ins.proximity);
        writer.Write("bioReads", DataManager.Ins.bioReads);
        writer.Write("seen", DataManager.Ins.seen);
        writer.Write("recharges", DataManager.Ins.recharges);
        writer.Write("_turboButton", DataManager.Ins._turboButton);
        writer.Write("_tutorialDone", DataManager.Ins._tutorialDone);
        writer.Write("_hide", DataManager.Ins._hide);
        writer.Write("flashlightOn", DataManager.Ins.flashlightOn);
        // Nothing written above is stored until Commit runs.
        writer.Commit();

        if (DataManager.Ins.scene == 3)
        {
            // The scene-3 keys go through a second writer opened on the same "Elog" root after the
            // first commit. LoadData reads them back through that same root.
            var writer2 = QuickSaveWriter.Create("Elog", settings);

            writer2.Write("hasNaveHelper", DataManager.Ins.hasNaveHelper);
            writer2.Write("navHelperFirst", DataManager.Ins.navHelperFirst);
            writer2.Write("navDoorOpen", DataManager.Ins.navDoorOpen);
            writer2.Write("hasPad", DataManager.Ins.hasPad);
            writer2.Write("testingSwitched", DataManager.Ins.testingSwitched);
            writer2.Write("_ivoted", DataManager.Ins._ivoted);

            // The array is stored one element per key, with 1-based key suffixes, so index 0
            // becomes "portCount1". portCount must have at least 11 elements, or index 10 throws.
            // LoadData reads each key back as a bool.
            writer2.Write("portCount1", DataManager.Ins.portCount[0]);
            writer2.Write("portCount2", DataManager.Ins.portCount[1]);
            writer2.Write("portCount3", DataManager.Ins.portCount[2]);
            writer2.Write("portCount4", DataManager.Ins.portCount[3]);
            writer2.Write("portCount5", DataManager.Ins.portCount[4]);
            writer2.Write("portCount6", DataManager.Ins.portCount[5]);
            writer2.Write("portCount7", DataManager.Ins.portCount[6]);
            writer2.Write("portCount8", DataManager.Ins.portCount[7]);
            writer2.Write("portCount9", DataManager.Ins.portCount[8]);
            writer2.Write("portCount10", DataManager.Ins.portCount[9]);
            writer2.Write("portCount11", DataManager.Ins.portCount[10]);

            // The monster transform is saved only for scene 3, alongside state taken from
            // PbuttonsManager and HideSystemController rather than from DataManager.
            writer2.Write("MPos", monster.transform.position);
            writer2.Write("MRot", monster.transform.rotation);

            writer2.Write("PBpressed", PbuttonsManager.Ins.pressed);
            writer2.Write("prevDoor", HideSystemController.Ins.prevDoorName);

            // Five collection flags and five placement flags are stored with 1-based suffixes, so
            // cubes[0] becomes "rcube1" and cubesInPlace[0] becomes "rCubePlace1". Both arrays
            // need at least five elements.
            writer2.Write("rcube1", DataManager.Ins.cubes[0]);
            writer2.Write("rcube2", DataManager.Ins.cubes[1]);
            writer2.Write("rcube3", DataManager.Ins.cubes[2]);
            writer2.Write("rcube4", DataManager.Ins.cubes[3]);
            writer2.Write("rcube5", DataManager.Ins.cubes[4]);
            writer2.Write("rCubePlace1", DataManager.Ins.cubesInPlace[0]);
            writer2.Write("rCubePlace2", DataManager.Ins.cubesInPlace[1]);
            writer2.Write("rCubePlace3", DataManager.Ins.cubesInPlace[2]);
            writer2.Write("rCubePlace4", DataManager.Ins.cubesInPlace[3]);
            writer2.Write("rCubePlace5", DataManager.Ins.cubesInPlace[4]);

            writer2.Write("MainDoorPuzzleComplete", DataManager.Ins.MainDoorPuzzleComplete);
            writer2.Write("PuzzleRoom1Complete", DataManager.Ins.PuzzleRoom1Complete);
            writer2.Write("p1doorChoice", DataManager.Ins.p1doorChoice);
            writer2.Write("PuzzleRoom2Complete", DataManager.Ins.PuzzleRoom2Complete);
            writer2.Write("p2doorChoice", DataManager.Ins.p2doorChoice);
            writer2.Write("PuzzleRoom3Complete", DataManager.Ins.PuzzleRoom3Complete);
            writer2.Write("p3doorChoice", DataManager.Ins.p3doorChoice);
            writer2.Write("PuzzleRoom4Complete", DataManager.Ins.PuzzleRoom4Complete);
            writer2.Write("p4doorChoice", DataManager.Ins.p4doorChoice);
            writer2.Write("nodeSet", DataManager.Ins.nodeSet);
            writer2.Write("TerminalDoorSolve", DataManager.Ins.TerminalDoorSolve);
            writer2.Write("TerminalSwitchesOn", DataManager.Ins.TerminalSwitchesOn);
            writer2.Write("TermSwitch1", DataManager.Ins.TermSwitch1);
            writer2.Write("TermSwitch2", DataManager.Ins.TermSwitch2);
            writer2.Write("TermSwitch3", DataManager.Ins.TermSwitch3);
            writer2.Write("TermSwitch4", DataManager.Ins.TermSwitch4);
            writer2.Write("puzzle1choice", DataManager.Ins.puzzle1choice);
            writer2.Write("puzzle2choice", DataManager.Ins.puzzle2choice);
            writer2.Write("puzzle3choice", DataManager.Ins.puzzle3choice);
            writer2.Write("puzzle4choice", DataManager.Ins.puzzle4choice);
            writer2.Write("p1doornum", DataManager.Ins.p1doornum);
            writer2.Write("p2doornum", DataManager.Ins.p2doornum);
            writer2.Write("p3doornum", DataManager.Ins.p3doornum);
            writer2.Write("p4doornum", DataManager.Ins.p4doornum);
            writer2.Write("activePuzzle", DataManager.Ins.activePuzzle);
            writer2.Write("allComplete", DataManager.Ins.allComplete);
            writer2.Write("isHiding", DataManager.Ins.isHiding);
            writer2.Write("noCrouch", DataManager.Ins.noCrouch);
            writer2.Write("flashlightPower", DataManager.Ins.flashlightPower);
            writer2.Write("keyBase", DataManager.Ins.keyBase);
            writer2.Write("keyPartAmada", DataManager.Ins.keyPartAmada);
            writer2.Write("keyPartShurin", DataManager.Ins.keyPartShurin);
            writer2.Write("keyPartWilrem", DataManager.Ins.keyPartWilrem);
            writer2.Write("keyPartArk", DataManager.Ins.keyPartArk);
            writer2.Write("keyPartCount", DataManager.Ins.keyPartCount);
            writer2.Write("keyPartEnd", DataManager.Ins.keyPartEnd);
            writer2.Write("monsterOut", DataManager.Ins.monsterOut);
            writer2.Write("valve1Turn", DataManager.Ins.valve1Turn);
            writer2.Write("valve2Turn", DataManager.Ins.valve2Turn);
            writer2.Write("valve3Turn", DataManager.Ins.valve3Turn);
            writer2.Write("valve4Turn", DataManager.Ins.valve4Turn);
            writer2.Write("pressureSolved", DataManager.Ins.pressureSolved);
            writer2.Write("endPuzzleSolved", DataManager.Ins.endPuzzleSolved);
            writer2.Write("cardDoorOpen", DataManager.Ins.cardDoorOpen);
            writer2.Write("testDoorOpen", DataManager.Ins.testDoorOpen);
            writer2.Write("pDoorOpen", DataManager.Ins.pDoorOpen);
            // ledKey, timerValue and cardDestroyed come from their own singletons, and LoadData
            // writes them back to those same singletons.
            writer2.Write("ledkey", DoorControllerPuzzle.Ins.ledKey);
            writer2.Write("timerValue", PlayerBehavior.Ins.timerValue);
            writer2.Write("puzzleComp", DataManager.Ins.puzzleComp);
            writer2.Write("cardDestroyed", KeyCardManager.Ins.cardDestroyed);
            // Commits the scene-3 keys. If this block did not run, the root holds only the shared
            // keys from the first commit.
            writer2.Commit();
        }


    }
    /// <summary>
    /// Restores state in three stages. Twitch credentials are read if that root exists. The shared
    /// Elog fields are then read for any scene. Finally, a branch for scene 4 or scene 3 runs. The
    /// scene-3 branch reads each flag and, where needed, immediately calls the owning manager so
    /// that scene objects match it. Several calls depend on values read just before them, so
    /// reordering reads and calls can restore objects from stale values.
    /// </summary>
    public void LoadData()
    {
        settings.SecurityMode = SecurityMode.Aes;

        settings.Password = "<SAVE_PASSWORD>";


        // The "twitch" root is separate from the game save and is not written by SaveData. It is
        // read with the same settings, so it must have been saved with the same mode and password.
        if (QuickSaveRoot.Exists("twitch"))
        {
            var twitchReader = QuickSaveReader.Create("twitch", settings);

            DataManager.Ins.twitchauth = twitchReader.Read<string>("twitchauth");
            DataManager.Ins.twitchchannel = twitchReader.Read<string>("twitchchannel");
            DataManager.Ins.twitchname = twitchReader.Read<string>("twitchname");
        }

        // When no "Elog" root exists, nothing below runs: hasSaved keeps its old value and every
        // DataManager field stays as it is.
        if (QuickSaveRoot.Exists("Elog"))
        {
            // hasSaved is set as soon as the root exists, before any value is read.
            DataManager.Ins.hasSaved = true;
            var reader = QuickSaveReader.Create("Elog", settings);

            // These shared fields are restored for every scene. _hasFlashLight is used again near
            // the end of the scene-3 branch to decide whether FlashlightPuzzle reloads.
            DataManager.Ins._hasFlashLight = reader.Read<bool>("_hasFlashLight");
            DataManager.Ins._lightOn = reader.Read<bool>("_lightOn");
            DataManager.Ins._turboButton = reader.Read<bool>("_turboButton");
            DataManager.Ins._tutorialDone = reader.Read<bool>("_tutorialDone");
            DataManager.Ins._hide = reader.Read<bool>("_hide");
            DataManager.Ins.flashlightOn = reader.Read<bool>("flashlightOn");
            DataManager.Ins.playerCrouch = reader.Read<bool>("playerCrouch");
            DataManager.Ins.runTime = reader.Read<float>("runTime");
            DataManager.Ins._die = reader.Read<bool>("_die");
            DataManager.Ins._beatGame = reader.Read<bool>("_beatGame");
            DataManager.Ins._cardCollect = reader.Read<bool>("_cardCollect");
            DataManager.Ins._hideDie = reader.Read<bool>("_hideDie");
            DataManager.Ins._shurin = reader.Read<bool>("_shurin");
            DataManager.Ins._amada = reader.Read<bool>("_amada");
            DataManager.Ins._wilrem = reader.Read<bool>("_wilrem");
            DataManager.Ins._ark = reader.Read<bool>("_ark");
            DataManager.Ins._stayDown = reader.Read<bool>("_stayDown");
            DataManager.Ins._noCharge = reader.Read<bool>("_noCharge");
            DataManager.Ins._cleanRun = reader.Read<bool>("_cleanRun");
            DataManager.Ins._pButtons = reader.Read<bool>("_pButtons");
            DataManager.Ins._noSee = reader.Read<bool>("_noSee");
            DataManager.Ins._cheat = reader.Read<bool>("_cheat");
            DataManager.Ins.placeboButton = reader.Read<int>("placeboButton");
            DataManager.Ins.proximity = reader.Read<int>("proximity");
            DataManager.Ins.bioReads = reader.Read<int>("bioReads");
            DataManager.Ins.seen = reader.Read<int>("seen");
            DataManager.Ins.recharges = reader.Read<int>("recharges");

            // For scene 4, control passes to PlayerBehaviorEnd after the shared fields are set. No
            // player or monster transform is applied here.
            if (DataManager.Ins.scene == 4)
            {
                PlayerBehaviorEnd.Ins.loadData();
            }

            // Scene-3 restore. For most flags the pattern is to read the flag and, if it is set,
            // call the object or manager that shows it. A false flag leaves the scene in its
            // default state.
            if (DataManager.Ins.scene == 3)
            {
                DataManager.Ins._ivoted = reader.Read<bool>("_ivoted");
                DataManager.Ins.keyBase = reader.Read<bool>("keyBase");
                DataManager.Ins.testingSwitched = reader.Read<bool>("testingSwitched");
                DataManager.Ins.hasNaveHelper = reader.Read<bool>("hasNaveHelper");
                // If the helper was already picked up, access object 16 is hidden and the nav icon
                // is shown.
                if (DataManager.Ins.hasNaveHelper)
                {
                    ObjectHolder.Ins.AccessObjects[16].SetActive(false);
                    InGameUiHandler.Ins.NavIconToggle(true);
                }
                DataManager.Ins.navHelperFirst = reader.Read<bool>("navHelperFirst");
                DataManager.Ins.navDoorOpen = reader.Read<bool>("navDoorOpen");
                // If the door was open at save time, NavPuzzle opens it again through OpenDoorNS.
                if (DataManager.Ins.navDoorOpen)
                {
                    NavPuzzle.Ins.OpenDoorNS();
                }
                DataManager.Ins.hasPad = reader.Read<bool>("hasPad");
                // If the pad was already held, access object 17 is hidden and the UI tablet is
                // enabled.
                if (DataManager.Ins.hasPad)
                {
                    ObjectHolder.Ins.AccessObjects[17].SetActive(false);
                    InGameUiHandler.Ins.tablet.SetActive(true);
                }

                // The placement flags are read before the collection flags because each cube
                // branch below chooses between the UI icon and the placed dummy based on them.
                DataManager.Ins.cubesInPlace[0] = reader.Read<bool>("rCubePlace1");
                DataManager.Ins.cubesInPlace[1] = reader.Read<bool>("rCubePlace2");
                DataManager.Ins.cubesInPlace[2] = reader.Read<bool>("rCubePlace3");
                DataManager.Ins.cubesInPlace[3] = reader.Read<bool>("rCubePlace4");
                DataManager.Ins.cubesInPlace[4] = reader.Read<bool>("rCubePlace5");

                // Each cube follows the same rule. If it was collected, the world cube is hidden.
                // Then an unplaced cube shows its UI icon, while a placed cube shows its dummy.
                // For example, rcube3 true with rCubePlace3 false hides ObjectHolder.cubes[2] and
                // shows InGameUiHandler.cubes[2]. An uncollected cube changes nothing, whatever
                // its placement flag says.
                DataManager.Ins.cubes[0] = reader.Read<bool>("rcube1");
                if (DataManager.Ins.cubes[0])
                {
                    ObjectHolder.Ins.cubes[0].SetActive(false);
                    if (!DataManager.Ins.cubesInPlace[0])
                    {
                        InGameUiHandler.Ins.cubes[0].SetActive(true);
                    }
                    else if (DataManager.Ins.cubesInPlace[0])
                    {
                        ObjectHolder.Ins.cubeDummy[0].SetActive(true);
                    }
                }
                DataManager.Ins.cubes[1] = reader.Read<bool>("rcube2");
                if (DataManager.Ins.cubes[1])
                {
                    ObjectHolder.Ins.cubes[1].SetActive(false);
                    if (!DataManager.Ins.cubesInPlace[1])
                    {
                        InGameUiHandler.Ins.cubes[1].SetActive(true);
                    }
                    else if (DataManager.Ins.cubesInPlace[1])
                    {
                        ObjectHolder.Ins.cubeDummy[1].SetActive(true);
                    }
                }
                DataManager.Ins.cubes[2] = reader.Read<bool>("rcube3");
                if (DataManager.Ins.cubes[2])
                {
                    ObjectHolder.Ins.cubes[2].SetActive(false);
                    if (!DataManager.Ins.cubesInPlace[2])
                    {
                        InGameUiHandler.Ins.cubes[2].SetActive(true);
                    }
                    else if (DataManager.Ins.cubesInPlace[2])
                    {
                        ObjectHolder.Ins.cubeDummy[2].SetActive(true);
                    }
                }
                DataManager.Ins.cubes[3] = reader.Read<bool>("rcube4");
                if (DataManager.Ins.cubes[3])
                {
                    ObjectHolder.Ins.cubes[3].SetActive(false);
                    if (!DataManager.Ins.cubesInPlace[3])
                    {
                        InGameUiHandler.Ins.cubes[3].SetActive(true);
                    }
                    else if (DataManager.Ins.cubesInPlace[3])
                    {
                        ObjectHolder.Ins.cubeDummy[3].SetActive(true);
                    }
                }
                DataManager.Ins.cubes[4] = reader.Read<bool>("rcube5");
                if (DataManager.Ins.cubes[4])
                {
                    ObjectHolder.Ins.cubes[4].SetActive(false);
                    if (!DataManager.Ins.cubesInPlace[4])
                    {
                        InGameUiHandler.Ins.cubes[4].SetActive(true);
                    }
                    else if (DataManager.Ins.cubesInPlace[4])
                    {
                        ObjectHolder.Ins.cubeDummy[4].SetActive(true);
                    }
                }

                // The eleven port values are read as bool into indices 0 to 10, mirroring the
                // 1-based keys written by SaveData.
                DataManager.Ins.portCount[0] = reader.Read<bool>("portCount1");
                DataManager.Ins.portCount[1] = reader.Read<bool>("portCount2");
                DataManager.Ins.portCount[2] = reader.Read<bool>("portCount3");
                DataManager.Ins.portCount[3] = reader.Read<bool>("portCount4");
                DataManager.Ins.portCount[4] = reader.Read<bool>("portCount5");
                DataManager.Ins.portCount[5] = reader.Read<bool>("portCount6");
                DataManager.Ins.portCount[6] = reader.Read<bool>("portCount7");
                DataManager.Ins.portCount[7] = reader.Read<bool>("portCount8");
                DataManager.Ins.portCount[8] = reader.Read<bool>("portCount9");
                DataManager.Ins.portCount[9] = reader.Read<bool>("portCount10");
                DataManager.Ins.portCount[10] = reader.Read<bool>("portCount11");

                // The transforms are applied directly. The monster position may be overwritten
                // further down when casual play and monsterOut are both set.
                player.transform.position = reader.Read<Vector3>("PPos");
                player.transform.rotation = reader.Read<Quaternion>("PRot");
                monster.transform.position = reader.Read<Vector3>("MPos");
                monster.transform.rotation = reader.Read<Quaternion>("MRot");

                // prevDoorName must be assigned before HideSystemController.LoadData runs, which
                // uses the loaded state.
                HideSystemController.Ins.prevDoorName = reader.Read<string>("prevDoor");
                HideSystemController.Ins.LoadData();

                DataManager.Ins.MainDoorPuzzleComplete = reader.Read<bool>("MainDoorPuzzleComplete");
                // ledKey is restored before ProgressLoad so that the door controller's progress
                // load sees the saved value.
                DoorControllerPuzzle.Ins.ledKey = reader.Read<int>("ledkey");
                DoorControllerPuzzle.Ins.ProgressLoad();

                DataManager.Ins.keyPartAmada= reader.Read<bool>("keyPartAmada");
                DataManager.Ins.keyPartShurin = reader.Read<bool>("keyPartShurin");
                DataManager.Ins.keyPartWilrem = reader.Read<bool>("keyPartWilrem");
                DataManager.Ins.keyPartArk = reader.Read<bool>("keyPartArk");
                DataManager.Ins.keyPartCount = reader.Read<bool>("keyPartCount");
                DataManager.Ins.keyPartEnd = reader.Read<bool>("keyPartEnd");

                // Exactly one of the two calls below runs: LoadData when the card still exists,
                // DoneLoad when it was destroyed.
                KeyCardManager.Ins.cardDestroyed = reader.Read<bool>("cardDestroyed");

                if (!KeyCardManager.Ins.cardDestroyed)
                {
                    KeyCardManager.Ins.LoadData();
                }

                if (KeyCardManager.Ins.cardDestroyed)
                {
                    KeyCardManager.Ins.DoneLoad();
                }

                // The easter-egg manager reloads only when _EEdev was saved as true.
                DataManager.Ins._EEdev = reader.Read<bool>("_EEdev");

                if (DataManager.Ins._EEdev)
                {
                    EasterEggManager.Ins.DataLoad();
                }

                // Room 1 restore. The door choice flag is read whether or not the room is
                // complete, but p1doornum is read only for a completed room. A completed room
                // tweens access object 5, moves it to layer 0 (Unity's Default layer), shows
                // object 9 and destroys object 12.
                DataManager.Ins.PuzzleRoom1Complete = reader.Read<bool>("PuzzleRoom1Complete");
                DataManager.Ins.p1doorChoice = reader.Read<bool>("p1doorChoice");
                if (DataManager.Ins.PuzzleRoom1Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[5].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[5].layer = 0;
                    ObjectHolder.Ins.AccessObjects[9].SetActive(true);
                    Destroy(ObjectHolder.Ins.AccessObjects[12]);
                    // Door numbers map to Loadopen ids as 2·(room−1)+doornum. Here room 1 with
                    // door 1 gives Loadopen(1) and door 2 gives Loadopen(2). A doornum other than
                    // 1 or 2, or a false door choice, opens nothing.
                    DataManager.Ins.p1doornum = reader.Read<int>("p1doornum");
                    if (DataManager.Ins.p1doorChoice)
                    {
                        if (DataManager.Ins.p1doornum == 1)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(1);
                        }
                        if (DataManager.Ins.p1doornum == 2)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(2);
                        }
                    }
                }

                // Room 2 uses access objects 6 and 13. Unlike rooms 1, 3 and 4, it activates no
                // extra object. Its doors map to Loadopen(3) and Loadopen(4).
                DataManager.Ins.PuzzleRoom2Complete = reader.Read<bool>("PuzzleRoom2Complete");
                DataManager.Ins.p2doorChoice = reader.Read<bool>("p2doorChoice");
                if (DataManager.Ins.PuzzleRoom2Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[6].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[6].layer = 0;
                    Destroy(ObjectHolder.Ins.AccessObjects[13]);
                    DataManager.Ins.p2doornum = reader.Read<int>("p2doornum");
                    if (DataManager.Ins.p2doorChoice)
                    {
                        if (DataManager.Ins.p2doornum == 1)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(3);
                        }
                        if (DataManager.Ins.p2doornum == 2)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(4);
                        }
                    }
                }

                // Room 3 uses objects 7, 10 and 14. Door 2 here gives 2·(3−1)+2 = 6, matching the
                // Loadopen(6) call.
                DataManager.Ins.PuzzleRoom3Complete = reader.Read<bool>("PuzzleRoom3Complete");
                DataManager.Ins.p3doorChoice = reader.Read<bool>("p3doorChoice");
                if (DataManager.Ins.PuzzleRoom3Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[7].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[7].layer = 0;
                    ObjectHolder.Ins.AccessObjects[10].SetActive(true);
                    Destroy(ObjectHolder.Ins.AccessObjects[14]);
                    DataManager.Ins.p3doornum = reader.Read<int>("p3doornum");
                    if (DataManager.Ins.p3doorChoice)
                    {
                        if (DataManager.Ins.p3doornum == 1)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(5);
                        }
                        if (DataManager.Ins.p3doornum == 2)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(6);
                        }
                    }
                }

                // Room 4 uses objects 8, 11 and 15, and its doors map to Loadopen(7) and
                // Loadopen(8).
                DataManager.Ins.PuzzleRoom4Complete = reader.Read<bool>("PuzzleRoom4Complete");
                DataManager.Ins.p4doorChoice = reader.Read<bool>("p4doorChoice");
                if (DataManager.Ins.PuzzleRoom4Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[8].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[8].layer = 0;
                    ObjectHolder.Ins.AccessObjects[11].SetActive(true);
                    Destroy(ObjectHolder.Ins.AccessObjects[15]);
                    DataManager.Ins.p4doornum = reader.Read<int>("p4doornum");
                    if (DataManager.Ins.p4doorChoice)
                    {
                        if (DataManager.Ins.p4doornum == 1)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(7);
                        }
                        if (DataManager.Ins.p4doornum == 2)
                        {
                            DoorControllerPuzzle.Ins.Loadopen(8);
                        }
                    }
                }

                DataManager.Ins.allComplete = reader.Read<bool>("allComplete");

                // MasterController.DoorCheck runs only after all four room blocks above have been
                // applied.
                if (DataManager.Ins.allComplete)
                {
                    MasterController.Ins.DoorCheck();
                }

                // A room that was entered but not finished gets the same tween and layer change as
                // a completed room, followed by PuzzleDoorLoad for that room. Because activePuzzle
                // holds a single value, at most one of these four branches runs, and none runs if
                // that room is already complete.
                DataManager.Ins.activePuzzle = reader.Read<int>("activePuzzle");

                if(DataManager.Ins.activePuzzle == 1 && !DataManager.Ins.PuzzleRoom1Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[5].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[5].layer = 0;
                    DoorControllerPuzzle.Ins.PuzzleDoorLoad(1);
                }
                if (DataManager.Ins.activePuzzle == 2 && !DataManager.Ins.PuzzleRoom2Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[6].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[6].layer = 0;
                    DoorControllerPuzzle.Ins.PuzzleDoorLoad(2);
                }
                if (DataManager.Ins.activePuzzle == 3 && !DataManager.Ins.PuzzleRoom3Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[7].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[7].layer = 0;
                    DoorControllerPuzzle.Ins.PuzzleDoorLoad(3);
                }
                if (DataManager.Ins.activePuzzle == 4 && !DataManager.Ins.PuzzleRoom4Complete)
                {
                    Tweener.Ins.OneWay(ObjectHolder.Ins.AccessObjects[8].transform, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
                    ObjectHolder.Ins.AccessObjects[8].layer = 0;
                    DoorControllerPuzzle.Ins.PuzzleDoorLoad(4);
                }

                // The whole string array replaces the field, and no manager is called for it here.
                DataManager.Ins.puzzleComp = reader.Read<string[]>("puzzleComp");


                // TerminalSwitchesOn and TerminalDoorSolve are read before the individual switches
                // because every switch branch checks them.
                DataManager.Ins.nodeSet = reader.Read<int>("nodeSet");
                DataManager.Ins.TerminalSwitchesOn = reader.Read<bool>("TerminalSwitchesOn");
                DataManager.Ins.TerminalDoorSolve = reader.Read<bool>("TerminalDoorSolve");

                // Individual switches replay only while neither terminal stage is reached. Switch
                // k calls MazeGatingDoorController.LoadData(k+2), so TermSwitch1 gives LoadData(3)
                // and TermSwitch4 gives LoadData(6).
                DataManager.Ins.TermSwitch1 = reader.Read<bool>("TermSwitch1");
                if (DataManager.Ins.TermSwitch1 && !DataManager.Ins.TerminalSwitchesOn && !DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(3);
                }
                DataManager.Ins.TermSwitch2 = reader.Read<bool>("TermSwitch2");
                if (DataManager.Ins.TermSwitch2 && !DataManager.Ins.TerminalSwitchesOn && !DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(4);
                }
                DataManager.Ins.TermSwitch3 = reader.Read<bool>("TermSwitch3");
                if (DataManager.Ins.TermSwitch3 && !DataManager.Ins.TerminalSwitchesOn && !DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(5);
                }
                DataManager.Ins.TermSwitch4 = reader.Read<bool>("TermSwitch4");
                if (DataManager.Ins.TermSwitch4 && !DataManager.Ins.TerminalSwitchesOn && !DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(6);
                }


                // At most one terminal stage is replayed. LoadData(2) runs when the door is
                // solved. LoadData(1) runs when the switches are on but the door is unsolved. If
                // both flags are false, only the per-switch calls above can have run.
                if (DataManager.Ins.TerminalSwitchesOn && !DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(1);
                }
                if (DataManager.Ins.TerminalDoorSolve)
                {
                    MazeGatingDoorController.Ins.LoadData(2);
                }

                // The flag was read in the shared block near the top, so this depends on that
                // earlier read.
                if (DataManager.Ins._hasFlashLight)
                {
                    FlashlightPuzzle.Ins.LoadData();
                }
                // The pressed array must be assigned before DataLoad applies it.
                PbuttonsManager.Ins.pressed = reader.Read<bool[]>("PBpressed");
                PbuttonsManager.Ins.DataLoad();
                DataManager.Ins.isHiding = reader.Read<bool>("isHiding");
                DataManager.Ins.noCrouch = reader.Read<bool>("noCrouch");

                // Volume, FPS limit and flashlight power are restored only in this branch, with no
                // immediate apply call here.
                DataManager.Ins.curVol = reader.Read<float>("curVol");
                DataManager.Ins.limitFPS = reader.Read<bool>("limitFPS");

                DataManager.Ins.flashlightPower = reader.Read<float>("flashlightPower");

                DataManager.Ins.monsterOut = reader.Read<bool>("monsterOut");

                // If monsterOut is true, the monster object held by PlayerBehavior is activated.
                // Otherwise its active state is left as it is.
                if (DataManager.Ins.monsterOut)
                {
                    PlayerBehavior.Ins.monster.SetActive(true);
                }


                DataManager.Ins.casualPlay = reader.Read<bool>("casualPlay");

                // With casual play and the monster out, access object 18's renderer is enabled and
                // the monster is moved to a fixed position. This overrides the MPos read earlier
                // because it runs afterwards.
                if(DataManager.Ins.casualPlay && DataManager.Ins.monsterOut)
                {
                    ObjectHolder.Ins.AccessObjects[18].GetComponent<MeshRenderer>().enabled = true;
                    monster.transform.position = new Vector3(110.64f, 61.02f, -28.19f);
                }

                // timerValue is assigned before PlayerBehavior.loadData runs at the end of this
                // branch.
                PlayerBehavior.Ins.timerValue = reader.Read<float>("timerValue");

                // Each turned valve replays with its own id from 1 to 4.
                DataManager.Ins.valve1Turn = reader.Read<bool>("valve1Turn");
                if (DataManager.Ins.valve1Turn)
                {
                    PressurePuzzle.Ins.LoadValveData(1);
                }
                DataManager.Ins.valve2Turn = reader.Read<bool>("valve2Turn");
                if (DataManager.Ins.valve2Turn)
                {
                    PressurePuzzle.Ins.LoadValveData(2);
                }
                DataManager.Ins.valve3Turn = reader.Read<bool>("valve3Turn");
                if (DataManager.Ins.valve3Turn)
                {
                    PressurePuzzle.Ins.LoadValveData(3);
                }
                DataManager.Ins.valve4Turn = reader.Read<bool>("valve4Turn");
                if (DataManager.Ins.valve4Turn)
                {
                    PressurePuzzle.Ins.LoadValveData(4);
                }
                // The extra id 5 is sent only when all four valves are turned, after the four
                // individual calls.
                if(DataManager.Ins.valve1Turn && DataManager.Ins.valve2Turn && DataManager.Ins.valve3Turn && DataManager.Ins.valve4Turn)
                {
                    PressurePuzzle.Ins.LoadValveData(5);
                }

                // pressureSolved triggers the puzzle's own LoadData in addition to any valve
                // replays above.
                DataManager.Ins.pressureSolved = reader.Read<bool>("pressureSolved");
                if (DataManager.Ins.pressureSolved)
                {
                    PressurePuzzle.Ins.LoadData();
                }

                // Each open final door replays with an id: card door 1, test door 2, and p door 3.
                DataManager.Ins.cardDoorOpen = reader.Read<bool>("cardDoorOpen");
                if (DataManager.Ins.cardDoorOpen)
                {
                    FinalDoors.Ins.LoadData(1);
                }
                DataManager.Ins.testDoorOpen = reader.Read<bool>("testDoorOpen");
                if (DataManager.Ins.testDoorOpen)
                {
                    FinalDoors.Ins.LoadData(2);
                }
                DataManager.Ins.pDoorOpen = reader.Read<bool>("pDoorOpen");
                if (DataManager.Ins.pDoorOpen)
                {
                    FinalDoors.Ins.LoadData(3);
                }
                // Runs last in the scene-3 branch, after every field and manager above has been
                // restored, including timerValue.
                PlayerBehavior.Ins.loadData();
            }
        }
    }

    /// <summary>
    /// Reads only the saved scene number from the root, copies it into DataManager.Ins.scene, and
    /// opens the matching loader scene. That copied value is what LoadData branches on later.
    /// </summary>
    public void LoadScene()
    {
        settings.SecurityMode = SecurityMode.Aes;

        settings.Password = "<SAVE_PASSWORD>";

        if (QuickSaveRoot.Exists("Elog"))
        {
            var reader = QuickSaveReader.Create("Elog", settings);
            // The value is copied into DataManager even when it is neither 3 nor 4. In that case
            // no scene is loaded and the method returns with only the field changed.
            DataManager.Ins.scene = reader.Read<int>("DM-scene");

            // Scene 3 opens "LoadMain" and scene 4 opens "LoadEnd". If no "Elog" root exists,
            // neither the field nor the scene changes.
            if (DataManager.Ins.scene == 3)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("LoadMain");
            }
            else if (DataManager.Ins.scene == 4)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("LoadEnd");
            }
        }
    }
}
