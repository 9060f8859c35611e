using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Video;
using static Scenes;

/// <summary>
/// The main level (build index 3) as its scripts expect it, with blank placeholders for art. Usable
/// things are unit boxes on layer 8, each at its own place far from the others (Thing); Aim stands
/// the player 1.5 units in front of one, Use also presses E. The creature starts inactive, out of
/// sight at y -100; LoadData comes last so every Ins set in a Start is there when it loads a save.
/// </summary>
public static class MainLevel
{
    public static GameObject player, creature, tutDoor, starter, health, recharge, flashlight, cardHolder;
    public static Camera cam;
    public static UniTwitchEngine.PT_TwitchChat chat;
    static int spot;

    /// <summary>A usable box at its own place (x from 1000 on, 4 apart).</summary>
    public static GameObject Thing(string name, string tag = "Untagged", GameObject parent = null, int layer = 8)
    {
        GameObject go = Obj(name, parent);
        go.tag = tag;
        go.layer = layer;
        go.AddComponent<BoxCollider>();
        go.transform.position = new Vector3(1000 + 4 * spot++, 0, 0);
        return go;
    }

    static GameObject Anim(string name, GameObject go = null)
    {
        go = go ?? Obj(name);
        go.AddComponent<Animator>();
        return go;
    }

    static T[] Many<T>(int n, System.Func<int, T> make)
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++) a[i] = make(i);
        return a;
    }

    static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>Stands the player so the screen-centre ray meets the thing 1.5 units ahead.</summary>
    public static void Aim(GameObject thing)
    {
        player.transform.rotation = Quaternion.identity;
        cam.transform.localRotation = Quaternion.identity;
        player.transform.position = thing.GetComponent<Collider>().bounds.center - new Vector3(0, 0, 1.5f);
    }

    /// <summary>Waits out the 0.5 s use lockout, aims and presses Use for one frame.</summary>
    public static void Use(GameObject thing)
    {
        Host.Run(0.5f, 0.1f);
        Aim(thing);
        Host.Press(KeyCode.E);
        Host.Step();
    }

    public static void Use(string name) { Use(Find(name)); }

    public static void Build()
    {
        spot = 0;
        DataManager.Ins.scene = 3;

        // The player, the main camera and the flashlight, the tablet, the nav helper
        player = Obj("Player");
        player.AddComponent<MFPP.Player>();
        PlayerBehavior pb = player.AddComponent<PlayerBehavior>();
        player.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
        player.AddComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
        cam = Add<Camera>("Main Camera", player);
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
        pb.flashLight = Add<Light>("Flashlight", cam.gameObject).gameObject;
        pb.flashLight.GetComponent<Light>().enabled = false;
        pb.tabletScreen = Obj("Tablet Screen", null, false);
        pb.tabletPages = Many(12, i => Obj("Page" + i, pb.tabletScreen, false));
        pb.navHelper = Obj("NavHelper", null, false);
        pb.navHelper.AddComponent<Helper>();
        pb.navHelper.AddComponent<NavMeshAgent>();
        pb.navHelper.AddComponent<BoxCollider>().isTrigger = true;

        // The creature, its nodes, sounds and animation
        creature = pb.monster = Obj("Creature", null, false);
        creature.transform.position = new Vector3(0, -100, 0);
        creature.AddComponent<NavMeshAgent>();
        creature.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        MonsterChase mc = creature.AddComponent<MonsterChase>();
        BoxCollider reach = Add<BoxCollider>("MonsterReach", creature);
        reach.isTrigger = true;
        reach.size = new Vector3(2, 2, 2);
        mc.player = player.transform;
        mc.points = Many(3, i => Add<BoxCollider>("Node" + i).transform);
        for (int i = 0; i < 3; i++) { mc.points[i].GetComponent<Collider>().isTrigger = true; mc.points[i].position = new Vector3(20 * i, -100, 30); }
        mc.miniNodeQ1 = Many(2, i => Obj("Q1Node" + i).transform);
        mc.miniNodeQ2 = Many(2, i => Obj("Q2Node" + i).transform);
        mc.miniNodeQ3 = Many(2, i => Obj("Q3Node" + i).transform);
        mc.miniNodeQ4 = Many(2, i => Obj("Q4Node" + i).transform);
        mc.monsterSound = Many(3, i => creature.AddComponent<AudioSource>());
        mc.headBone = Obj("Head", creature);
        mc.pill = Obj("Pill", creature, false);
        mc.monsterAnim = Anim("MonsterAnim", Obj("MonsterAnim", creature));
        MonsterAnimEventListen listen = mc.monsterAnim.AddComponent<MonsterAnimEventListen>();
        listen.camHelper = Add<BoxCollider>("CamHelper", mc.monsterAnim).transform;
        listen.camHelper.GetComponent<Collider>().enabled = false;
        listen.camHelper.gameObject.AddComponent<MonsterCamHelperRelay>();
        MonsterSound ms = mc.monsterAnim.AddComponent<MonsterSound>();
        ms.monsterFace = mc.monsterSound[0];
        ms.monsterBody = mc.monsterSound[1];
        ms.sounds = Many(4, i => new AudioClip { name = "Monster" + i });
        TempMonsterRender render = Add<TempMonsterRender>("MonsterRender");
        render.monster = Add<SkinnedMeshRenderer>("Body", creature).gameObject;
        Host.Fill(render);
        CamManager cm = Add<CamManager>("CamManager");
        cm.gameCam = cam.gameObject;
        cm.CamHelper = listen.camHelper;

        // The in-game UI: pause panel, options, key binds, tips, HUD icons
        GameObject canvas = Obj("Canvas");
        InGameUiHandler ui = canvas.AddComponent<InGameUiHandler>();
        ui.Player = player;
        ui.optionsPanel = Obj("Pause Panel", canvas, false);
        ui.resumeGame = Button("Resume", ui.optionsPanel, ui.LoadOptionsPanel);
        ui.opButton = Button("Options", ui.optionsPanel, ui.InGameOptions);
        ui.menuButton = Button("Main Menu", ui.optionsPanel, ui.ToMainMenu);
        ui.saveButton = Button("Save", ui.optionsPanel);
        Button("Key Bindings", ui.optionsPanel, ui.LoadKeyBind);
        ui.keyBindOptions = Obj("Key Bind Panel", canvas, false);
        ui.keyBack = Button("Back", ui.keyBindOptions, ui.CloseKeyBind);
        ui.inGameOptionSettings = Obj("Options Panel", canvas, false);
        InGameOptionsManager om = ui.inGameOptionSettings.AddComponent<InGameOptionsManager>();
        om.mainCam = cam;
        om.lookSensitivity = Add<Slider>("Look Sensitivity", ui.inGameOptionSettings);
        om.lookSensitivity.minValue = 0.1f;
        om.lookSensitivity.maxValue = 10f;
        om.gammaSlider = Add<Slider>("Gamma", ui.inGameOptionSettings);
        om.gammaSlider.minValue = -1f;
        Host.Fill(om);
        ui.playerDeath = Obj("Death", canvas, false);
        ui.navIcon = Obj("Nav Icon", canvas, false);
        ui.tablet = Obj("Tablet Icon", canvas, false);
        ui.saved = Obj("Saved", canvas, false);
        ui.cubes = Many(5, i => Obj("Cube Icon" + (i + 1), canvas, false));
        ui.Run = Add<Image>("Run Tip", canvas);
        ui.FlashLight = Add<Image>("Light Tip", canvas);
        ui.Run.color = ui.FlashLight.color = new Color(1, 1, 1, 0);
        ui.videos = new[] { Add<VideoPlayer>("Video") };

        // Sound: 17 sources (16 music), 18 groups of 25 clips, the PA
        AudioManager am = Add<AudioManager>("AudioManager");
        am.audioSources = Many(17, i => am.gameObject.AddComponent<AudioSource>());
        am.sounds = Many(18, g => new AudioManager.SoundGroup { clips = Many(25, i => new AudioClip { name = g + "/" + i }) });
        am.paClips = new AudioClip[2];
        am.reverbZones = new GameObject[3];
        Host.Fill(am);
        Add<Tweener>("Tweener");
        Add<WorldAnimController>("WorldAnimController");

        // The things ObjectHolder holds (see NAMES.md)
        ObjectHolder oh = Add<ObjectHolder>("ObjectHolder");
        GameObject[] ao = oh.AccessObjects = new GameObject[19];
        for (int i = 0; i < 4; i++) Anim(null, ao[i] = Thing("Gate" + (i + 1), "InteractSwitch"));
        ao[4] = Obj("Maze Access");
        for (int i = 5; i < 9; i++) ao[i] = Thing("Room" + (i - 4) + "DoorButton", "DoorButton");
        for (int i = 9; i < 12; i++) ao[i] = Obj("Shown" + i, null, false);
        for (int i = 12; i < 16; i++) ao[i] = Obj("Removed" + i);
        ao[16] = Thing("HelperSphere");
        ao[17] = Thing("Tablet");
        ao[18] = Add<MeshRenderer>("Casual Marker").gameObject;
        ao[18].GetComponent<MeshRenderer>().enabled = false;
        oh.cubes = Many(5, i => Thing("rCube" + (i + 1), "InteractSwitch"));
        oh.cubeDummy = Many(5, i => Obj("Dummy" + (i + 1), Thing("rCubePlace" + (i + 1), "InteractSwitch"), false));
        oh.flashDoors = Many(2, i => Obj("FlashDoor" + i));
        Host.Fill(oh);

        // Using things
        InteractController ic = Add<InteractController>("InteractController");
        ic.crosshair = Add<Image>("Crosshair", canvas).gameObject;
        ic.interactMask = 1 << 8;
        ic.savedText = Obj("Saved Text", canvas, false);
        Host.Fill(ic);
        health = Thing("BioReader", "HealthCheck");
        health.AddComponent<AudioSource>();
        recharge = Thing("LightRecharge");
        flashlight = Thing("FlashLight", "InteractSwitch");
        cardHolder = Thing("CardHolder");
        Thing("Cabinet Door", "Animate", Anim("Cabinet"));

        // Saving and loading
        GameObject saveObj = Obj("SaveGame");
        SaveGame save = saveObj.AddComponent<SaveGame>();
        save.player = player;
        save.monster = creature;
        ui.saveLoad = saveObj;

        // The arrival: the start door and the Twitch chat on the starter
        tutDoor = Obj("TutDoor");
        tutDoor.transform.position = new Vector3(0, 1, 0);
        starter = Obj("Starter");
        starter.AddComponent<Starter>().TutDoor = tutDoor;
        chat = starter.AddComponent<UniTwitchEngine.PT_TwitchChat>();
        chat.enabled = false;
        chat.host = "127.0.0.1";
        chat.info = Add<Text>("Twitch Status", canvas);
        pb.twitch = starter.AddComponent<TwitchInGame>();

        // The main door and the four testing rooms
        DoorControllerPuzzle dc = Add<DoorControllerPuzzle>("DoorControllerPuzzle");
        dc.ledButtons = Many(4, i => Thing("LedButton" + (i + 1), "DoorPuzzleLEDbutton"));
        dc.leds = Many(4, i => Obj("Led" + (i + 1), null, false));
        dc.mainDoor = Anim("MainDoor");
        dc.roomDoors = Many(4, i => Anim("RoomDoor" + (i + 1)));
        dc.exitDoors = Many(8, i => Anim("ExitDoor" + (i + 1)));
        for (int r = 1; r <= 4; r++)
        {
            Thing("EButton" + r, "Ebutton");
            Thing("P" + r + "DoorButton1");
            Thing("P" + r + "DoorButton2");
        }
        PuzzleOneManager p1 = Add<PuzzleOneManager>("PuzzleOneManager");
        p1.blocks = Many(3, i => Thing("Block" + (i + 1), "Puzzle1Block"));
        p1.pattern = new[] { true, false, true };
        PuzzleRoom2 p2 = Add<PuzzleRoom2>("PuzzleRoom2");
        p2.maze = Obj("Maze").transform;
        p2.ball = Obj("Ball", p2.maze.gameObject).transform;
        p2.solution = new[] { 1, 2 };
        foreach (string n in new[] { "ButtonLeft", "ButtonRight", "Reset" }) Thing(n, "InteractSwitch");
        Puzzle3Master p3 = Add<Puzzle3Master>("Puzzle3Master");
        p3.core = Obj("Core").transform;
        p3.step = 5f;
        GameObject board = Thing("Board", "Untagged", null, 0);
        board.GetComponent<Collider>().enabled = false;
        spot += 10;
        p3.pieces = Many(2, i => Obj("Piece" + (i + 1), board).transform);
        p3.pieces[1].localPosition = new Vector3(10, 10, 0);
        p3.targets = new[] { new Vector2(1, 0), new Vector2(2, 1) };
        foreach (Transform piece in p3.pieces)
        {
            string[] names = { "MoverButtonL", "MoverButtonR", "MoverButtonUp", "MoverButtonDown" };
            Vector3[] at = { Vector3.left, Vector3.right, Vector3.up, Vector3.down };
            for (int i = 0; i < 4; i++) Thing(names[i], "InteractSwitch", piece.gameObject).transform.localPosition = at[i] * 1.5f;
        }
        Anim(null, Thing("RotateWhole", "InteractSwitch"));
        Puzzle4Controller p4 = Add<Puzzle4Controller>("Puzzle4Controller");
        p4.wheels = Many(5, i => Thing("Wheel" + (i + 1), "InteractSwitch").transform);
        p4.answer = new[] { 1, 0, 0, 0, 1 };
        MasterController master = Add<MasterController>("MasterController");
        master.Player = player.transform;
        master.finalCard = Thing("EndCardBox", "Untagged", null, 0);
        Host.Fill(master);

        // Pressure, purge, easter egg, placebo buttons, nav door, hiding
        PressurePuzzle pp = Add<PressurePuzzle>("PressurePuzzle");
        pp.valves = Many(4, i => Thing("HandleBox" + (i + 1)).transform);
        pp.switches = new[] { Thing("SwitchLeft").transform, Thing("SwitchMid").transform, Thing("SwitchRight").transform };
        pp.answer = new[] { 1, 0, 2 };
        pp.pressureLight = Obj("Pressure Light", null, false);
        pp.door = Anim("PressureDoor");
        DpurgePuzzle dp = Add<DpurgePuzzle>("DpurgePuzzle");
        dp.buttons = Many(3, i => Thing("PurgeButton" + (i + 1), "DPbutton"));
        dp.purgeScreen = Add<Text>("Purge Screen");
        EasterEggManager ee = Add<EasterEggManager>("EasterEggManager");
        ee.wheels = Many(3, i => Thing("EEWheel" + (i + 1), "EEwheel"));
        ee.code = new[] { 1, 2, 0 };
        ee.secretDoor = Anim("SecretDoor");
        PbuttonsManager pbm = Add<PbuttonsManager>("PbuttonsManager");
        pbm.buttons = Many(3, i => Thing("PButton" + (i + 1), "Pbutton"));
        pbm.pressed = new bool[3];
        Add<NavPuzzle>("NavPuzzle").navDoor = Obj("NavDoor");
        HideSystemController hs = Add<HideSystemController>("HideSystemController");
        hs.Doors = new[] { Thing("HideDoor", "hidingSpot", Obj("HideFrame", Anim("TS_HideDoor1"))) };

        // The end: final doors, terminal gate, flashlight puzzle, key card
        FinalDoors fd = Add<FinalDoors>("FinalDoors");
        fd.cardDoor = Anim("CardDoor");
        fd.card = Obj("Card", null, false);
        fd.testingDoor = Anim("TestingDoor");
        fd.purgeDoor = Anim("PurgeDoor");
        fd.elevatorDoor = Anim("ElevatorDoor");
        for (int i = 0; i < 4; i++) fd.puzzleDoor[i] = "empty";
        fd.pwheel = Many(11, i => Thing("PurgeWheel" + (i + 1), "DPwheel"));
        fd.nokillseq = new int[11];
        foreach (string n in new[] { "Shurin", "Amada", "Wilrem", "Ark" }) Thing(n, "TRbutton");
        MazeGatingDoorController mg = Add<MazeGatingDoorController>("MazeGatingDoorController");
        mg.door1FuseButton = Anim(null, Thing("TS_Props_TerminalButton_01", "InteractSwitch", null, 0));
        mg.door2FuseButton = Anim(null, Thing("TS_Props_TerminalButton_02", "InteractSwitch", null, 0));
        mg.door3FuseButton = Anim(null, Thing("TS_Props_TerminalButton_03", "InteractSwitch", null, 0));
        mg.door4FuseButton = Anim(null, Thing("TS_Props_TerminalButton_04", "InteractSwitch", null, 0));
        mg.lines = new Image[4];
        mg.sliders = new GameObject[4];
        mg.reading = Add<Text>("Reading").gameObject;
        Host.Fill(mg);
        FlashlightPuzzle fp = Add<FlashlightPuzzle>("FlashlightPuzzle");
        fp.button1 = Anim(null, Thing("FLbutton1", "InteractSwitch"));
        fp.button2 = Anim(null, Thing("FLbutton2", "InteractSwitch"));
        fp.button3 = Anim(null, Thing("FLbutton3", "InteractSwitch"));
        fp.button4 = Anim(null, Thing("FLbutton4", "InteractSwitch"));
        fp.door = Anim("FLDoor");
        fp.monster = creature;
        fp.cardDoor = Anim(null, Thing("FLpartDoor", "Untagged", null, 0));
        fp.videoPlayer = Obj("FL Video", null, false);
        fp.flashLightObject = flashlight;
        fp.screenTex = new Texture[11];
        Host.Fill(fp);
        KeyCardManager kc = Add<KeyCardManager>("KeyCardManager");
        kc.cardHolderUI = Obj("Card Holder UI", canvas);
        foreach (string f in new[] { "keyBase", "keyPartAmada", "keyPartShurin", "keyPartWilrem", "keyPartArk", "keyPartCount", "keyPartEnd" }) Set(kc, f, Host.Prefab(f + " UI"));
        kc.inGameParts = Many(6, i => Thing("PU_keyCard_" + new[] { "Amada", "Shurin", "Count", "End", "Ark" }[i % 5], "Untagged", null, 0));
        kc.inGameParts[5].name = "PU_KeyCard_Wilrem";
        kc.inGameBase = Thing("PU_KeyCard_Frame");

        // Last: its Start loads the save into everything above
        Add<LoadData>("LoadData").saveLoad = saveObj;
    }
}
