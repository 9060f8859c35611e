/*
 * Checks the main level's arrival, using things, bio-reads and each puzzle as xUnit facts, every
 * one booting the "main" scene through Begin and ending with Clean. Helpers check which clip an
 * AudioManager source plays and read a door animator's last played state. Reload bio-reads at the
 * health scanner, which saves, and boots again, so tests compare state before and after a load.
 * Quiet silences every source so a later sound check cannot be met by an earlier clip, and Until
 * runs to an absolute game time. Both terminal gate tests share Tap, which waits until a slider is
 * inside or well outside the stop window before pressing E.
 */
using System.Linq;
using System.Threading;
using CI.QuickSave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainLevel;

/// <summary>The main level's arrival, use, bio-reads and puzzles: the main door, the testing rooms, the pressure
/// valves, the key card, the red cubes, the flashlight and the terminal gate.</summary>
public class MainLevelPuzzles : GameTest
{
    static void Begin() { Boot("main", 3, Build); Host.Step(); }
    static GameObject F(string name) { return GameObject.Find(name); }
    static AudioSource Src(int s) { return AudioManager.Ins.audioSources[s]; }
    static bool Played(int g, int i, int s) { return Src(s).isPlaying && Src(s).clip == AudioManager.Ins.sounds[g].clips[i]; }
    /// <summary>
    /// LastOrDefault gives null when the animator has played nothing, which the tests use to show
    /// that a door never moved.
    /// </summary>
    static string Last(GameObject door) { return door.GetComponent<Animator>().played.LastOrDefault(); }
    /// <summary>
    /// Shadows MainLevel.Use so several objects can be used by name, in order, in one call.
    /// </summary>
    static void Use(params string[] names) { foreach (string n in names) MainLevel.Use(n); }
    /// <summary>
    /// The bio-read saves (as BioRead shows), so the fresh boot loads that save.
    /// </summary>
    static void Reload() { MainLevel.Use(health); Begin(); }
    static void Quiet() { foreach (AudioSource a in AudioManager.Ins.audioSources) a.Stop(); }
    /// <summary>
    /// Runs in 0.05 s steps from the current time up to t; at 13.2 s, Until(14.8f) runs 1.6 s.
    /// </summary>
    static void Until(float t) { Host.Run(t - Time.time, 0.05f); }

    // A new game fades in to the player's volume and raises the start door 2.5 after 3 s with its sounds
    [Fact]
    public void ArrivalNewGame()
    {
        Boot("main", 3, Build);
        // curVol is set before the first step so the fade-in targets 0.4.
        DataManager.Ins.curVol = 0.4f;
        // At 2.9 s the start door is still at y 1 and the volume has reached 0.4; by 3.1 s group
        // 10 clip 9 plays on source 0.
        Host.Run(2.9f, 0.1f);
        Assert.Equal(1f, tutDoor.transform.position.y, 3);
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Host.Run(0.2f, 0.1f);
        Assert.True(Played(10, 9, 0));
        // 2 s later the door is at 3.5, 2.5 above its start; the same clip on source 2 comes only
        // after 3 more seconds, and without Twitch the chat stays off.
        Host.Run(2f, 0.1f);
        Assert.Equal(3.5f, tutDoor.transform.position.y, 3);
        Assert.False(Played(10, 9, 2));
        Host.Run(3f, 0.1f);
        Assert.True(Played(10, 9, 2));
        Assert.False(chat.enabled);
        Clean();
    }

    // With a save the door is up at once, no entry sounds, and the run is restored
    [Fact]
    public void ArrivalWithSave()
    {
        Begin();
        // Solving the main door and taking cube 1 gives the save something to restore, and 5 s of
        // run time is banked before Reload.
        foreach (GameObject b in DoorControllerPuzzle.Ins.ledButtons) MainLevel.Use(b);
        Use("rCube1");
        Host.Run(5f, 0.5f);
        float time = DataManager.Ins.runTime;
        Reload();
        Vector3 at = player.transform.position;
        Assert.Equal(3.5f, tutDoor.transform.position.y, 3);
        // The player reappears 1.5 units along -z from the centre of the health scanner's
        // collider.
        Assert.Equal(health.GetComponent<Collider>().bounds.center - new Vector3(0, 0, 1.5f), at);
        Assert.True(DataManager.Ins.hasSaved && DataManager.Ins.MainDoorPuzzleComplete && DataManager.Ins.cubes[0]);
        // runTime carries on from the saved value rather than restarting.
        Assert.True(DataManager.Ins.runTime >= time);
        Assert.Equal("Open", Last(DoorControllerPuzzle.Ins.mainDoor));
        // The restored state shows the door on Open, the creature active, cube 1's HUD icon and
        // all LEDs lit, with the world cube hidden.
        Assert.True(creature.activeSelf && InGameUiHandler.Ins.cubes[0].activeSelf && DoorControllerPuzzle.Ins.leds.All(l => l.activeSelf));
        Assert.False(ObjectHolder.Ins.cubes[0].activeSelf);
        // 4 s more must neither move the door nor play the entry sound.
        Host.Run(4f, 0.1f);
        Assert.Equal(3.5f, tutDoor.transform.position.y, 3);
        Assert.False(Played(10, 9, 0));
        Clean();
    }

