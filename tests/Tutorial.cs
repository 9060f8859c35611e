/*
 * Exercises the tutorial level by building its objects by hand in Scene, booting it with Open, and
 * then advancing simulated time through Host so each test can check captions, animator calls,
 * layers and flags at set moments. The helpers chain: Skip passes the opening cutscene, ToHealth
 * goes on through the pod and collar sequences, and ToRoom finishes the health check and enters
 * the puzzle room, so each later test starts where an earlier one ends. Place records every object
 * it creates in the at dictionary under a key, and Walk, Hit and Use look positions up there, so a
 * key must be placed in Scene before a test uses it. Interaction is modelled by putting the camera
 * in front of an object and pressing E.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class Tutorial : GameTest
{
    /// <summary>
    /// Assigned afresh each time Scene runs, and read by the tests and helpers after Open.
    /// </summary>
    TutorialManager tm; InteractControllerTut ic; TutorialPuzzleManager pm; GameObject pl, cam;
    /// <summary>
    /// Keyed objects from Place; its count also spaces them, since each new object is put at x = 3
    /// times the number placed before it.
    /// </summary>
    readonly Dictionary<string, GameObject> at = new Dictionary<string, GameObject>();

    GameObject Place(string key, string name, int layer, string tag, float z, params System.Type[] t)
    {
        // Every placed object gets a BoxCollider ahead of any extra component types, so rays and
        // trigger volumes can find it.
        GameObject g = new GameObject(name, t.Prepend(typeof(BoxCollider)).ToArray()) { layer = layer, tag = tag };
        // The first object lands at x 0 and the fifth at x 12, keeping neighbours 3 units apart
        // along x.
        g.transform.position = new Vector3(at.Count * 3, 0, z);
        // Assigning through the indexer replaces an earlier object under the same key instead of
        // throwing.
        return at[key] = g;
    }

    /// <summary>
    /// Interactables stand at z 50 with an Animator whose played list the tests read; the default
    /// layer 8 matches the controller's interactMask, and layer 0 makes an object ignored until the
    /// scripts raise it.
    /// </summary>
    GameObject It(string key, string name, int layer = 8, string tag = "InteractSwitch") { return Place(key, name, layer, tag, 50, typeof(Animator)); }

    /// <summary>
    /// Trigger volumes stand at z -30, keyed by their own name, on layer 0 and untagged.
    /// </summary>
    GameObject Vol(string name)
    {
        GameObject g = Place(name, name, 0, "Untagged", -30);
        g.GetComponent<BoxCollider>().isTrigger = true;
        return g;
    }

    static GameObject With<T>(string name) { return new GameObject(name, typeof(T)); }

    /// <summary>
    /// Each manager's fields are assigned before its Host.Fill call, and the tests later read or
    /// compare exactly those fields.
    /// </summary>
    void Scene()
    {
        pl = Obj("Player");
        pl.AddComponent<BoxCollider>(); pl.AddComponent<MFPP.Player>(); pl.AddComponent<TutorialTriggers>();
        Camera c = Add<Camera>("Main Camera", pl);
        cam = c.gameObject; cam.tag = "MainCamera";
        InGameUiHandler ui = Add<InGameUiHandler>("InGameUI");
        ui.Player = pl;
        Host.Fill(ui);
        AudioManager am = Add<AudioManager>("AudioManager");
        am.audioSources = new AudioSource[17];
        // 11 groups of 24 clips each; a later test compares sounds[0].clips[0] with the clip set
        // on audioSources[0].
        am.sounds = Enumerable.Range(0, 11).Select(i => new AudioManager.SoundGroup { clips = Enumerable.Range(0, 24).Select(j => new AudioClip()).ToArray() }).ToArray();
        am.reverbZones = new GameObject[4];
        Host.Fill(am);
        Add<Tweener>("Tweener"); Add<WorldAnimController>("WorldAnim"); Add<TutorialSaveSystem>("TutorialSave");
        tm = Add<TutorialManager>("TutorialManager");
        tm.mainCam = c; tm.Player = pl;
        // Each space-separated name is both the new object's name and the field of tm it is
        // assigned to by Set.
        foreach (string n in "shipFly ship allBound CamSequencer PodSequence podDoor1 podDoor2".Split(' ')) Set(tm, n, With<Animator>(n));
        foreach (string n in "podEntryBlocker podExitBlocker elevatorBlocker".Split(' ')) Set(tm, n, With<BoxCollider>(n));
        tm.podTrigger = Vol("PodEnter");
        foreach (string n in "CollarReset Crouch PuzzleRoom HallEnter EnterGame".Split(' ')) Vol(n);
        tm.healthChecker = Place("Health", "HealthChecker", 0, "Untagged", 50, typeof(AudioSource));
        Host.Fill(tm);
        // The pod test expects the player moved to exactly this point.
        tm.PodSeqHolder.position = new Vector3(2, 0, 2);
        // Hint images start fully transparent; tests read alpha 1 when a hint is shown.
        foreach (Image i in new[] { tm.movement, tm.crouch, tm.interact, tm.skip }) i.color = new Color(1, 1, 1, 0);
        ic = Add<InteractControllerTut>("InteractController");
        // Only layer 8 can be used, so the doors placed on layer 0 wait until the puzzle scripts
        // lift them to 8.
        ic.interactMask = 1 << 8;
        ic.crosshair = With<Image>("Crosshair");
        Host.Fill(ic);
        pm = Add<TutorialPuzzleManager>("TutorialPuzzles");
        pm.panelScreen = Obj("PanelScreen", null, false);
        pm.medSliders = new[] { It("Med0", "TS_TUT_ThinSlider"), It("Med1", "TS_TUT_ThinSlider") };
        pm.hardSliders = new[] { It("Hard0", "HardPuzzleSlider"), It("Hard1", "HardPuzzleSlider") };
        pm.dataSwitches = new[] { It("Data0", "TS_TUT_DataSwitch"), It("Data1", "TS_TUT_DataSwitch"), It("Data2", "TS_TUT_DataSwitch") };
        // One object fills both the unlock and the door field, so the layer the tests check on Box
        // belongs to the door itself.
        pm.medUnlock = pm.boxAccessDoor = It("Box", "BoxAccessDoor", 0);
        pm.hardUnlock = pm.tunnelAccessDoor = It("Tunnel", "TS_TUT_TunnelAccessDoor", 0);
        pm.elevatorPanel = pm.hallEntryDoor = It("Hall", "TS_TUT_HallEntryDoor", 0);
        pm.elevator = With<Animator>("Elevator"); pm.egDoor = With<Animator>("EGDoor");
        It("On", "PuzzlesOn"); It("Eg0", "TS_TUT_EGswitch"); It("Eg1", "TS_TUT_EGswitch");
        It("Turbo", "TurboButton", 8, "Untagged");
        // The drawer is parented under Locker, whose Animator is where the Step trigger is
        // checked.
        It("Drawer", "Drawer", 8, "Animate").transform.SetParent(With<Animator>("Locker").transform, true);
    }

    /// <summary>
    /// Skip presses Space one frame after Open, ending the cutscene, then runs 7 s so the pod door
    /// has opened and the movement hint shows.
    /// </summary>
    void Open() { Boot("tutorial", 2, Scene); Host.Step(0.1f); }
    void Skip() { Open(); Host.Press(KeyCode.Space); Host.Step(0.1f); Host.Run(7, 0.1f); }
    /// <summary>
    /// Teleports the player onto a volume and steps one frame so its trigger fires.
    /// </summary>
    void Walk(string vol) { pl.transform.position = at[vol].transform.position; Host.Step(0.1f); }
    /// <summary>
    /// 45 s covers the pod and collar sequence (the pod test sees the second pod door open within
    /// 44 s) and 26 s lets CollarReset ready the health checker.
    /// </summary>
    void ToHealth() { Skip(); Walk("PodEnter"); Host.Run(45, 0.1f); Walk("CollarReset"); Host.Run(26, 0.1f); }
    void ToRoom() { ToHealth(); Use("Health"); Host.Run(9, 0.1f); Walk("PuzzleRoom"); Host.Run(2, 0.1f); }

    /// <summary>
    /// Puts the camera back units in front of the object along -z, faces it along +z and presses E
    /// for one 0.1 s frame; 2 units reaches the object, 4 does not.
    /// </summary>
    void Hit(string key, float back = 2)
    {
        cam.transform.position = at[key].transform.position - new Vector3(0, 0, back);
        cam.transform.rotation = Quaternion.identity;
        Host.Press(KeyCode.E);
        Host.Step(0.1f);
    }

    /// <summary>
    /// The extra 0.6 s outlasts the interaction lockout; the last test shows a second Hit 0.1 s
    /// after the first is ignored.
    /// </summary>
    void Use(string key, float back = 2) { Hit(key, back); Host.Run(0.6f, 0.1f); }
    static List<string> Played(GameObject g) { return g.GetComponent<Animator>().played; }
    static MFPP.Player Mp(GameObject g) { return g.GetComponent<MFPP.Player>(); }
    /// <summary>
    /// Either the camera lock or noPause counts as locked.
    /// </summary>
    static bool Locked() { return DataManager.Ins.camIsLocked || InGameUiHandler.Ins.noPause; }
    static void Near(Vector3 a, Vector3 b) { Assert.True(Vector3.Distance(a, b) < 1e-3f, a + " != " + b); }
    /// <summary>
    /// Reads the achievement flag through Steamworks' SteamUserStats.
    /// </summary>
    static bool Achieved(string name) { SteamUserStats.GetAchievement(name, out bool a); return a; }

    [Fact] // the opening cutscene, its captions, control back, the pod door and the movement hint
    public void OpeningHandsControlBackAndOpensThePod()
    {
        Open();
        Assert.True(Mp(pl).pauseChar && Locked());
        Assert.False(tm.UI.activeSelf);
        // Seven seconds in, the first caption is showing; 2.5 s later it has cleared.
        Host.Run(7, 0.1f);
        Assert.Equal("This is cargo transport Ahdah on approach...", tm.cc.text);
        Host.Run(2.5f, 0.1f);
        Assert.Null(tm.cc.text);
        // At 68.5 s the opening has ended and control is back.
        Host.Run(59, 0.1f);
        Assert.False(Mp(pl).pauseChar || Locked());
        // Space here, after control returned, still triggers the camera handover; the pod door
        // opens about 46 s later.
        Host.Press(KeyCode.Space);
        Host.Step(0.1f);
        Host.Run(16, 0.1f);
        Assert.Same(pl.transform, cam.transform.parent);
        Assert.True(tm.UI.activeSelf);
        Assert.Equal("Start log... Subject has arrived.", tm.cc.text);
        Host.Run(29.8f, 0.1f);
        Assert.Equal(new[] { "Open" }, Played(tm.podDoor1));
        Assert.Equal(1f, tm.movement.color.a);
        Assert.False(tm.podEntryBlocker.GetComponent<Collider>().enabled);
        Assert.True(Mp(pl).Movement.AllowMovement && Mp(pl).Movement.AllowMouseMove);
        Host.Run(2, 0.1f);
        // Two seconds after showing, the hint image is destroyed, and a destroyed Unity object
        // compares as false.
        Assert.False(tm.movement);
        Clean();
    }

    [Fact] // a key skips the cutscene; later keys do nothing
    public void KeySkipsTheCutsceneOnce()
    {
        Open();
        Host.Run(7, 0.1f);
        // Pressing Space at 7 s cuts the cutscene short and returns control at once.
        Host.Press(KeyCode.Space);
        Host.Step(0.1f);
        Assert.Null(tm.cc.text);
        Assert.Same(pl.transform, cam.transform.parent);
        // The camera sits on the player, 2 units above its position.
        Near(pl.transform.position + Vector3.up * 2, cam.transform.position);
        Assert.False(Mp(pl).pauseChar || Locked());
        Assert.True(tm.UI.activeSelf);
        Host.Run(7.3f, 0.1f);
        Assert.Null(tm.cc.text);
        Assert.Equal(new[] { "Open" }, Played(tm.podDoor1));
        Assert.Equal(1f, tm.movement.color.a);
        Assert.True(Mp(pl).Movement.AllowMovement);
        // A second Space after the skip changes nothing: the pod door opens only once and IntroSit
        // is never played.
        Host.Press(KeyCode.Space);
        Host.Step(0.1f);
        Host.Run(30, 0.1f);
        Assert.Single(Played(tm.podDoor1));
        Assert.DoesNotContain("IntroSit", Played(tm.CamSequencer));
        Assert.Same(pl.transform, cam.transform.parent);
        Clean();
    }

    [Fact] // the pod, the collar sequence and CollarReset readying the health checker
    public void PodFitsTheCollarAndReadiesTheHealthCheck()
    {
        Skip();
        // Entering the pod volume blocks crouch and freezes the player and camera straight away.
        Walk("PodEnter");
        Assert.True(DataManager.Ins.noCrouch && Mp(pl).pauseChar && DataManager.Ins.camIsLocked);
        Host.Run(4, 0.1f);
        // The pod volume is destroyed within 4 s, so it cannot fire twice.
        Assert.False(at["PodEnter"]);
        Near(new Vector3(2, 0, 2), pl.transform.position);
        Assert.Same(tm.CamHelper.transform, cam.transform.parent);
        Assert.Equal(new[] { "Open", "Close" }, Played(tm.podDoor1));
        Assert.Equal("Please remain still while your bio-Link compliance collar is applied.", tm.cc.text);
        Host.Run(40, 0.1f);
        Assert.Equal(new[] { "Open" }, Played(tm.podDoor2));
        Assert.False(Mp(pl).pauseChar || DataManager.Ins.camIsLocked || DataManager.Ins.noCrouch);
        Assert.Same(pl.transform, cam.transform.parent);
        Assert.False(tm.podExitBlocker.GetComponent<Collider>().enabled);
        // The health checker stays on layer 0, out of reach, until CollarReset runs.
        Assert.Equal(0, tm.healthChecker.layer);
        Walk("CollarReset");
        Assert.Equal("Close", Played(tm.podDoor2).Last());
        Assert.True(tm.podExitBlocker.GetComponent<Collider>().enabled);
        Assert.Equal("Compliance collar is… successfully applied.", tm.cc.text);
        // After 26 s the checker is tagged, lifted to layer 8 and shows the ready texture.
        Host.Run(26, 0.1f);
        Assert.Equal("HealthCheck", tm.healthChecker.tag);
        Assert.Equal(8, tm.healthChecker.layer);
        Assert.Same(tm.scanReady, tm.scanMat.GetTexture("_EmissionMap"));
        Clean();
    }

    [Fact] // Use on the health checker raises the entry door
    public void HealthCheckOpensTheEntryDoor()
    {
        ToHealth();
        // Using the checker plays its sound, drops it back to layer 0 and swaps in the complete
        // texture; 8 s later the entry door is at y 2.5.
        Use("Health");
        Assert.True(tm.healthChecker.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, tm.healthChecker.layer);
        Assert.Same(tm.scanComplete, tm.scanMat.GetTexture("_EmissionMap"));
        Host.Run(8, 0.1f);
        Assert.Equal(2.5f, tm.entryDoor.position.y, 3);
        Clean();
    }

    [Fact] // the test room's switches, sliders and doors
    public void TestRoomRunsEachSwitch()
    {
        // By the time the player is in the room the entry door is back at y 0.
        ToRoom();
        Assert.Equal(0f, tm.entryDoor.position.y, 3);
        Use("On");
        Assert.True(pm.panelScreen.activeSelf);
        Assert.Equal("Please find the three data switches to activate the elevator panel.", tm.cc.text);
        // Each medium slider moves 0.5 forward, to z 50.5, and with both used the box door reaches
        // layer 8.
        Use("Med0"); Use("Med1");
        Assert.Equal(50.5f, at["Med1"].transform.position.z, 3);
        Assert.Equal(8, at["Box"].layer);
        Use("Box");
        Assert.Equal(new[] { "Open" }, Played(at["Box"]));
        Use("Hard0"); Use("Hard1");
        Assert.Equal(8, at["Tunnel"].layer);
        // Standing in the Crouch volume first sets crouchTrigger for the tunnel door.
        Walk("Crouch");
        Use("Tunnel");
        Assert.Equal(new[] { "Open" }, Played(at["Tunnel"]));
        Assert.True(tm.crouchTrigger);
        // With the tunnel opened, the crouch image still exists 12 s on but stays transparent,
        // unlike the hint test where it shows.
        Host.Run(12, 0.1f);
        Assert.True(tm.crouch && tm.crouch.color.a == 0);
        // The hall door stays on layer 0 until all three data switches are used.
        Use("Data0"); Use("Data1");
        Assert.Equal(0, at["Hall"].layer);
        Use("Data2");
        Assert.Equal(new[] { "Play" }, Played(at["Data2"]));
        Assert.Equal(8, at["Hall"].layer);
        Host.Run(2, 0.1f);
        Assert.Equal("Please enter the elevator to begin testing.", tm.cc.text);
        Use("Hall");
        Assert.Equal(new[] { "Open" }, Played(at["Hall"]));
        // The EG door opens only after both EG switches have been used.
        Use("Eg0");
        Assert.Empty(Played(pm.egDoor));
        Use("Eg1");
        Assert.Equal(new[] { "Play" }, Played(at["Eg1"]));
        Assert.Equal(new[] { "Open" }, Played(pm.egDoor));
        Use("Turbo");
        Assert.True(DataManager.Ins.TurboButton && Achieved("TS_TURBOBUTTON"));
        // The drawer goes to layer 0 while it animates and returns to 8 within 1.5 s.
        Use("Drawer");
        Assert.Contains("Step", at["Drawer"].transform.parent.GetComponent<Animator>().triggers);
        Assert.Equal(0, at["Drawer"].layer);
        Host.Run(1.5f, 0.1f);
        Assert.Equal(8, at["Drawer"].layer);
        Clean();
    }

    [Fact] // rules: sliders refuse until PuzzlesOn; TermOn's lines come once
    public void SlidersWaitForPowerAndTermOnSpeaksOnce()
    {
        // Before PuzzlesOn a slider neither moves nor leaves layer 8, and plays the first clip of
        // sound group 0 instead.
        Skip();
        Use("Med0");
        Assert.Equal(50f, at["Med0"].transform.position.z, 3);
        Assert.Equal(8, at["Med0"].layer);
        Assert.Same(AudioManager.Ins.sounds[0].clips[0], AudioManager.Ins.audioSources[0].clip);
        Use("On");
        Host.Run(2.5f, 0.1f);
        Assert.Null(tm.cc.text);
        // Using PuzzlesOn a second time speaks no caption, since TermOn's lines come once.
        Use("On");
        Assert.Null(tm.cc.text);
        Use("Med0");
        Assert.Equal(50.5f, at["Med0"].transform.position.z, 3);
        Clean();
    }

    [Fact] // the crouch hint when the tunnel door stays shut for 10 s
    public void CrouchHintShowsThenFades()
    {
        ToRoom();
        Walk("Crouch");
        // After 10.3 s in the Crouch volume with the tunnel shut the hint caption plays; the image
        // shows 1.5 s later and is destroyed 4.5 s after that.
        Host.Run(10.3f, 0.1f);
        Assert.Equal("[SIGH] .... Crouching might be helpful.", tm.cc.text);
        Host.Run(1.5f, 0.1f);
        Assert.Equal(1f, tm.crouch.color.a);
        Host.Run(4.5f, 0.1f);
        Assert.False(tm.crouch);
        Clean();
    }

    [Fact] // the hall opens the elevator; EnterGame completes the tutorial and loads LoadMain
    public void ElevatorCompletesTheTutorial()
    {
        ToRoom();
        foreach (string k in new[] { "Data0", "Data1", "Data2", "Hall" }) Use(k);
        // A settings file with mSens 3 is written first, so the check below shows completing the
        // tutorial keeps that value.
        string path = data + "/GameSettings.json";
        File.WriteAllText(path, JsonUtility.ToJson(new SavedSettings { mSens = 3 }));
        Collider block = tm.elevatorBlocker.GetComponent<Collider>();
        Walk("HallEnter");
        // The elevator blocker is still on at 3.5 s after HallEnter and off by 4.5 s.
        Host.Run(3.5f, 0.1f);
        Assert.True(block.enabled);
        Host.Run(1, 0.1f);
        Assert.False(block.enabled);
        // EnterGame shuts the blocker again, marks the tutorial complete and hands the camera to
        // CamHelper at once.
        Walk("EnterGame");
        Assert.True(block.enabled && StaticDataManager.Ins.tutorialComplete);
        Assert.Same(tm.CamHelper.transform, cam.transform.parent);
        Host.Run(2.5f, 0.1f);
        Assert.Equal(new[] { "Move" }, Played(pm.elevator));
        Host.Run(5, 0.1f);
        Assert.Equal("Onboarding Complete.", tm.cc.text);
        Assert.True(DataManager.Ins.TutorialDone);
        Host.Run(2, 0.1f);
        SavedSettings s = JsonUtility.FromJson<SavedSettings>(File.ReadAllText(path));
        Assert.True(s.tutorialCoplete);
        Assert.Equal(3f, s.mSens);
        Assert.Equal("EndRide", Played(tm.CamSequencer).Last());
        // Listener volume reaches 0 first, and half a second later LoadMain is the active scene.
        Host.Run(11.2f, 0.1f);
        Assert.Equal(0f, AudioListener.volume);
        Host.Run(0.5f, 0.1f);
        Assert.Equal("LoadMain", SceneManager.GetActiveScene().name);
        Assert.True(Achieved("TS_TUTORIAL"));
        Clean();
    }

    [Fact] // levelJump goes straight to LoadMain, marking the tutorial complete
    public void LevelJumpLoadsMainMarkedComplete()
    {
        Skip();
        Assert.False(StaticDataManager.Ins.tutorialComplete);
        // Called directly rather than through input.
        ic.levelJump();
        Host.Step(0.1f);
        Assert.True(StaticDataManager.Ins.tutorialComplete);
        Assert.Equal("LoadMain", SceneManager.GetActiveScene().name);
        Clean();
    }

    [Fact] // Use needs a hit within 3 units, the lockout over and canCast
    public void UseNeedsAHitTheLockoutOverAndCanCast()
    {
        Skip();
        Image ch = ic.crosshair.GetComponent<Image>();
        // From z 100 nothing is within reach, so E leaves the inactive crosshair and starts no
        // lockout.
        cam.transform.position = new Vector3(0, 0, 100);
        Host.Press(KeyCode.E);
        Host.Step(0.1f);
        Assert.Same(ic.inactiveCH, ch.sprite);
        Assert.False(ic.interactLockout);
        // From 4 units away PuzzlesOn is out of reach and does nothing.
        Use("On", 4);
        Assert.Same(ic.inactiveCH, ch.sprite);
        Assert.False(pm.panelScreen.activeSelf);
        Use("On");
        Assert.Same(ic.activeCH, ch.sprite);
        Assert.True(pm.panelScreen.activeSelf);
        // Med1 is hit 0.1 s after Med0, inside the lockout, so it keeps layer 8 until used again
        // 0.5 s later.
        Hit("Med0");
        Host.Step(0.1f);
        Hit("Med1");
        Assert.Equal(8, at["Med1"].layer);
        Host.Run(0.5f, 0.1f);
        Use("Med1");
        Assert.Equal(0, at["Med1"].layer);
        // Escape clears canCast, and the next Hit on Hard0 does nothing.
        Host.Press(KeyCode.Escape);
        Host.Step(0.1f);
        Assert.False(InGameUiHandler.Ins.canCast);
        Hit("Hard0");
        Assert.Equal(8, at["Hard0"].layer);
        // After LoadOptionsPanel, driving the Use axis instead of E does use Hard0, dropping it to
        // layer 0.
        InGameUiHandler.Ins.LoadOptionsPanel();
        Host.Axis("Use", 1);
        Host.Step(0.1f);
        Host.Axis("Use", 0);
        Host.Step(0.1f);
        Assert.Equal(0, at["Hard0"].layer);
        Clean();
    }
}
