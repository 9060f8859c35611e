/*
 * Tests that a save made in the main level comes back through the title's Load button, that
 * nothing loads without a save, that a save outside scene 3 writes only the general block, and
 * that a death ends the run at the title. Run builds name/value pairs, and F finds each
 * DataManager field by reflection, so one loop writes every pair before the save and a matching
 * loop checks it after loading. Between save and load the Host is reset and re-registered, so the
 * load starts from a fresh title and reads only what the save holds.
 */
using System.Linq;
using System.Reflection;
using CI.QuickSave;
using Steamworks;
using UnityEngine;
using Xunit;

public class Saves : TitleTest
{
    /// <summary>
    /// Space-separated DataManager field names; Run pairs each with true, so each must name a
    /// public bool field or SetValue throws.
    /// </summary>
    const string Flags = "_hasFlashLight _lightOn _turboButton _tutorialDone _hide flashlightOn _die _beatGame _cardCollect _hideDie _shurin _amada _wilrem _ark _stayDown _noCharge _cleanRun _pButtons _noSee _cheat _EEdev _ivoted keyBase testingSwitched hasNaveHelper navHelperFirst navDoorOpen hasPad MainDoorPuzzleComplete PuzzleRoom1Complete p1doorChoice PuzzleRoom3Complete p3doorChoice TermSwitch1 TermSwitch2 isHiding noCrouch limitFPS monsterOut keyPartAmada keyPartWilrem valve1Turn valve2Turn testDoorOpen";
    /// <summary>
    /// Alternating names and values whose boxed types must match the field types exactly: an int
    /// given for a float field makes SetValue throw.
    /// </summary>
    static readonly object[] Values = { "placeboButton", 1, "proximity", 2, "bioReads", 4, "seen", 5, "recharges", 6, "activePuzzle", 2, "nodeSet", 3, "p1doornum", 2, "p3doornum", 1, "curVol", 0.5f,
        "puzzleComp", new[] { "Shurin", "Wilrem", "empty", "empty" }, "cubes", new[] { true, true, false, false, false }, "cubesInPlace", new[] { true, false, false, false, false },
        "portCount", new[] { true, false, true, false, false, false, false, false, false, false, true } };
    /// <summary>
    /// Example: "_hasFlashLight _lightOn …" becomes {"_hasFlashLight", true, "_lightOn", true, …}
    /// followed by Values, so even indexes are always names and odd indexes their values.
    /// </summary>
    static object[] Run() => Flags.Split(' ').SelectMany(f => new object[] { f, true }).Concat(Values).ToArray();
    /// <summary>
    /// GetField with only a name finds public fields; an unknown or non-public name returns null
    /// and the loops throw a NullReferenceException.
    /// </summary>
    static FieldInfo F(string name) => typeof(DataManager).GetField(name);
    /// <summary>
    /// True when the state name appears in the Animator's played collection.
    /// </summary>
    static bool Played(GameObject go, string state) => go.GetComponent<Animator>().played.Contains(state);
    static void Level() => Boot("main", 3, MainLevel.Build);

    /// <summary>
    /// Passing true clears achievements too, so Achieved("TS_DIE") can only pass on an unlock made
    /// by the test itself.
    /// </summary>
    public Saves() { SteamUserStats.ResetAllStats(true); }