    // The Twitch chat is switched on and checked when StaticDataManager says it is connected
    [Fact]
    public void ArrivalTwitchOn()
    {
        // Port 0 lets the local ChatServer take a free port, read back through server.Port for
        // chat.port.
        ChatServer server = new ChatServer(0);
        server.Start();
        try
        {
            Boot("main", 3, Build);
            // The Twitch fields are set after Boot and before the first Step, which is when the
            // chat is switched on.
            StaticDataManager.Ins.twitchConnected = true;
            StaticDataManager.Ins.twitchTimerValue = 300;
            DataManager.Ins.twitchname = "subject";
            DataManager.Ins.twitchchannel = "lab";
            DataManager.Ins.twitchauth = "token";
            chat.port = server.Port;
            Host.Step();
            Assert.True(chat.enabled);
            // The connection runs over real sockets, so the loop sleeps 20 ms between steps, up to
            // 100 times or about 2 s, until the info text names the channel.
            for (int i = 0; i < 100 && chat.info.text != "Connected to #lab"; i++) { Thread.Sleep(20); Host.Step(); }
            Assert.Equal("Connected to #lab", chat.info.text);
            Assert.True(DataManager.Ins.connected);
            Clean();
        }
        finally { server.Stop(); }
    }

    // Crosshair, one use per 0.5 s, by name to ActivateSwitch, nothing while canCast is off, Use puts the tablet down
    [Fact]
    public void UsingThings()
    {
        Begin();
        InteractController ic = InteractController.Ins;
        Image cross = ic.crosshair.GetComponent<Image>();
        // The flashlight flag is set only so the recharger accepts a use.
        DataManager.Ins._hasFlashLight = true;
        // Aimed at the recharger, the crosshair shows active; 2.5 units back it is out of reach
        // and shows inactive.
        Aim(recharge);
        Host.Step();
        Assert.Same(ic.activeCH, cross.sprite);
        player.transform.position -= new Vector3(0, 0, 2.5f);
        Host.Step();
        Assert.Same(ic.inactiveCH, cross.sprite);
        MainLevel.Use(recharge);
        Host.Step();
        // E one step after the first use falls inside the 0.5 s gap and is ignored, so recharges
        // stays 1; after 0.5 s the Use axis at 1 counts as a use.
        Host.Press(KeyCode.E);
        Host.Step();
        Assert.Equal(1, DataManager.Ins.recharges);
        Host.Run(0.5f, 0.1f);
        Host.Axis("Use", 1f);
        Host.Step();
        Host.Axis("Use", 0f);
        Assert.Equal(2, DataManager.Ins.recharges);
        // An object built by Thing with the LightRecharge name and an InteractSwitch leaves
        // recharges at 2, while rCube2 is still taken.
        MainLevel.Use(Thing("LightRecharge", "InteractSwitch"));
        Use("rCube2");
        Assert.Equal(2, DataManager.Ins.recharges);
        Assert.True(DataManager.Ins.cubes[1]);
        Host.Run(0.5f, 0.1f);
        // While paused, casting is off and a use does nothing; the resume button turns it back on.
        Host.Press(KeyCode.Escape);
        Host.Step();
        MainLevel.Use(recharge);
        Assert.Equal(2, DataManager.Ins.recharges);
        InGameUiHandler.Ins.resumeGame.onClick.Invoke();
        // Using the tablet raises it and sets tabletUp; E then lowers it and casting returns.
        Use("Tablet");
        Assert.True(PlayerBehavior.Ins.tabletScreen.activeSelf && ic.tabletUp);
        Host.Step();
        Host.Press(KeyCode.E);
        Host.Step();
        Assert.False(PlayerBehavior.Ins.tabletScreen.activeSelf || ic.tabletUp || !InGameUiHandler.Ins.canCast);
        Clean();
    }

