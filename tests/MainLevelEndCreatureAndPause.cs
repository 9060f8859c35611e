/*
 * Checks the main level's endgame, its side extras, hiding, the creature, the collar timer and the
 * pause menu as xUnit facts on the GameTest harness. Each test boots the "main" scene through
 * Level, which builds with MainLevel.Build, steps once and then sets the physics step. Small
 * helpers find objects by name, check which clip an AudioManager source is playing, walk the
 * player onto trigger volumes and place the creature before switching it on. Tests set DataManager
 * fields by hand to skip earlier puzzles, drive the game through Use, key presses and timed
 * Host.Run calls, and end with Clean.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using static MainLevel;

/// <summary>The main level's end (final doors, purge, lift), its extras (data ports, placebo buttons, nav helper,
/// easter egg), hiding and the creature, the collar, pause and the small pieces.</summary>
public class MainLevelEndCreatureAndPause : GameTest
{
    /// <summary>
    /// Moves one world unit along +x on every physics step, so the interpolation test has a body
    /// whose true pose jumps in whole units.
    /// </summary>
    class Mover : MonoBehaviour { void FixedUpdate() { transform.position += Vector3.right; } }

    /// <summary>
    /// The fixed step is applied only after the boot and the first Step; the collar test passes 2
    /// so its long waits need fewer steps.
    /// </summary>
    static void Level(float fixedStep = 0.1f) { Boot("main", 3, Build); Host.Step(); Time.fixedDeltaTime = fixedStep; }
    static GameObject F(string name) { return GameObject.Find(name); }
    static Animator An(string name) { return F(name).GetComponent<Animator>(); }
    /// <summary>
    /// True only while that source is playing the exact clip sounds[group].clips[index], so a sound
    /// that has finished or been replaced fails and asserts must follow the action closely.
    /// </summary>
    static bool Heard(int group, int index, int source) { AudioSource s = AudioManager.Ins.audioSources[source]; return s.isPlaying && s.clip == AudioManager.Ins.sounds[group].clips[index]; }
    /// <summary>
    /// Puts the player at the trigger volume's position and steps 0.1 s so the trigger can react
    /// before the next assert.
    /// </summary>
    static void Walk(string volume) { player.transform.position = F(volume).transform.position; Host.Step(0.1f); }
    static void Turn(string name, int times) { for (int i = 0; i < times; i++) Use(name); }
    /// <summary>
    /// The creature is moved while still inactive and only then switched on, so it starts from the
    /// given spot; the MonsterChase singleton is read after activation.
    /// </summary>
    static MonsterChase Creature(Vector3 at) { creature.transform.position = at; Host.Step(0.1f); creature.SetActive(true); Host.Step(0.1f); return MonsterChase.Ins; }
    static DataManager D { get { return DataManager.Ins; } }

    // TR buttons in completion order, the purge, the wheels on endSeq, the lift and the level's end.
    [Fact]
    public void FinalDoorsToLevelEnd()
    {
        Level();
        // All four room flags, the completion order and endSeq are set directly, so none of the
        // puzzles need solving; the TR buttons are then pressed in exactly the puzzleComp order.
        D.PuzzleRoom1Complete = D.PuzzleRoom2Complete = D.PuzzleRoom3Complete = D.PuzzleRoom4Complete = true;
        D.puzzleComp = new[] { "Ark", "Amada", "Shurin", "Wilrem" };
        D.endSeq = new[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2 };
        foreach (string n in D.puzzleComp) Use(n);
        Assert.Equal(new[] { "Open" }, An("TestingDoor").played);
        Assert.True(D.testDoorOpen && Heard(10, 13, 7));
        // The three purge buttons purge the creature, which turns it off and clears monsterOut,
        // and the purge screen spells endSeq as digits, eleven entries giving "00000000012".
        for (int i = 1; i <= 3; i++) Use("PurgeButton" + i);
        Assert.True(DpurgePuzzle.Ins.haspurged && !creature.activeSelf && !D.monsterOut);
        Assert.Equal("00000000012", DpurgePuzzle.Ins.purgeScreen.text);
        // Wheel numbers map to endSeq positions counted from one: PurgeWheel10 turned once sets
        // position 9 to 1, while position 10 needs a 2, so the door must stay shut after
        // PurgeWheel11's first turn and open on its second.
        Turn("PurgeWheel10", 1);
        Turn("PurgeWheel11", 1);
        Assert.Empty(An("PurgeDoor").played);
        Turn("PurgeWheel11", 1);
        Assert.Equal(new[] { "Open" }, An("PurgeDoor").played);
        // The purge route opens the door with _noKill left false, the opposite of
        // NoKillSequenceOpensPurgeDoor.
        Assert.True(D.pDoorOpen && !D._noKill);
        // ElevatorTrigger opens the lift, and LevelEnd then sets scene to 4 and makes LoadEnd the
        // active scene.
        Walk("ElevatorTrigger");
        Assert.Equal(new[] { "Open" }, An("ElevatorDoor").played);
        Walk("LevelEnd");
        Assert.Equal((4, "LoadEnd"), (D.scene, SceneManager.GetActiveScene().name));
        Clean();
    }

    // TR buttons refuse before all four rooms, a wrong order clears, a purge button counts once, wheels count only after the purge or port 10.
    [Fact]
    public void FinalDoorsRefuseAndReset()
    {
        Level();
        // With only three rooms done, a TR button plays the refusal sound (group 4 clip 14 on
        // source 0) and leaves puzzleDoor slot 0 "empty".
        D.PuzzleRoom1Complete = D.PuzzleRoom2Complete = D.PuzzleRoom3Complete = true;
        Use("Amada");
        Assert.True(Heard(4, 14, 0));
        Assert.Equal("empty", FinalDoors.Ins.puzzleDoor[0]);
        D.PuzzleRoom4Complete = true;
        D.puzzleComp = new[] { "Ark", "Amada", "Shurin", "Wilrem" };
        // Amada before Ark breaks the puzzleComp order, so every slot goes back to "empty", group
        // 3 clip 0 plays and the testing door stays shut even after the other buttons are pressed.
        foreach (string n in new[] { "Amada", "Ark", "Shurin", "Wilrem" }) Use(n);
        Assert.Equal(new[] { "empty", "empty", "empty", "empty" }, FinalDoors.Ins.puzzleDoor);
        Assert.True(Heard(3, 0, 0) && !D.testDoorOpen && An("TestingDoor").played.Count == 0);
        // PurgeButton1 twice plus PurgeButton2 is only two distinct buttons, and haspurged stays
        // false, so a repeated press does not count.
        Use("PurgeButton1");
        Use("PurgeButton1");
        Use("PurgeButton2");
        Assert.False(DpurgePuzzle.Ins.haspurged);
        // nokillseq's first entry is set to 1 and PurgeWheel1 turned once to match it, yet the
        // door stays shut because there has been no purge and port 10 is unread.
        FinalDoors.Ins.nokillseq[0] = 1;
        Use("PurgeWheel1");
        Assert.True(An("PurgeDoor").played.Count == 0 && !D.pDoorOpen);
        Clean();
    }

    // Without a purge and with data port 10 read, the wheels on nokillseq open the purge door and set NoKill.
    [Fact]
    public void NoKillSequenceOpensPurgeDoor()
    {
        Level();
        // portCount is zero-based, so index 9 marks data port 10 as read.
        D.portCount[9] = true;
        // PurgeWheel1 turned twice gives the 2 at position 0 and PurgeWheel11 turned once gives
        // the 1 at position 10; every other position stays 0.
        FinalDoors.Ins.nokillseq = new[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1 };
        Turn("PurgeWheel1", 2);
        Turn("PurgeWheel11", 1);
        Assert.Equal(new[] { "Open" }, An("PurgeDoor").played);
        Assert.True(D.pDoorOpen && D._noKill);
        Clean();
    }

    // Ports refuse without the tablet; the pickup; each port shows its page and counts once; all eleven give DataMine.
    [Fact]
    public void TabletAndDataPorts()
    {
        Level();
        PlayerBehavior pb = PlayerBehavior.Ins;
        // Without the tablet a port plays the refusal sound, stays uncounted and does not open the
        // tablet screen.
        Use("DP_1");
        Assert.True(Heard(4, 14, 0) && !D.portCount[0] && !pb.tabletScreen.activeSelf);
        GameObject tablet = F("Tablet");
        // The pickup sets hasPad and _tablet, hides the world object, opens the tablet on page 0,
        // turns casting off and starts buildMusic on source 16.
        Use(tablet);
        Assert.True(D.hasPad && D._tablet && InGameUiHandler.Ins.tablet.activeSelf && !tablet.activeSelf);
        Assert.True(pb.tabletScreen.activeSelf && pb.tabletPages[0].activeSelf && !InGameUiHandler.Ins.canCast);
        Assert.True(AudioManager.Ins.audioSources[16].clip == AudioManager.Ins.buildMusic && AudioManager.Ins.audioSources[16].isPlaying);
        // Each pass presses E to put the tablet down, checks it is closed with DataMine still
        // unset, then uses DP_i, which must show page i, hide page i - 1 and mark portCount[i -
        // 1]; for i = 11 that is page 11 and index 10.
        for (int i = 1; i <= 11; i++)
        {
            Host.Step();
            Host.Press(KeyCode.E);
            Host.Step();
            Assert.False(pb.tabletScreen.activeSelf || D._dataMine);
            Use("DP_" + i);
            Assert.True(pb.tabletPages[i].activeSelf && !pb.tabletPages[i - 1].activeSelf && D.portCount[i - 1]);
        }
        // DataMine appears only after the eleventh port, having been false at the start of every
        // pass.
        Assert.True(D._dataMine);
        Clean();
    }

    // Each placebo button counts once, all three give PButtons; after a load the pressed ones stay off.
    [Fact]
    public void PlaceboButtons()
    {
        Level();
        Use("PButton1");
        // A second press of PButton1 leaves the count at 1.
        Use("PButton1");
        Assert.Equal(1, D.placeboButton);
        // A bio-read at the health scanner saves, so after the reload the pressed PButton1 keeps
        // its collider disabled while the unpressed PButton2 stays usable.
        Use(health);
        Host.Load("main");
        Host.Step();
        Assert.False(F("PButton1").GetComponent<Collider>().enabled);
        Assert.True(F("PButton2").GetComponent<Collider>().enabled);
        Use("PButton2");
        Use("PButton3");
        // The count survives the load: two presses after it reach 3, which gives _pButtons and
        // marks pressed[2].
        Assert.Equal(3, D.placeboButton);
        Assert.True(D._pButtons && PbuttonsManager.Ins.pressed[2]);
        Clean();
    }
    // The HelperSphere pickup, sending the helper, and NavCheck 1, 2, 3 in order opening the nav door once.
    [Fact]
    public void NavHelperOpensNavDoor()
    {
        Level();
        // The pickup sets both helper flags, shows the HUD icon, hides access object 16 and plays
        // group 10 clip 10 on source 2.
        Use("HelperSphere");
        Assert.True(D.hasNaveHelper && D.navHelperFirst && InGameUiHandler.Ins.navIcon.activeSelf && !ObjectHolder.Ins.AccessObjects[16].activeSelf);
        Assert.True(Heard(10, 10, 2));
        GameObject helper = PlayerBehavior.Ins.navHelper;
        // Q sends the helper; 0.2 s later it must be active and closer to the fixed target point
        // than the player's starting position was.
        Host.Press(KeyCode.Q);
        Host.Run(0.2f, 0.1f);
        Vector3 to = new Vector3(0.457f, 1.697f, -4.07f), from = player.transform.position;
        Assert.True(helper.activeSelf && Vector3.Distance(helper.transform.position, to) < Vector3.Distance(from, to));
        Transform door = NavPuzzle.Ins.navDoor.transform;
        // The door is checked still at y 0 before each of the five moves, so the leading 3 and 2
        // must not open it and only the closing 1, 2, 3 completes the sequence.
        foreach (int n in new[] { 3, 2, 1, 2, 3 })
        {
            Assert.Equal(0, door.position.y);
            helper.transform.position = F("NavCheck" + n).transform.position;
            Host.Step(0.1f);
        }
        // The door rises over time, so 2 s are run before it is checked at y 15.383 with
        // navDoorOpen set.
        Host.Run(2, 0.1f);
        Assert.True(D.navDoorOpen && System.Math.Abs(door.position.y - 15.383f) < 0.001f);
        // The door is forced back down and the right sequence given again; it stays at 0, so the
        // puzzle fires only once.
        door.position = Vector3.zero;
        foreach (int n in new[] { 1, 2, 3 }) { helper.transform.position = F("NavCheck" + n).transform.position; Host.Step(0.1f); }
        Host.Run(2, 0.1f);
        Assert.Equal(0, door.position.y);
        Clean();
    }

    // The easter egg wheels on the code open the secret and set its achievement.
    [Fact]
    public void EasterEggOpensSecret()
    {
        Level();
        // The secret stays shut after EEWheel2's first turn and opens on its second, so the code
        // is checked on each turn and matches only once both wheels are set.
        Turn("EEWheel1", 1);
        Turn("EEWheel2", 1);
        Assert.True(An("SecretDoor").played.Count == 0 && !D._EEdev);
        Turn("EEWheel2", 1);
        Assert.Equal(new[] { "Open" }, An("SecretDoor").played);
        Assert.True(D._EEdev);
        Clean();
    }

    // A hide door opens, closes after 2.5 s, is usable again 2 s later; not while the creature sees the player.
    [Fact]
    public void HideDoorCycle()
    {
        Level();
        // While monsterCanSee is true the hide door refuses and plays no animation.
        InteractController.Ins.monsterCanSee = true;
        Use("HideDoor");
        Assert.Empty(An("TS_HideDoor1").played);
        InteractController.Ins.monsterCanSee = false;
        // An accepted use plays group 10 clip 3 on source 0 and sets isHiding.
        Use("HideDoor");
        Assert.True(Heard(10, 3, 0) && D.isHiding);
        // After 2.4 s only "Open" has played; the next use adds "Closing" with group 0 clip 4 and
        // sets closed.
        Host.Run(2.4f, 0.1f);
        Assert.Equal(new[] { "Open" }, An("TS_HideDoor1").played);
        Use("HideDoor");
        Assert.Equal(new[] { "Open", "Closing" }, An("TS_HideDoor1").played);
        Assert.True(Heard(0, 4, 0) && HideSystemController.Ins.closed);
        // 1.5 s later the door accepts a use again and plays "Open".
        Host.Run(1.5f, 0.1f);
        Use("HideDoor");
        Assert.Equal(new[] { "Open", "Closing", "Open" }, An("TS_HideDoor1").played);
        Clean();
    }

    // Near a hiding spot with the player hidden the creature searches; leaving then starts the pre-death (crouched 3, standing 4).
    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 2)]
    public void LeavingHideWhileSearchedKills(bool crouch, int kill)
    {
        Level();
        // The crouch key is held or released for the whole test, which selects HideKill 1 or 2
        // from the InlineData.
        Host.Hold(KeyCode.C, crouch);
        Use("HideDoor");
        // 4.5 s lets the hide door finish its cycle with the player inside before the creature is
        // released.
        Host.Run(4.5f, 0.1f);
        D.monsterOut = true;
        // Placed at HideAnimNode beside the occupied spot, the creature stops its agent, triggers
        // Idle and sets canHideCheck.
        MonsterChase mc = Creature(F("HideAnimNode").transform.position);
        Animator anim = mc.monsterAnim.GetComponent<Animator>();
        Assert.True(mc.canHideCheck && creature.GetComponent<NavMeshAgent>().isStopped && anim.triggers.Contains("Idle"));
        // Leaving now sets HideKill and _hideDie, clears isHiding, parents the camera to CamHelper
        // and pauses the character; 9 s later the title scene is active.
        Use("HideDoor");
        Host.Run(1, 0.1f);
        Assert.Equal(kill, anim.GetInteger("HideKill"));
        Assert.True(D._hideDie && !D.isHiding && cam.transform.parent == CamManager.Ins.CamHelper && player.GetComponent<MFPP.Player>().pauseChar);
        Host.Run(9, 0.1f);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
        Clean();
    }

    // The creature walks node to node; seen (no wall, under 3 apart in height, not hiding) it chases and counts; out of sight the chase ends after 10 s.
    [Fact]
    public void CreatureWandersChasesAndGivesUp()
    {
        Level();
        // Seeding Random makes the wander goals repeatable.
        Random.InitState(1);
        // At y -100 the creature walks for up to 200 steps of 0.1 s until its goal changes; it
        // must then be within 1.5 of the old node, with the new goal taken from points.
        MonsterChase mc = Creature(new Vector3(0, -100, 0));
        Transform first = mc.goal;
        for (int i = 0; i < 200 && mc.goal == first; i++) Host.Step(0.1f);
        Assert.True(Vector3.Distance(creature.transform.position, first.position) < 1.5f && mc.goal != first && System.Array.IndexOf(mc.points, mc.goal) >= 0);
        GameObject wall = null;
        // A 200-wide collider between the creature at z -150 and the player at z 10 blocks sight,
        // so no chase starts.
        Host.Build(() => { wall = Obj("Wall"); wall.AddComponent<BoxCollider>().size = new Vector3(200, 20, 1); });
        wall.transform.position = new Vector3(0, -100, 0);
        creature.transform.position = new Vector3(0, -100, -150);
        player.transform.position = new Vector3(0, -100, 10);
        Host.Step(0.1f);
        Assert.False(mc.chaseOn);
        // With the wall gone, the player at y -96.9 is 3.1 above the creature at -100, past the
        // height limit, so still unseen; back at -100 the creature sees, chases the player at
        // speed 9 and counts seen once.
        wall.SetActive(false);
        player.transform.position = new Vector3(0, -96.9f, 10);
        Host.Step(0.1f);
        Assert.False(mc.chaseOn || InteractController.Ins.monsterCanSee);
        player.transform.position = new Vector3(0, -100, 10);
        Host.Step(0.1f);
        Assert.True(mc.chaseOn && mc.PlayerSight && InteractController.Ins.monsterCanSee && mc.goal == player.transform && mc.speed == 9);
        Assert.Equal(1, D.seen);
        player.transform.position = new Vector3(0, -96.9f, 10); // seen, then a floor up: out of sight
        Host.Step(0.1f);
        Assert.False(mc.PlayerSight || InteractController.Ins.monsterCanSee);
        // The wall returns so sight cannot come back: at 9.5 s the chase still holds, by 10.5 s it
        // has ended with the goal back on a wander node, and seen is still 1.
        wall.SetActive(true);
        Host.Run(9.5f, 0.1f);
        Assert.True(mc.chaseOn && !mc.PlayerSight);
        Host.Run(1, 0.1f);
        Assert.True(!mc.chaseOn && System.Array.IndexOf(mc.points, mc.goal) >= 0);
        Assert.Equal(1, D.seen);
        mc.miniNodeQ1 = new[] { first }; mc.nodeset = 1; // a one-node set keeps its node
        mc.PickNode(1); mc.PickNode(1);
        Assert.Same(first, mc.goal);
        Clean();
    }

    // Reaching the player starts the death once: PreDeath 1 (attack) facing it, 2 (jump scare) from behind.
    [Theory]
    [InlineData(true, "Attack")]
    [InlineData(false, "Jump")]
    public void CreatureReachKills(bool facing, string anim)
    {
        Level();
        MonsterChase mc = Creature(new Vector3(0, -100, 0));
        player.transform.position = new Vector3(0, -100, 5);
        // Yaw 180 turns the player toward -z, toward the creature at z 0 from z 5, which sets
        // canSeeMonster; yaw 0 faces away.
        player.transform.rotation = Quaternion.Euler(0, facing ? 180 : 0, 0);
        Host.Step(0.1f);
        Assert.True(mc.chaseOn && PlayerBehavior.Ins.canSeeMonster == facing);
        // One unit away the reach fires: the chosen animator integer goes to 1 while the other
        // stays 0, dying is set and both the character and the agent stop; the death screen shows
        // by 3.1 s and the title loads 4 s later.
        player.transform.position = creature.transform.position + new Vector3(0, 0, 1);
        Host.Step(0.1f);
        Animator a = mc.monsterAnim.GetComponent<Animator>();
        Assert.Equal((1, 0), (a.GetInteger(anim), a.GetInteger(facing ? "Jump" : "Attack")));
        Assert.True(D.dying && player.GetComponent<MFPP.Player>().pauseChar && creature.GetComponent<NavMeshAgent>().isStopped);
        Host.Run(3.1f, 0.1f);
        Assert.True(InGameUiHandler.Ins.playerDeath.activeSelf);
        Host.Run(4, 0.1f);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
        Clean();
    }

    // Big-head mode, the sound events, the camera-helper event and the overdraw material.
    [Fact]
    public void CreatureBigHeadAndEvents()
    {
        Level();
        // bigHead is set before the creature is switched on, because the scales of 0.8 and 2.85
        // and the pitch of 2 are checked right after.
        StaticDataManager.Ins.bigHead = true;
        MonsterChase mc = Creature(new Vector3(0, -100, 0));
        Assert.Equal((0.8f, 2.85f), (creature.transform.localScale.x, mc.headBone.transform.localScale.x));
        Assert.All(mc.monsterSound, s => Assert.Equal(2, s.pitch));
        MonsterSound ms = mc.monsterAnim.GetComponent<MonsterSound>();
        // BodySounds and FaceSounds take indices into the MonsterSound's own sounds array, for the
        // body and the face source.
        ms.BodySounds(1);
        ms.FaceSounds(2);
        Assert.True(ms.monsterBody.isPlaying && ms.monsterBody.clip == ms.sounds[1] && ms.monsterFace.clip == ms.sounds[2]);
        // ActivateCamCol enables the CamHelper collider and logs "col turn on".
        mc.monsterAnim.GetComponent<MonsterAnimEventListen>().ActivateCamCol();
        Assert.True(CamManager.Ins.CamHelper.GetComponent<Collider>().enabled && Host.Log.Contains("col turn on"));
        Renderer body = TempMonsterRender.Ins.monster.GetComponent<Renderer>();
        // Two ChangeMat calls toggle the body from overDraw back to normal, compared by material
        // name.
        TempMonsterRender.Ins.ChangeMat();
        Assert.Equal(TempMonsterRender.Ins.overDraw.name, body.material.name);
        TempMonsterRender.Ins.ChangeMat();
        Assert.Equal(TempMonsterRender.Ins.normal.name, body.material.name);
        Clean();
    }

    // The collar runs down from full, warns below 60 s, and kills once at zero.
    [Fact]
    public void CollarRunsOutAndKills()
    {
        // With a 2 s physics step, 538 s leaves 62 s on the 600 s collar, so there is no warning;
        // 4 s more leaves 58 s, under 60, and group 0 clip 6 loops on source 2.
        Level(2);
        Host.Run(538, 2);
        Assert.False(Heard(0, 6, 2));
        Host.Run(4, 2);
        Assert.True(Heard(0, 6, 2) && AudioManager.Ins.audioSources[2].loop && !D.dying);
        // 58 s more reaches 600 s: timerValue is 0, dying is set, the camera is locked and the
        // character paused; the death screen follows 2 s later and the title 4 s after that.
        Host.Run(58, 2);
        Assert.True(D.dying && D.camIsLocked && player.GetComponent<MFPP.Player>().pauseChar && PlayerBehavior.Ins.timerValue == 0);
        Host.Run(2, 2);
        Assert.True(InGameUiHandler.Ins.playerDeath.activeSelf);
        Host.Run(4, 2);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
        Clean();
    }

    // Escape or the controller's start button pauses everything; the panel's resume undoes it.
    [Theory]
    [InlineData(KeyCode.Escape)]
    [InlineData(KeyCode.JoystickButton7)]
    public void PauseAndResume(KeyCode key)
    {
        Level();
        InGameUiHandler ui = InGameUiHandler.Ins;
        // Both keys lead to the same pause: options panel on, timeScale 0, audio and the first
        // video paused, casting off, and the cursor shown and unlocked.
        Host.Press(key);
        Host.Step();
        Assert.True(ui.optionsPanel.activeSelf && Time.timeScale == 0 && AudioListener.pause && ui.videos[0].isPaused && !ui.canCast);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None && player.GetComponent<MFPP.Player>().pauseChar);
        // The collar timer must not move during 1 s of paused running.
        float t = PlayerBehavior.Ins.timerValue;
        Host.Run(1, 0.1f);
        Assert.Equal(t, PlayerBehavior.Ins.timerValue);
        // The resume button undoes each item, including hiding and relocking the cursor.
        ui.resumeGame.onClick.Invoke();
        Host.Step();
        Assert.True(!ui.optionsPanel.activeSelf && Time.timeScale == 1 && !AudioListener.pause && ui.videos[0].isPlaying && ui.canCast);
        Assert.True(!Cursor.visible && Cursor.lockState == CursorLockMode.Locked && !player.GetComponent<MFPP.Player>().pauseChar);
        Clean();
    }

    // The options and key-bind panels open and close from the pause panel.
    [Fact]
    public void PausePanelsOpenAndClose()
    {
        Level();
        InGameUiHandler ui = InGameUiHandler.Ins;
        Host.Press(KeyCode.Escape);
        Host.Step();
        // Escape while the option settings are open does not return to the pause panel; only the
        // settings' cancel does, with time still stopped.
        ui.opButton.onClick.Invoke();
        Assert.True(ui.inGameOptionSettings.activeSelf && !ui.optionsPanel.activeSelf);
        Host.Press(KeyCode.Escape);
        Host.Step();
        Assert.True(ui.inGameOptionSettings.activeSelf && !ui.optionsPanel.activeSelf);
        ui.inGameOptionSettings.GetComponent<InGameOptionsManager>().cancel.onClick.Invoke();
        Assert.True(!ui.inGameOptionSettings.activeSelf && ui.optionsPanel.activeSelf && Time.timeScale == 0);
        // Key Bindings is found by name in the scene, and keyBack returns to the pause panel.
        F("Key Bindings").GetComponent<Button>().onClick.Invoke();
        Assert.True(ui.keyBindOptions.activeSelf && !ui.optionsPanel.activeSelf);
        ui.keyBack.onClick.Invoke();
        Assert.True(!ui.keyBindOptions.activeSelf && ui.optionsPanel.activeSelf);
        Clean();
    }

    // Losing focus pauses, except while dying (refocus then restores time).
    [Fact]
    public void FocusLossPausesUnlessDying()
    {
        Level();
        InGameUiHandler ui = InGameUiHandler.Ins;
        // Losing focus opens the pause panel and stops time, as Escape does.
        Host.Focus(false);
        Assert.True(ui.optionsPanel.activeSelf && Time.timeScale == 0);
        Host.Focus(true);
        ui.resumeGame.onClick.Invoke();
        // After Death, losing focus neither pauses nor stops time, and regaining focus sets
        // timeScale back to 1 even after it was forced to 0.
        ui.Death(5, 4);
        Host.Focus(false);
        Assert.True(!ui.optionsPanel.activeSelf && Time.timeScale == 1);
        Time.timeScale = 0;
        Host.Focus(true);
        Assert.Equal(1, Time.timeScale);
        Clean();
    }

    // CamFade to black and back (with the volume); the run tip shows once.
    [Fact]
    public void CamFadeAndRunTipOnce()
    {
        Level();
        InGameUiHandler ui = InGameUiHandler.Ins;
        // blk is private, so reflection reads the fade texture, whose alpha is the fade amount.
        Texture2D blk = (Texture2D)typeof(InGameUiHandler).GetField("blk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
        // Fading to black over about 2 s drives AudioListener.volume to 0; fading back is given
        // 6.1 s to reach alpha 0 and volume 1.
        ui.CamFade(true);
        Host.Run(2.1f, 0.1f);
        Assert.Equal((1f, 0f), (blk.GetPixel(0, 0).a, AudioListener.volume));
        ui.CamFade(false);
        Host.Run(6.1f, 0.1f);
        Assert.Equal((0f, 1f), (blk.GetPixel(0, 0).a, AudioListener.volume));
        // The run tip shows within 3 s and sets runNotip, then is destroyed, so the destroyed
        // Image compares equal to null.
        Image run = ui.Run;
        Host.Run(3, 0.1f);
        Assert.True(StaticDataManager.Ins.runNotip && run.color.a > 0.5f);
        Host.Run(5.2f, 0.1f);
        Assert.True(run == null);
        // runNotip outlives the reload, so the tip stays at alpha 0 through 15 s.
        Host.Load("main");
        Host.Run(15, 0.5f);
        Assert.Equal(0, InGameUiHandler.Ins.Run.color.a);
        Clean();
    }

    // A use on an "Animate" thing steps its parent's animation and swaps its layer for 2 s; OpenDoors; ActionTime("ControlRelease").
    [Fact]
    public void WorldAnimDoorsAndControlRelease()
    {
        Level();
        GameObject door = F("Cabinet Door");
        // Using an "Animate" object fires Step on its parent's animator and moves it to layer 0
        // with its collider off.
        Use(door);
        Assert.True(An("Cabinet").triggers.Contains("Step") && door.layer == 0 && !door.GetComponent<Collider>().enabled);
        GameObject button = F("TS_Props_TerminalButton_01");
        button.layer = 8; // usable, as the four gate switches leave it
        Use(button); // a second run within the wait restores its own key
        // After 1.5 s both the door and the button are back on layer 8.
        Host.Run(1.5f, 0.1f);
        Assert.Equal((8, 8), (door.layer, button.layer));
        Assert.False(ObjectHolder.Ins.AccessObjects[4].activeSelf);
        // OpenDoors shows access object 4 and hides both flash doors.
        ObjectHolder.Ins.OpenDoors();
        Assert.True(ObjectHolder.Ins.AccessObjects[4].activeSelf && !ObjectHolder.Ins.flashDoors[0].activeSelf && !ObjectHolder.Ins.flashDoors[1].activeSelf);
        var fpc = player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
        // ControlRelease with 1 turns the first-person controller off for about a second: still
        // off at 0.9 s, on again by 1.1 s.
        MasterController.Ins.ActionTime("ControlRelease", 1);
        Host.Run(0.9f, 0.1f);
        Assert.False(fpc.enabled);
        Host.Run(0.2f, 0.1f);
        Assert.True(fpc.enabled);
        Clean();
    }

    // The vent effect fires at most once per cooldown.
    [Fact]
    public void VentEffectOncePerCooldown()
    {
        // Built without Level: a bare player with FXTriggers, and a trigger vent tagged FXJump
        // whose child holds the particle system and the audio source.
        GameObject p = null, vent = null;
        Host.Build(() =>
        {
            p = Obj("Player"); p.AddComponent<BoxCollider>(); p.AddComponent<FXTriggers>();
            vent = Obj("Prop_ThinVentJump"); vent.tag = "FXJump"; vent.AddComponent<BoxCollider>().isTrigger = true;
            GameObject fx = Obj("FX", vent); fx.AddComponent<ParticleSystem>(); fx.AddComponent<AudioSource>();
            vent.transform.position = new Vector3(10, 0, 0);
        });
        // Seeds Random so any random value drawn in the vent handling repeats from run to run.
        Random.InitState(6);
        ParticleSystem ps = vent.GetComponentInChildren<ParticleSystem>();
        // Each pass enters the vent trigger and then leaves it, one 0.1 s step each.
        void Pass() { p.transform.position = vent.transform.position; Host.Step(0.1f); p.transform.position = Vector3.zero; Host.Step(0.1f); }
        Pass();
        Assert.True(ps.isPlaying && vent.GetComponentInChildren<AudioSource>().isPlaying);
        // A second pass right after, with the effect stopped, must not restart it; after 650 s a
        // pass plays it again.
        ps.Stop();
        Pass();
        Assert.False(ps.isPlaying);
        Host.Run(650, 1f);
        Pass();
        Assert.True(ps.isPlaying);
        Clean();
    }

    // The interpolated object is drawn between its last two fixed-step poses.
    [Fact]
    public void InterpolatedTransformSmoothsFixedSteps()
    {
        GameObject go = null;
        Host.Build(() => { go = Obj("Body"); go.AddComponent<InterpolatedTransform>(); go.AddComponent<Mover>(); go.AddComponent<InterpolatedTransformUpdater>(); });
        float[] drawn = new float[5];
        // Each 0.01 s frame's x is rounded to three places; the expected values rise by 0.5 a
        // frame, blends between fixed-step poses rather than Mover's one-unit jumps.
        for (int i = 0; i < 5; i++) { Host.Step(0.01f); drawn[i] = (float)System.Math.Round(go.transform.position.x, 3); }
        Assert.Equal(new[] { 0f, 0f, 0.5f, 1f, 1.5f }, drawn);
        Clean();
    }

    // The text swap after 4 s, the resolution, and the teleport checks without effect.
    [Fact]
    public void SmallScenePieces()
    {
        Text t = null; Collider pc = null;
        Host.Build(() =>
        {
            // The Swap component's fuckyou field is given the Text it rewrites.
            t = Add<FuckyouCoroutineThing>("Swap").fuckyou = Add<Text>("Text");
            PT_MasterResolution r = Add<PT_MasterResolution>("Res");
            r.appWidth = 800; r.appHeight = 600;
            TeleportController tc = Add<TeleportController>("Teleport");
            tc.Player = pc = Add<BoxCollider>("Player");
            tc.Triggers = new Collider[] { Add<BoxCollider>("T1") };
        });
        // PT_MasterResolution applies 800 by 600, windowed, during the build.
        Assert.Equal((800, 600, false), (Screen.width, Screen.height, Screen.fullScreen));
        // The first text is in place after one step, is unchanged at 3.9 s and has swapped by 4.1
        // s.
        Host.Step();
        Assert.Equal("fuck this shit", t.text);
        Host.Run(3.9f, 0.1f);
        Assert.Equal("fuck this shit", t.text);
        Host.Run(0.2f, 0.1f);
        Assert.Equal("naw we good", t.text);
        // The player collider, overlapping no trigger, is not moved from the origin.
        Assert.Equal(Vector3.zero, pc.transform.position);
        Clean();
    }
}