    [Fact]
    public void BioReadSaveIsRestoredOnContinue()
    {
        // One step lets the level's singletons exist before their fields are written.
        Level(); Host.Step();
        object[] run = Run();
        for (int i = 0; i < run.Length; i += 2) F((string)run[i]).SetValue(DataManager.Ins, run[i + 1]);
        DataManager.Ins.bioReads--; // the scan below is counted in its save
        DataManager.Ins.runTime = 77;
        DataManager.Ins.flashlightPower = 321;
        PbuttonsManager.Ins.pressed[1] = true;
        HideSystemController.Ins.prevDoorName = "HideDoor";
        DoorControllerPuzzle.Ins.ledKey = 4;
        MainLevel.creature.transform.position = new Vector3(5, 0, 7);
        MainLevel.creature.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Using the health object writes the save, capturing the values above with the current
        // player and creature transforms.
        MainLevel.Use(MainLevel.health);
        Vector3 at = MainLevel.player.transform.position;
        Quaternion facing = MainLevel.player.transform.rotation;
        // DataPath and the registrations are restored after Reset so the title, and then the main
        // scene, read from the same save directory.
        Host.Reset(); Host.DataPath = data; Scenes.Register(); Host.Register("main", 3, MainLevel.Build);
        Title();
        Click("Load"); Host.Run(1.2f, 0.1f);
        DataManager d = DataManager.Ins;
        // runTime was saved as 77 and flashlightPower as 321; the ranges expect 77 to grow by 0.5
        // to 1 and 321 to fall by 0.5 to 1 during the load run.
        Assert.InRange(d.runTime, 77.5f, 78);
        Assert.InRange(d.flashlightPower, 320, 320.5f);
        for (int i = 0; i < run.Length; i += 2) Assert.Equal(run[i + 1], F((string)run[i]).GetValue(d));
        Assert.Equal((3, true), (d.scene, d.hasSaved));
        Assert.Equal(at, MainLevel.player.transform.position);
        // The creature may land up to 0.5 units from its saved spot, while the player must match
        // exactly.
        Assert.InRange(Vector3.Distance(new Vector3(5, 0, 7), MainLevel.creature.transform.position), 0, 0.5f);
        // Angles must round to 0 at two decimal places.
        Assert.Equal(0, Quaternion.Angle(facing, MainLevel.player.transform.rotation), 2);
        Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(0, 90, 0), MainLevel.creature.transform.rotation), 2);
        ObjectHolder oh = ObjectHolder.Ins;
        DoorControllerPuzzle dc = DoorControllerPuzzle.Ins;
        InGameUiHandler ui = InGameUiHandler.Ins;
        Assert.True(MainLevel.creature.activeSelf && dc.leds.All(l => l.activeSelf) && Played(dc.mainDoor, "Open"));
        Assert.True(Played(dc.exitDoors[1], "Open") && Played(dc.exitDoors[4], "Open") && Played(dc.roomDoors[1], "Open") && !Played(dc.roomDoors[0], "Open"));
        // Indexes 12 and 14 use Unity's bool conversion, so they pass only when destroyed or null,
        // while 13 must still exist.
        Assert.True(oh.AccessObjects[9].activeSelf && oh.AccessObjects[10].activeSelf && !oh.AccessObjects[12] && !oh.AccessObjects[14] && oh.AccessObjects[13]);
        Assert.Equal((0, 2), (oh.AccessObjects[6].layer, InteractController.Ins.roomNumber));
        Assert.True(!oh.cubes[0].activeSelf && !oh.cubes[1].activeSelf && oh.cubeDummy[0].activeSelf && ui.cubes[1].activeSelf && !ui.cubes[0].activeSelf);
        KeyCardManager kc = KeyCardManager.Ins;
        Assert.True(kc.cardHolderUI.transform.childCount == 3 && !kc.inGameBase && !kc.inGameParts[0] && !kc.inGameParts[5] && kc.inGameParts[1]);
        Assert.True(!oh.AccessObjects[0].GetComponent<Collider>().enabled && !oh.AccessObjects[1].GetComponent<Collider>().enabled && oh.AccessObjects[2].GetComponent<Collider>().enabled);
        PressurePuzzle pp = PressurePuzzle.Ins;
        // Turned valves read above 89 degrees on local z, untouched ones below 1.
        Assert.True(pp.valves[0].localEulerAngles.z > 89 && pp.valves[1].localEulerAngles.z > 89 && pp.valves[2].localEulerAngles.z < 1 && !pp.pressureLight.activeSelf);
        Assert.True(Played(FinalDoors.Ins.testingDoor, "Open") && !Played(FinalDoors.Ins.cardDoor, "Open") && Played(EasterEggManager.Ins.secretDoor, "Open"));
        Assert.True(!PbuttonsManager.Ins.buttons[1].GetComponent<Collider>().enabled && PbuttonsManager.Ins.buttons[0].GetComponent<Collider>().enabled);
        Assert.Equal("HideDoor", HideSystemController.Ins.PrevDoor.name);
        Assert.True(ui.navIcon.activeSelf && ui.tablet.activeSelf && !oh.AccessObjects[16].activeSelf && !oh.AccessObjects[17].activeSelf);
        Host.Run(2, 0.1f);
        // After two more seconds the nav door must sit at y 15.383 to three decimals.
        Assert.Equal(15.383f, GameObject.Find("NavDoor").transform.position.y, 3);
        Assert.True(MainLevel.player.GetComponent<PlayerBehavior>().flashLight.GetComponent<Light>().enabled);
        Clean();
    }

    [Fact] // no save, no load; a save outside scene 3 holds only the general block
    public void NoSaveLoadsNothingAndOtherScenesSaveTheGeneralBlock()
    {
        Level(); Host.Step();
        // A fresh level has no save root "Elog", no hasSaved and an inactive creature.
        Assert.False(DataManager.Ins.hasSaved || MainLevel.creature.activeSelf || QuickSaveRoot.Exists("Elog"));
        // Scene 4 is set before the save so it is written outside scene 3.
        DataManager.Ins.scene = 4;
        MainLevel.Use(MainLevel.health);
        QuickSaveReader r = QuickSaveReader.Create("Elog", Aes);
        // PPos and _cheat belong to the general block; MPos and ledkey must be absent because they
        // belong to scene 3.
        Assert.True(r.Exists("PPos") && r.Exists("_cheat") && !r.Exists("MPos") && !r.Exists("ledkey"));
        Clean();
    }

    [Fact]
    public void DeathEndsTheRunAndGoesToTheTitle()
    {
        Level(); Host.Run(1, 0.1f);
        DataManager run = DataManager.Ins;
        InGameUiHandler ui = InGameUiHandler.Ins;
        AudioSource sound = AudioManager.Ins.audioSources[0];
        // A 0.5 timer makes the death screen appear between 2.4 and 2.6 seconds later, as the two
        // checks below bracket.
        MainLevel.player.GetComponent<PlayerBehavior>().timerValue = 0.5f;
        Host.Run(2.4f, 0.1f);
        Assert.False(ui.playerDeath.activeSelf);
        Host.Run(0.2f, 0.1f);
        Assert.True(ui.playerDeath.activeSelf && sound.isPlaying && sound.clip.name == "10/20");
        Host.Run(3.8f, 0.1f);
        // 3.8 seconds after the death screen the game is still in main and _die is not yet set.
        Assert.Equal(("main", false), (Scene, run._die));
        Host.Run(0.3f, 0.1f);
        // !run is Unity's destroyed-object check: the old DataManager is gone, a new one exists,
        // and the old one's managed fields stay readable.
        Assert.True(run._die && !run && DataManager.Ins && Achieved("TS_DIE") && QuickSaveRoot.Exists("twitch"));
        Assert.Equal(("title", 1f), (Scene, Time.timeScale));
    }
}