    // A bio-read fills the collar, scans, saves, shows "saved" for 2 s, then the scanner is usable again
    [Fact]
    public void BioRead()
    {
        Begin();
        InteractController ic = InteractController.Ins;
        // 5 s of play takes the collar below 596; the read refills it above 599.9, plays the
        // scanner's sound, swaps the scan texture and writes 600 to the Elog save.
        Host.Run(5f, 0.1f);
        Assert.True(PlayerBehavior.Ins.timerValue < 596f);
        MainLevel.Use(health);
        Assert.True(PlayerBehavior.Ins.timerValue > 599.9f);
        Assert.True(health.GetComponent<AudioSource>().isPlaying);
        Assert.Same(ic.scanComplete, ic.scanMat.GetTexture("_EmissionMap"));
        Assert.Equal(600f, QuickSaveReader.Create("Elog", SaveGame.Ins.settings).Read<float>("timerValue"), 1);
        Assert.True(ic.savedText.activeSelf);
        // The scanner sits on layer 0 while "saved" shows; at 1.8 s the text is still up, by 2.1 s
        // it is gone with the waiting texture and layer 8 back, and a second read counts 2.
        Assert.Equal(0, health.layer);
        Assert.Equal(1, DataManager.Ins.bioReads);
        Host.Run(1.8f, 0.1f);
        Assert.True(ic.savedText.activeSelf);
        Host.Run(0.3f, 0.1f);
        Assert.False(ic.savedText.activeSelf);
        Assert.Same(ic.waitForScan, ic.scanMat.GetTexture("_EmissionMap"));
        Assert.Equal(8, health.layer);
        MainLevel.Use(health);
        Assert.Equal(2, DataManager.Ins.bioReads);
        Clean();
    }

    // The LED buttons in order open the main door and let the creature out; a wrong one resets them
    [Fact]
    public void MainDoor()
    {
        Begin();
        DoorControllerPuzzle dc = DoorControllerPuzzle.Ins;
        // Buttons 0 and 1 light their LEDs; button 3 out of turn plays the refusal sound, clears
        // every LED and sets ledKey to 0.
        MainLevel.Use(dc.ledButtons[0]);
        MainLevel.Use(dc.ledButtons[1]);
        Assert.True(dc.leds[0].activeSelf && dc.leds[1].activeSelf);
        MainLevel.Use(dc.ledButtons[3]);
        Assert.True(Played(4, 14, 0));
        Assert.True(dc.leds.All(l => !l.activeSelf) && dc.ledKey == 0);
        // All buttons in array order open the door, play group 4 clip 16 and let the creature out,
        // which within 1 s leaves its holding spot at y -100.
        foreach (GameObject b in dc.ledButtons) MainLevel.Use(b);
        Assert.True(dc.leds.All(l => l.activeSelf));
        Assert.Equal("Open", Last(dc.mainDoor));
        Assert.True(Played(4, 16, 0));
        Assert.True(DataManager.Ins.MainDoorPuzzleComplete && DataManager.Ins.monsterOut && creature.activeSelf);
        Host.Run(1f, 0.1f);
        Assert.NotEqual(new Vector3(0, -100, 0), creature.transform.position);
        Clean();
    }

