/*
 * Drives the main menu. Start sets the cursor, build label and coroutines, and turns on Load only
 * when the Elog save exists and its stored version equals versionMatch; otherwise it deletes the
 * save and shows a warning. Start also reads saved Twitch settings into DataManager. The button
 * handlers switch between the main, options and key-binding canvases, select a default button and
 * play or pause gamma. Update collects typed characters, and once they end with bigHeadKey it sets
 * the bigHead and Cheat flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CI.QuickSave;

public class MainMenuNav : MonoBehaviour
{

    public QuickSaveSettings settings;

    public GameObject mainCanvas;
    public GameObject optionsCanvas;
    public GameObject keyBindCanvas;
    public GameObject twitchInt;


    public string buildVersion;

    public AudioSource gamma;


    public Text version;

    public GameObject ship;

    public Image blocker;

    public Button load;

    public AudioSource code;

    public Text[] codePost; 

    public Button NewGame, Options, kbApply;

    public GameObject saveWarning;


    private string codeEntry;
    private string bigHeadKey = "87bh29";

    /// <summary>
    /// The save version this build accepts; a save with another number, or with no version entry,
    /// is deleted in Start.
    /// </summary>
    int versionMatch = 1;


    public void Start()
    {


        settings = new QuickSaveSettings();

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        version.text = "Build " + buildVersion;

        AudioListener.pause = false;


        StartCoroutine("RunShip");

        StartCoroutine("BlockScreen");

        // Load is first set by whether the save exists; the version check below may turn it off
        // again.
        if(QuickSaveRoot.Exists("Elog"))
        {

            load.interactable = true;

        }
        else
        {
          
         
            load.interactable = false;         
          
        }

        

        NewGame.Select();
        // Set before any reader is created, because both readers below are built with these
        // settings.
        settings.SecurityMode = SecurityMode.Aes;
        settings.Password = "<SAVE_PASSWORD>";

        if(QuickSaveRoot.Exists("Elog"))
        {
            QuickSaveReader reader = QuickSaveReader.Create("Elog", settings);
            if (reader.Exists("version"))
            {

                int ver = reader.Read<int>("version");

                if (ver != versionMatch)
                {
                    // The raw delete takes the file name with .sd, while the QuickSaveRoot and
                    // reader calls take the bare root name.
                    QuickSaveRaw.Delete("Elog.sd");
                    saveWarning.SetActive(true);
                    load.interactable = false;
                }

                
            }
            else
            {

                QuickSaveRaw.Delete("Elog.sd");
                saveWarning.SetActive(true);
                load.interactable = false;
            }


        }

        

        if (QuickSaveRoot.Exists("twitch"))
        {

            QuickSaveReader reader = QuickSaveReader.Create("twitch", settings);

            // Unlike the version key, none of these five keys is checked with Exists before it is
            // read.
            DataManager.Ins.twitchauth = reader.Read<string>("twitchauth");
            DataManager.Ins.twitchchannel = reader.Read<string>("twitchchannel");
            DataManager.Ins.twitchname = reader.Read<string>("twitchname");
            DataManager.Ins.connected = reader.Read<bool>("connected");
            DataManager.Ins.twitchintOn = reader.Read<bool>("twitchinton");

        }


    }

    IEnumerator BlockScreen()
    {
        yield return new WaitForSeconds(1f);
        // Destroys only the Image component after one second and leaves its GameObject in place.
        Destroy(blocker);

    }


    /// <summary>
    /// Runs for the life of the menu: wait 2 s, play shipAnimTo, wait 25 to 39 s, play
    /// shipAnimFrom, wait 85 to 154 s, then repeat; the integer Random.Range excludes its upper
    /// bound.
    /// </summary>
    IEnumerator RunShip()
    {
        while(true)
        {
            yield return new WaitForSeconds(2);
            ship.GetComponent<Animator>().Play("shipAnimTo");
            yield return new WaitForSeconds(Random.Range(25, 40));
            ship.GetComponent<Animator>().Play("shipAnimFrom");
            yield return new WaitForSeconds(Random.Range(85, 155));
        }
    }






    /// <summary>
    /// Opening options plays gamma and MainSwitch pauses it; the key-binding pair does the reverse.
    /// </summary>
    public void OptionsSwitch()
    {
        
        mainCanvas.SetActive(false);
        optionsCanvas.SetActive(true);
        Options.Select();
        gamma.Play();
    }

    

    public void MainSwitch()
    {
        

        optionsCanvas.SetActive(false);
        mainCanvas.SetActive(true);
        NewGame.Select();
        gamma.Pause();

    }

    public void KeyBindClose()
    {
        keyBindCanvas.SetActive(false);
        optionsCanvas.SetActive(true);
        Options.Select();
        gamma.Play();
    }

    public void KeyBindOpen()
    {
        keyBindCanvas.SetActive(true);
        optionsCanvas.SetActive(false);
        kbApply.Select();
        gamma.Pause();
    }

    

    public void QuitGame()
    {
        Application.Quit();
    }


    /// <summary>
    /// Shows the message on both Text fields for three seconds, then clears them.
    /// </summary>
    IEnumerator CodePost(string key)
    {
        codePost[0].text = key;
        codePost[1].text = key;

        yield return new WaitForSeconds(3);
        codePost[0].text = null;
        codePost[1].text = null;
    }


    void Update()
    {

        // Once bigHead is set, typed input is no longer collected, so the code fires only once.
        if (StaticDataManager.Ins.bigHead == false)
        {
            foreach (char c in Input.inputString)
            {
                
                // codeEntry keeps all that is typed; the code matches when it is the last thing
                // typed.
                codeEntry += c;
                

                // Checked after each character, so the code is found even when other keys arrive
                // in the same inputString.
                if (codeEntry.EndsWith(bigHeadKey))
                {
                    StaticDataManager.Ins.bigHead = true;
                    code.Play();
                    StartCoroutine(CodePost("Little Guy!"));
                    DataManager.Ins.Cheat = true;

                }

    
            }
        }

    }
}
