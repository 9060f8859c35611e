/*
 * Drives the Twitch settings panel. An on/off toggle enables the channel, auth, connect and timing
 * controls, and the connect button saves the login and starts the chat component. The back button
 * turns everything off when no connection was made. Turnon writes the on/off state to DataManager
 * and StaticDataManager, which TwitchInGame reads in its Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniTwitchEngine;
using CI.QuickSave;

public class twitchIntegrate : MonoBehaviour
{
    public InputField channel, auth;
    public Toggle onorOff;
    public Button connect;
    public Toggle fivetoTen;
    public Toggle tentoFifteen;
    bool passHidden;
    public GameObject twitchStarter;

    private bool _toggle;
    [HideInInspector]
    public QuickSaveSettings settings;
    public void Start()
    {
        settings = new QuickSaveSettings();
        if (StaticDataManager.Ins.twitchConnected)
            onorOff.isOn = true;
        else
            onorOff.isOn = false;
    }

    /// <summary>
    /// The setter ignores the assigned value and flips _toggle, so any assignment, true or false,
    /// inverts the state and calls Turnon.
    /// </summary>
    public bool Toggle
    {
        get { return _toggle; }
        set
        {
            if (!_toggle)
            {
                _toggle = true;
                Turnon();
            }
            else if (_toggle)
            {
                _toggle = false;
                Turnon();
            }
        }
    }

    public void Turnon()
    {
        if (_toggle)
        {
            channel.interactable = true;
            auth.interactable = true;
            connect.interactable = true;
            fivetoTen.interactable = true;
            tentoFifteen.interactable = true;
            auth.text = DataManager.Ins.twitchauth;
            channel.text = DataManager.Ins.twitchchannel;
            // The ten to fifteen toggle is the default, and five to ten is chosen only when the
            // timer is 300. TwitchInGame waits restartvalue to restartvalue + 300 seconds, so 300
            // gives 5 to 10 minutes and 600 gives 10 to 15.
            tentoFifteen.isOn = true;
            if (StaticDataManager.Ins.twitchTimerValue == 300)
            {
                fivetoTen.isOn = true;
                tentoFifteen.isOn = false;
            }
            DataManager.Ins.twitchintOn = true;
            StaticDataManager.Ins.twitchConnected = true;
        }
        else if (!_toggle)
        {
            channel.interactable = false;
            auth.interactable = false;
            connect.interactable = false;
            fivetoTen.interactable = false;
            tentoFifteen.interactable = false;
            tentoFifteen.isOn = false;
            fivetoTen.isOn = false;
            DataManager.Ins.twitchintOn = false;
            DataManager.Ins.connected = false;
            StaticDataManager.Ins.twitchConnected = false;
        }
    }

    public void assign()
    {
        DataManager.Ins.twitchname = channel.text;
        DataManager.Ins.twitchchannel = channel.text;
        DataManager.Ins.twitchauth = auth.text;
        // The login is written AES-encrypted with the password every save uses, as the title and
        // SaveGame read it. twitchname is saved from the channel value.
        settings.SecurityMode = SecurityMode.Aes;
        settings.Password = "<SAVE_PASSWORD>";
        QuickSaveWriter.Create("twitch", settings)
            .Write("twitchauth", DataManager.Ins.twitchauth)
            .Write("twitchchannel", DataManager.Ins.twitchchannel)
            .Write("twitchname", DataManager.Ins.twitchchannel)
            .Write("twitchinton", DataManager.Ins.twitchintOn)
            .Write("connected", DataManager.Ins.connected)
        .Commit();
        // PT_TwitchChat is enabled only after the save is committed, and then ManualCheck is
        // called.
        twitchStarter.GetComponent<PT_TwitchChat>().enabled = true;
        twitchStarter.GetComponent<PT_TwitchChat>().ManualCheck();
    }

    public void TimingTen()
    {
        // In seconds: 600 is ten minutes, the value TwitchInGame copies into restartvalue and uses
        // for its first wait.
        StaticDataManager.Ins.twitchTimerValue = 600;
    }
    public void TimingFive()
    {
        StaticDataManager.Ins.twitchTimerValue = 300;
    }

    public void Back() 
    {
        // Without a connection, Back switches the panel fully off, clears the info text and resets
        // the flags; a connected session is left as it is.
        if (!DataManager.Ins.connected) 
        {
            twitchStarter.GetComponent<PT_TwitchChat>().info.text = null;
            onorOff.isOn = false;
            _toggle = false;
            Turnon();
        }
        gameObject.SetActive(false);
    }
}