    // The four testing rooms, their doors, puzzles, completion order, exit choices and the lock
    [Fact]
    public void TestingRooms()
    {
        Begin();
        GameObject[] ao = ObjectHolder.Ins.AccessObjects;
        DoorControllerPuzzle dc = DoorControllerPuzzle.Ins;
        DataManager dm = DataManager.Ins;
        // Access object 5 opens room 1 and sets activePuzzle 1, so room 2's entry then refuses and
        // its door never plays.
        MainLevel.Use(ao[5]);
        Assert.Equal("Open", Last(dc.roomDoors[0]));
        Assert.Equal(1, dm.activePuzzle);
        MainLevel.Use(ao[6]);
        Assert.Null(Last(dc.roomDoors[1]));
        // EButton1 toggles room 1's door, first to Close, then back to Open.
        Use("EButton1");
        Assert.Equal("Close", Last(dc.roomDoors[0]));
        Use("EButton1");
        Assert.Equal("Open", Last(dc.roomDoors[0]));
        // Blocks 1, 2, 3 do not solve it; a further Block2 does, granting _shurin, showing access
        // object 9 and destroying object 12, and activePuzzle drops to 0.
        Use("Block1", "Block2", "Block3");
        Assert.False(dm.PuzzleRoom1Complete);
        Use("Block2");
        Assert.True(dm.PuzzleRoom1Complete && dm._shurin && ao[9].activeSelf && ao[12] == null);
        Assert.Equal(0, dm.activePuzzle);
        // Exit button 2 then 1 opens exit door 1 only.
        Use("P1DoorButton2", "P1DoorButton1");
        Assert.Equal("Open", Last(dc.exitDoors[1]));
        Assert.Null(Last(dc.exitDoors[0]));
        MainLevel.Use(ao[7]);
        Transform[] pieces = Puzzle3Master.Ins.pieces;
        // Piece 0's first child plays group 0 clip 0; the moves that follow solve room 3 with
        // _wilrem and show access object 10.
        MainLevel.Use(pieces[0].GetChild(0).gameObject);
        Assert.True(Played(0, 0, 0));
        MainLevel.Use(pieces[0].GetChild(1).gameObject);
        Use("RotateWhole");
        Assert.False(dm.PuzzleRoom3Complete);
        MainLevel.Use(pieces[1].GetChild(3).gameObject);
        Assert.True(dm.PuzzleRoom3Complete && dm._wilrem && ao[10].activeSelf);
        MainLevel.Use(ao[6]);
        // EButton2 twice ends on Close for room 2's door.
        Use("EButton2", "EButton2");
        Assert.Equal("Close", Last(dc.roomDoors[1]));
        PuzzleRoom2 maze = PuzzleRoom2.Ins;
        // ButtonLeft first sets mustReset, and ButtonRight then fails with group 0 clip 0; after
        // Reset, ButtonRight, a 1 s wait and ButtonLeft solve the maze and set canLeave.
        Use("ButtonLeft");
        Assert.True(maze.mustReset);
        Host.Run(1f, 0.1f);
        Use("ButtonRight");
        Assert.True(Played(0, 0, 0));
        Use("Reset", "ButtonRight");
        Host.Run(1f, 0.1f);
        Use("ButtonLeft");
        Assert.True(dm.PuzzleRoom2Complete && dm._amada && maze.canLeave);
        Use("EButton2");
        Assert.Equal("Open", Last(dc.roomDoors[1]));
        Assert.False(dm.allComplete);
        // Room 4 takes two wheels; the last room sets allComplete, and puzzleComp lists the rooms
        // in the order they were solved here.
        MainLevel.Use(ao[8]);
        Use("Wheel1", "Wheel5");
        Assert.True(dm.PuzzleRoom4Complete && dm._ark && dm.allComplete);
        Assert.Equal(new[] { "Shurin", "Wilrem", "Amada", "Ark" }, dm.puzzleComp);
        // Completion sets the lock LED's emission colour and puts the final card on usable layer
        // 8; one Step later all four Steam achievements read as got.
        Assert.Equal(new Color(0f, 2.4335f, 0.2064f), MasterController.Ins.doorPuzzlelockLED.GetColor("_EmissionColor"));
        Assert.Equal(8, MasterController.Ins.finalCard.layer);
        Host.Step();
        foreach (string a in new[] { "TS_ROOM1", "TS_ROOM2", "TS_ROOM3", "TS_ROOM4" })
        {
            Steamworks.SteamUserStats.GetAchievement(a, out bool got);
            Assert.True(got);
        }
        Clean();
    }

    // Four valves, then the switches in place, open the pressure door
    [Fact]
    public void Pressure()
    {
        Begin();
        PressurePuzzle pp = PressurePuzzle.Ins;
        // The pressure light stays off through three HandleBoxes and comes on only with the
        // fourth.
        Use("SwitchLeft", "HandleBox1", "HandleBox2", "HandleBox3");
        Assert.False(pp.pressureLight.activeSelf);
        Use("HandleBox4");
        Assert.True(pp.pressureLight.activeSelf);
        Assert.False(DataManager.Ins.pressureSolved);
        // SwitchRight twice then solves it and opens the door; SwitchMid afterwards gets the
        // refusal sound.
        Use("SwitchRight", "SwitchRight");
        Assert.True(DataManager.Ins.pressureSolved);
        Assert.Equal("Open", Last(pp.door));
        Use("SwitchMid");
        Assert.True(Played(4, 14, 0));
        Clean();
    }

