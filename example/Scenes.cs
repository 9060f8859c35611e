using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The scene builders for the way the game boots: each makes the objects that scene's scripts
/// reference, with blank placeholders for art, and wires the buttons as the scene's buttons are.
/// The levels' scenes (build indices 2 to 4) have no builder: no level geometry exists here.
/// </summary>
public static class Scenes
{
    /// <summary>What choosing a control runs after its own change, as a click handler in the scene
    /// does: a change of its value by code runs none of it.</summary>
    public static readonly Dictionary<Selectable, UnityAction> Chosen = new Dictionary<Selectable, UnityAction>();

    public static void Register()
    {
        Host.Register("logo", 0, Logo);
        Host.Register("title", 1, Title);
        Host.Register("LoadTut", 5, () => Loading(2));
        Host.Register("LoadMain", 6, () => Loading(3));
        Host.Register("LoadEnd", 7, () => Loading(4));
    }

    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick = null)
    {
        Button b = Add<Button>(name, parent);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static GameObject SteamPrefab()
    {
        GameObject prefab = Host.Prefab("SteamManager");
        prefab.AddComponent<SteamManager>();
        prefab.AddComponent<SteamHandler>();
        return prefab;
    }

    public static ManagerLoader Managers(GameObject dataManager)
    {
        ManagerLoader loader = Add<ManagerLoader>("Managers");
        loader.dataManager = dataManager;
        loader.steamManager = SteamPrefab();
        return loader;
    }

    /// <summary>Build index 0. StaticDataManager, FPSlimiter and DataManager live on from here.</summary>
    public static void Logo()
    {
        // The polls' interval as set in the inspector: 10 to 15 minutes until the streamer picks 5 to 10.
        Add<StaticDataManager>("StaticDataManager").twitchTimerValue = 600;
        Add<FPSlimiter>("FPSlimiter");
        Host.Fill(Add<DataManager>("DataManager"));
        GameObject logo = Obj("Logo");
        logo.AddComponent<AudioSource>().Play();
        logo.AddComponent<LogoHandler>();
    }

    static Camera PostCamera(string name)
    {
        Camera cam = Add<Camera>(name);
        cam.gameObject.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        return cam;
    }

    static Dropdown Dropdown(string name, GameObject parent, params string[] options)
    {
        Dropdown d = Add<Dropdown>(name, parent);
        foreach (string o in options) d.options.Add(new Dropdown.OptionData(o));
        d.captionText = Add<Text>("Label", d.gameObject);
        return d;
    }

    static Slider Slider(string name, GameObject parent, float min, float max)
    {
        Slider s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    /// <summary>Build index 1: the run's DataManager, the menu canvases, the options, the Twitch
    /// panel, the ship.</summary>
    public static void Title()
    {
        // The run's DataManager is a title object made first: it wakes before the menu, which loads
        // the saved settings into it, and the ManagerLoader keeps it (the Steam managers are a prefab).
        Managers(Host.Fill(Add<DataManager>("DataManager")).gameObject);
        Camera main = PostCamera("Main Camera");
        main.tag = "MainCamera";
        Camera render = PostCamera("Render Camera");
        GameObject menu = Obj("Menu");
        MainMenuNav nav = menu.AddComponent<MainMenuNav>();
        NewGame newGame = menu.AddComponent<NewGame>();
        SaveGame save = Add<SaveGame>("SaveGame");

        nav.buildVersion = "1.0";
        nav.mainCanvas = Obj("Main Canvas");
        nav.version = Add<Text>("Version", nav.mainCanvas);
        nav.codePost = new[] { Add<Text>("Code Post", nav.mainCanvas), null };
        nav.NewGame = Button("New Game", nav.mainCanvas, newGame.NewGameCheck);
        Button("Casual", nav.mainCanvas, newGame.NewGameCheckCas);
        nav.load = Button("Load", nav.mainCanvas, () => save.LoadScene());
        nav.Options = Button("Options", nav.mainCanvas, nav.OptionsSwitch);
        Button("Quit", nav.mainCanvas, nav.QuitGame);
        nav.blocker = Add<Image>("Blocker");
        nav.saveWarning = Obj("Save Warning", null, false);
        Add<Text>("Warning", nav.saveWarning).text = "Your save was made by another version and was deleted.";

        GameObject warning = Obj("New Game Warning", null, false);
        Set(newGame, "panel", warning);
        newGame.newWarning = Button("Continue", warning, newGame.NewWarnGame);
        Button("Cancel", warning, newGame.CancelPanel);
        newGame.NewGameButton = nav.NewGame;

        nav.optionsCanvas = Obj("Options Canvas", null, false);
        nav.codePost[1] = Add<Text>("Code Post", nav.optionsCanvas);
        OptionsManager options = menu.AddComponent<OptionsManager>();
        GameObject o = nav.optionsCanvas;
        options.mainCam = main;
        options.renderCam = render;
        options.profileMenu = ScriptableObject.CreateInstance<PostProcessingProfile>();
        options.profileGame = ScriptableObject.CreateInstance<PostProcessingProfile>();
        options.fullScreenToggle = Add<Toggle>("Fullscreen", o);
        options.vSyncToggle = Add<Toggle>("VSync", o);
        options.aaToggle = Add<Toggle>("Antialiasing", o);
        options.bloomToggle = Add<Toggle>("Bloom", o);
        options.screenSpaceReflectionToggle = Add<Toggle>("Reflections", o);
        options.invertX = Add<Toggle>("Invert X", o);
        options.invertY = Add<Toggle>("Invert Y", o);
        options.lookSensitivity = Slider("Look Sensitivity", o, 0.1f, 10f);
        options.gammaSlider = Slider("Gamma", o, -1f, 1f);
        options.soundVolumeSlider = Slider("Volume", o, 0f, 1f);
        options.resolutionDropdown = Dropdown("Resolution", o);
        options.qualitySettings = Dropdown("Quality", o, "Very Low", "Low", "Medium", "High", "Very High", "Ultra");
        options.shaderQuality = Dropdown("Shaders", o, "Low", "Medium", "High");
        options.applyButton = Button("Apply", o);
        options.cancel = Button("Cancel", o);
        options.resetGamma = Button("Reset Gamma", o);
        options.tutorial = Button("Reset Tutorial", o);
        Button("Key Bindings", o, nav.KeyBindOpen);

        nav.keyBindCanvas = Obj("Key Bind Canvas", null, false);
        nav.kbApply = Button("Back", nav.keyBindCanvas, nav.KeyBindClose);

        nav.twitchInt = Obj("Twitch Panel", null, false);
        twitchIntegrate twitch = nav.twitchInt.AddComponent<twitchIntegrate>();
        GameObject t = nav.twitchInt;
        twitch.channel = Add<InputField>("Channel", t);
        twitch.auth = Add<InputField>("Auth", t);
        twitch.onorOff = Add<Toggle>("Twitch On", t);
        twitch.onorOff.onValueChanged.AddListener(on => twitch.Toggle = on);
        twitch.connect = Button("Connect", t, twitch.assign);
        twitch.fivetoTen = Add<Toggle>("5-10 min", t);
        twitch.tentoFifteen = Add<Toggle>("10-15 min", t);
        Chosen[twitch.fivetoTen] = () => { twitch.TimingFive(); twitch.fivetoTen.isOn = true; twitch.tentoFifteen.isOn = false; };
        Chosen[twitch.tentoFifteen] = () => { twitch.TimingTen(); twitch.tentoFifteen.isOn = true; twitch.fivetoTen.isOn = false; };
        Button("Back", t, twitch.Back);
        twitch.channel.interactable = twitch.auth.interactable = twitch.connect.interactable = false;
        twitch.fivetoTen.interactable = twitch.tentoFifteen.interactable = false;
        twitch.twitchStarter = Obj("Twitch Chat", t);
        UniTwitchEngine.PT_TwitchChat chat = twitch.twitchStarter.AddComponent<UniTwitchEngine.PT_TwitchChat>();
        chat.enabled = false;
        chat.info = Add<Text>("Status", t);
        // A run talks to the chat stand-in on this machine, never to Twitch.
        chat.host = "127.0.0.1";
        chat.port = int.Parse(System.Environment.GetEnvironmentVariable("TWITCH_CHAT_PORT") ?? "6667");
        Button("Twitch", nav.mainCanvas, () => nav.twitchInt.SetActive(true));

        nav.ship = Obj("Ship");
        nav.ship.AddComponent<Animator>();
        Add<MainMenuBackGroundController>("Background").ship = nav.ship;
        Host.Fill(nav);
    }

    /// <summary>The loading scenes: a tip, then the target scene after a second.</summary>
    public static void Loading(int target)
    {
        LoadingScript loading = Add<LoadingScript>("Loading");
        Set(loading, "scene", target);
        Set(loading, "Spin", Add<Image>("Spinner"));
        Set(loading, "loadMess", Add<Text>("Tip"));
    }
}