    // The key card: frame first, each part, CardCollect, the end box and the part door, the card holder
    [Fact]
    public void KeyCard()
    {
        Begin();
        KeyCardManager kc = KeyCardManager.Ins;
        DataManager dm = DataManager.Ins;
        GameObject[] parts = kc.inGameParts.ToArray();
        GameObject holder = kc.cardHolderUI;
        dm._hasFlashLight = true;
        // A part used before the frame is refused; the frame is destroyed on pickup and becomes
        // the holder's first child.
        MainLevel.Use(parts[0]);
        Assert.False(dm.keyPartAmada);
        MainLevel.Use(kc.inGameBase);
        Assert.True(dm.keyBase && kc.inGameBase == null);
        Assert.Equal(1, holder.transform.childCount);
        // Parts 2 and 3 start on layer 0, unusable, while the others are on layer 8.
        Assert.Equal(new[] { 8, 8, 0, 0, 8, 8 }, parts.Select(p => p.layer));
        // The holder's rotation changes from one step to the next.
        Quaternion turn = holder.transform.rotation;
        Host.Step();
        Assert.NotEqual(turn, holder.transform.rotation);
        // Parts 0, 1, 4 and 5 set their flags, are destroyed and add children, five in all.
        foreach (int i in new[] { 0, 1, 4, 5 }) MainLevel.Use(parts[i]);
        Assert.True(dm.keyPartAmada && dm.keyPartShurin && dm.keyPartArk && dm.keyPartWilrem && parts[0] == null);
        Assert.Equal(5, holder.transform.childCount);
        // Quiet ensures the refusal heard next comes from the holder, which refuses until all five
        // cubesInPlace are true and then plays group 17 clip 15 on source 2.
        Quiet();
        MainLevel.Use(cardHolder);
        Assert.True(Played(4, 14, 0));
        for (int i = 0; i < 5; i++) dm.cubesInPlace[i] = true;
        MainLevel.Use(cardHolder);
        Assert.True(Played(17, 15, 2));
        // The flashlight part door opens with its collider off, and part 2 is taken.
        Use("FLpartDoor");
        Assert.Equal("Open", Last(F("FLpartDoor")));
        Assert.False(F("FLpartDoor").GetComponent<Collider>().enabled);
        MainLevel.Use(parts[2]);
        // DoorCheck with all rooms done lets EndCardBox move part 3 to layer 8, but _cardCollect
        // waits for part 3 itself; the holder then has seven children.
        dm.PuzzleRoom1Complete = dm.PuzzleRoom2Complete = dm.PuzzleRoom3Complete = dm.PuzzleRoom4Complete = true;
        MasterController.Ins.DoorCheck();
        Use("EndCardBox");
        Assert.Equal(8, parts[3].layer);
        Assert.False(dm._cardCollect);
        MainLevel.Use(parts[3]);
        Assert.True(dm.keyPartCount && dm.keyPartEnd && dm._cardCollect);
        Assert.Equal(7, holder.transform.childCount);
        // The full card opens the card door with group 17 clip 16, destroys the holder and shows
        // the final doors' card; a later use plays no second animation.
        MainLevel.Use(cardHolder);
        Assert.True(Played(17, 16, 2));
        Assert.True(dm.cardDoorOpen && kc.cardDestroyed && holder == null && FinalDoors.Ins.card.activeSelf);
        MainLevel.Use(cardHolder);
        Assert.Single(FinalDoors.Ins.cardDoor.GetComponent<Animator>().played);
        Clean();
    }

    // Each red cube picked up once (HUD icon) and placed once in its slot; a slot refuses a cube not held
    [Fact]
    public void RedCubes()
    {
        Begin();
        GameObject[] icons = InGameUiHandler.Ins.cubes;
        DataManager dm = DataManager.Ins;
        GameObject cube = F("rCube1"), slot = F("rCubePlace1");
        // Slot 2 refuses while its cube is not held.
        Use("rCubePlace2");
        Assert.True(Played(4, 14, 0));
        // Taking cube 1 plays group 4 clip 17 on source 2, sets cubes[0], shows its icon and hides
        // the cube.
        Use("rCube1");
        Assert.True(Played(4, 17, 2));
        Assert.True(dm.cubes[0] && icons[0].activeSelf && !cube.activeSelf);
        Quiet();
        // Placing shows the slot's first child and clears the icon; using slot 1 again is refused
        // and sets nothing for cube 2.
        Use("rCubePlace1");
        Assert.True(Played(4, 17, 2));
        Assert.True(dm.cubesInPlace[0] && slot.transform.GetChild(0).gameObject.activeSelf && !icons[0].activeSelf);
        Quiet();
        Use("rCubePlace1");
        Assert.True(Played(4, 14, 0));
        Assert.False(dm.cubesInPlace[1] || icons[1].activeSelf);
        Clean();
    }

    // The flashlight: pickup, tip, key, drain, recharge (refused without it)
    [Fact]
    public void Flashlight()
    {
        Begin();
        DataManager dm = DataManager.Ins;
        PlayerBehavior pb = PlayerBehavior.Ins;
        Light light = pb.flashLight.GetComponent<Light>();
        // Without the flashlight the recharger refuses and F does nothing.
        MainLevel.Use(recharge);
        Assert.True(Played(4, 14, 0));
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.False(light.enabled || dm.recharges > 0);
        // Power is lowered to 10 so the pickup's refill to 600 shows.
        dm.flashlightPower = 10;
        MainLevel.Use(flashlight);
        Host.Step();
        Assert.True(dm._hasFlashLight && pb.canTurnOnFlashlight && StaticDataManager.Ins.lightNotip && flashlight == null);
        Assert.Equal(600f, dm.flashlightPower);
        // The tip is fully shown at 1.1 s and destroyed by 5.6 s; the pickup also loops group 5
        // clip 0 on source 6 and starts the PA source.
        Host.Run(1.1f, 0.1f);
        Assert.Equal(1f, InGameUiHandler.Ins.FlashLight.color.a, 2);
        Host.Run(4.5f, 0.1f);
        Assert.True(InGameUiHandler.Ins.FlashLight == null);
        Assert.True(Played(5, 0, 6) && Src(6).loop && AudioManager.Ins.paSource.isPlaying);
        // F toggles the light: one second on drains power below 599.5, while off it holds still.
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.True(light.enabled && dm.flashlightOn && dm._lightOn);
        Host.Run(1f, 0.1f);
        Assert.True(dm.flashlightPower < 599.5f);
        Host.Press(KeyCode.F);
        Host.Step();
        float power = dm.flashlightPower;
        Host.Run(1f, 0.1f);
        Assert.False(light.enabled || dm.flashlightOn);
        Assert.Equal(power, dm.flashlightPower);
        // At 2 with the light on it drains to 0 within 3 s, then the light goes off and F cannot
        // restart it until a recharge restores 600 and counts one.
        dm.flashlightPower = 2;
        Host.Press(KeyCode.F);
        Host.Run(3f, 0.1f);
        Assert.Equal(0f, dm.flashlightPower);
        Assert.False(light.enabled || pb.canTurnOnFlashlight);
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.False(light.enabled);
        MainLevel.Use(recharge);
        Assert.True(pb.canTurnOnFlashlight && dm.recharges == 1 && dm.flashlightPower == 600f);
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.True(light.enabled);
        Clean();
    }

    // The screen cycles the code; the buttons step 1 to 9; the code opens the door, then the video and LEDchange with the frame
    [Fact]
    public void FlashlightCode()
    {
        // Seeding before Begin fixes the code the level logs as "code: " plus digits, parsed here
        // into one int per digit.
        Random.InitState(5);
        Begin();
        FlashlightPuzzle fp = FlashlightPuzzle.Ins;
        int[] code = Host.Log.Last(l => l.StartsWith("code: ")).Substring(6).Select(c => c - '0').ToArray();
        Texture[] tex = fp.screenTex;
        Assert.Same(tex[0], fp.Screen.GetTexture("_EmissionMap"));
        for (int i = 0; i < 4; i++)
        {
            // Digit i shows at 14.8 + i s and the last digit's sound plays on source 4; by 18.6 s
            // the screen is back on texture 0.
            Until(14.8f + i);
            Assert.Same(tex[code[i]], fp.Screen.GetTexture("_EmissionMap"));
        }
        Assert.True(Played(5, code[3], 4));
        Until(18.6f);
        Assert.Same(tex[0], fp.Screen.GetTexture("_EmissionMap"));
        // Taking the card frame puts the card door on layer 0 until the puzzle is done.
        MainLevel.Use(KeyCardManager.Ins.inGameBase);
        Assert.Equal(0, fp.cardDoor.layer);
        Text[] screens = { fp.screenText1, fp.screenText2, fp.screenText3, fp.screenText4 };
        // Screen 1 starts at 1 and wraps from 9 to 1: eight presses show "9", the ninth "1", and
        // code[0] - 1 more reach code[0], so a first digit of 4 takes 12 presses; screens 2 to 4
        // get code[b] - 1 presses each.
        for (int b = 0; b < 4; b++)
            for (int n = b == 0 ? -9 : 0; n < code[b] - 1; n++)
            {
                Use("FLbutton" + (b + 1));
                if (n == -2) Assert.Equal("9", screens[0].text);
                if (n == -1) Assert.Equal("1", screens[0].text);
            }
        // The door opens, group 4 clip 16 plays and button 1 leaves layer 8.
        Assert.Equal("Open", Last(fp.door));
        Assert.True(Played(4, 16, 0));
        Assert.Equal(0, fp.button1.layer);
        Assert.False(fp.videoPlayer.activeSelf);
        // After 19 s the video shows instead of the receiving player, the screen shows texture 10,
        // the card door is usable again and the LED changes colour.
        Host.Run(19f, 0.1f);
        Assert.True(fp.videoPlayer.activeSelf && !fp.receivingPlayer.activeSelf);
        Assert.Same(tex[10], fp.Screen.GetTexture("_EmissionMap"));
        Assert.Equal(8, fp.cardDoor.layer);
        Assert.Equal(new Color(0.38f, 2.21f, 0.645f), fp.LED.GetColor("_EmissionColor"));
        Clean();
    }

    // After a load with the flashlight, LoadData shows the solved state
    [Fact]
    public void FlashlightCodeLoaded()
    {
        Begin();
        // Having the flashlight in the save is enough for LoadData to show the open door, the
        // video and button 4 on layer 0, with texture 10 on screen within 20 s.
        MainLevel.Use(flashlight);
        Reload();
        FlashlightPuzzle fp = FlashlightPuzzle.Ins;
        Assert.Equal("Open", Last(fp.door));
        Assert.True(fp.videoPlayer.activeSelf && !fp.receivingPlayer.activeSelf && flashlight == null);
        Assert.Equal(0, fp.button4.layer);
        Assert.True(Played(5, 0, 6) && AudioManager.Ins.paSource.isPlaying);
        Host.Run(20f, 0.5f);
        Assert.Same(fp.screenTex[10], fp.Screen.GetTexture("_EmissionMap"));
        Clean();
    }

    static GameObject[] Fuses(MazeGatingDoorController mg) { return new[] { mg.door1FuseButton, mg.door2FuseButton, mg.door3FuseButton, mg.door4FuseButton }; }

    // Presses terminal button k when its slider is inside the stop window, or well outside it
    static void Tap(int k, bool inside)
    {
        MazeGatingDoorController mg = MazeGatingDoorController.Ins;
        // Waits 0.5 s, then steps at 1/120 s, up to 2000 steps, until the slider is inside -620 to
        // -600 or beyond -400, so E lands where the caller needs.
        Host.Run(0.5f, 0.1f);
        Aim(Fuses(mg)[k]);
        for (int i = 0; i < 2000; i++)
        {
            float x = mg.sliders[k].transform.localPosition.x;
            if (inside ? x > -620 && x < -600 : x > -400) break;
            Host.Step(1 / 120f);
        }
        Host.Press(KeyCode.E);
        Host.Step(1 / 120f);
    }

    // The gate switches light in turn and start slider one; each terminal button stops its slider only in the window; the fourth opens the doors
    [Fact]
    public void TerminalGate()
    {
        Begin();
        MazeGatingDoorController mg = MazeGatingDoorController.Ins;
        Image[] states = { mg.SwitchState1, mg.SwitchState2, mg.SwitchState3, mg.SwitchState4 };
        GameObject[] fuses = Fuses(mg);
        // Gates light in order: after gate i the first i + 1 state icons show SwitchOn and the
        // rest don't, its collider is off and Step has fired; fuse 0 stays on layer 0 until all
        // four are on.
        for (int i = 0; i < 4; i++)
        {
            GameObject gate = ObjectHolder.Ins.AccessObjects[i];
            Assert.Equal(0, fuses[0].layer);
            MainLevel.Use(gate);
            Assert.True(states.Take(i + 1).All(s => s.sprite == mg.SwitchOn) && states.Skip(i + 1).All(s => s.sprite != mg.SwitchOn));
            Assert.False(gate.GetComponent<Collider>().enabled);
            Assert.Contains("Step", gate.GetComponent<Animator>().triggers);
        }
        Assert.True(DataManager.Ins.TerminalSwitchesOn);
        Assert.Equal(8, fuses[0].layer);
        // A tap outside the window leaves fuse 1 unusable.
        Tap(0, false);
        Assert.Equal(0, fuses[1].layer);
        for (int k = 0; k < 4; k++)
        {
            // Inside the window each slider snaps to -610 and the next fuse goes to layer 8; after
            // the fourth, slider 0 stays still, the puzzle is solved, the texts read connected and
            // doors 1 and 4 sit at fixed positions.
            Tap(k, true);
            Assert.Equal(-610f, mg.sliders[k].transform.localPosition.x);
            if (k < 3) Assert.Equal(8, fuses[k + 1].layer);
        }
        Vector3 end = mg.sliders[0].transform.localPosition;
        Host.Run(1.1f, 0.1f);
        Assert.Equal(end, mg.sliders[0].transform.localPosition);
        Assert.True(DataManager.Ins.TerminalDoorSolve);
        Assert.Equal("<Coms connected>", mg.statText.text);
        Assert.Equal("CONNECTED", mg.reading.GetComponent<Text>().text);
        Assert.Equal(new Vector3(0, 0, -4), mg.door1.localPosition);
        Assert.Equal(new Vector3(0, 3.22f, 0), mg.door4.localPosition);
        Assert.Same(mg.DoorActive, mg.door1inactive.sprite);
        Clean();
    }

    // LoadData 3 to 6 (single switches), 1 (all on) and 2 (solved) restore each state
    [Fact]
    public void TerminalGateLoaded()
    {
        Begin();
        // After two gates, the load restores fuseStep 2, gate 2's Step with its collider off, and
        // leaves gate 3 usable.
        Use("Gate1", "Gate2");
        Reload();
        MazeGatingDoorController mg = MazeGatingDoorController.Ins;
        GameObject[] gates = ObjectHolder.Ins.AccessObjects;
        Assert.True(mg.SwitchState2.sprite == mg.SwitchOn && mg.SwitchState3.sprite != mg.SwitchOn && mg.fuseStep == 2);
        Assert.True(!gates[1].GetComponent<Collider>().enabled && gates[2].GetComponent<Collider>().enabled);
        Assert.Contains("Step", gates[1].GetComponent<Animator>().triggers);
        // With all four on, the load makes fuse 1 usable and slider 0 moving again.
        Use("Gate3", "Gate4");
        Reload();
        mg = MazeGatingDoorController.Ins;
        Assert.True(mg.SwitchState4.sprite == mg.SwitchOn && mg.door1FuseButton.layer == 8);
        Assert.Contains("Step", ObjectHolder.Ins.AccessObjects[3].GetComponent<Animator>().triggers);
        float x = mg.sliders[0].transform.localPosition.x;
        Host.Step();
        Assert.NotEqual(x, mg.sliders[0].transform.localPosition.x);
        // Solved and reloaded, every fuse is on layer 0, every gate collider is off, and slider 3,
        // the reading and door 1 are back in the solved pose.
        for (int k = 0; k < 4; k++) Tap(k, true);
        Reload();
        mg = MazeGatingDoorController.Ins;
        Host.Run(1.1f, 0.1f);
        Assert.True(Fuses(mg).All(f => f.layer == 0) && ObjectHolder.Ins.AccessObjects.Take(4).All(g => !g.GetComponent<Collider>().enabled));
        Assert.Equal(new Vector3(-610, -191.9f, 0), mg.sliders[3].transform.localPosition);
        Assert.Equal("CONNECTED", mg.reading.GetComponent<Text>().text);
        Assert.Equal(new Vector3(0, 0, -4), mg.door1.localPosition);
        Clean();
    }
}
