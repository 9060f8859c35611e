using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Singleton through Ins. Drives pause, screen fades, tips, death and the return to the title
/// screen.
/// </summary>
public class InGameUiHandler : MonoBehaviour
{
    public static InGameUiHandler Ins;
    public GameObject optionsPanel;
    public GameObject playerDeath;
    public bool optionsPanelToggle = false;
    bool instantiateDeathCanvase;
    bool isFocused;
    public GameObject navIcon;

    public GameObject[] cubes;

    public GameObject tablet;

    Texture2D blk;
    float fadeAlph;
    public GameObject Player;
    public bool canCast;

    bool isDying;
    public Image Run;
    public Image FlashLight;
    public VideoPlayer[] videos;

    public GameObject inGameOptionSettings;
    bool inGameOptionsOpen;

    public GameObject saveLoad;
    public GameObject saved;

    public Button saveButton;
    public Button menuButton;
    public Button opButton;
    public Button resumeGame;
    public Button keyBack;
    public GameObject keyBindOptions;

    public bool noPause;
    public CI.QuickSave.QuickSaveSettings settings;
    void Awake()
    {
        Ins = this;
        canCast = true;
        // A 1x1 texture stretched across the screen in OnGUI works as a fade overlay; it starts
        // fully transparent.
        blk = new Texture2D(1, 1);
        blk.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 0.0f));
        blk.Apply();
        // Mouse settings are applied on Awake, so StaticDataManager must already hold the loaded
        // values by then.
        applyMouseSettings();
        settings = new CI.QuickSave.QuickSaveSettings();
    }



    /// <summary>
    /// isDying is set first so that losing focus during the death sequence does not open the pause
    /// panel.
    /// </summary>
    private System.Collections.IEnumerator DeathCo(float wait1, float wait2)
    {


        isDying = true;
        yield return new WaitForSeconds(wait1);

        playerDeath.SetActive(true);
        AudioManager.Ins.PlaySound(10, 20, 0, false);
        yield return new WaitForSeconds(wait2);
        DataManager.Ins.Die = true;
        ToMainMenu();
    }
    /// <summary>
    /// true fades to black over about 1 s and then lowers the volume to 0 over 1 s. false clears
    /// over about 5 s (rate 0.2 per second) and then raises the volume to 1 over 1 s, not to the
    /// saved volume.
    /// </summary>
    System.Collections.IEnumerator Fader(bool fadetype)
    {
        float elapsedTime = 0.0f;
        // The starting volume is captured so the fade-out lerps down from the current volume.
        float currentVolume = AudioListener.volume;

        if (fadetype == true)
        {
            while (fadeAlph < 1.0f)
            {
                // Time.deltaTime is 0 while timeScale is 0, so the fade stalls while the game is
                // paused.
                fadeAlph += Time.deltaTime;
                if (fadeAlph > 1.0f)
                {
                    fadeAlph = 1.0f;
                }
                blk.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, fadeAlph));
                blk.Apply();
                yield return null;
            }
            while (elapsedTime < 1.0f)
            {
                elapsedTime += Time.deltaTime;
                AudioListener.volume = Mathf.Lerp(currentVolume, 0.0f, elapsedTime / 1.0f);
                yield return null;
            }
        }


        if (fadetype == false)
        {
            while (fadeAlph > 0.0f)
            {
                fadeAlph -= Time.deltaTime * 0.2f;
                if (fadeAlph < 0.0f)
                {
                    fadeAlph = 0.0f;
                }
                blk.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, fadeAlph));
                blk.Apply();
                yield return null;
            }
            while (elapsedTime < 1.0f)
            {
                elapsedTime += Time.deltaTime;
                AudioListener.volume = Mathf.Lerp(0.0f, 1.0f, elapsedTime / 1.0f);
                yield return null;
            }
        }
    }
    public void ShowTablet()
    {
        tablet.SetActive(true);
    }
    /// <summary>
    /// Removing a cube also marks it in place; the index must be valid for both cubes arrays.
    /// </summary>
    public void AddRemoveCube(int key, bool add)
    {
        if (add == true)
        {
            cubes[key].SetActive(true);
            DataManager.Ins.cubes[key] = true;

        }
        else if (add == false)
        {
            cubes[key].SetActive(false);
            DataManager.Ins.cubes[key] = false;
            DataManager.Ins.cubesInPlace[key] = true;
        }

    }

    public void SaveTextStarter()
    {
        saved.SetActive(true);
    }

    public void NavIconToggle(bool onoff)
    {
        navIcon.SetActive(onoff);
    }

    /// <summary>
    /// Inverting an axis makes its sensitivity negative; both axes use the same magnitude.
    /// </summary>
    public void applyMouseSettings()
    {
        if (StaticDataManager.Ins.xval == true)
        {
            Player.GetComponent<MFPP.Player>().Controls.MouseSensitivityX = -StaticDataManager.Ins.mSense;
        }
        if (StaticDataManager.Ins.yval == true)
        {
            Player.GetComponent<MFPP.Player>().Controls.MouseSensitivityY = -StaticDataManager.Ins.mSense;
        }
        if (StaticDataManager.Ins.xval == false)
        {
            Player.GetComponent<MFPP.Player>().Controls.MouseSensitivityX = StaticDataManager.Ins.mSense;
        }
        if (StaticDataManager.Ins.yval == false)
        {
            Player.GetComponent<MFPP.Player>().Controls.MouseSensitivityY = StaticDataManager.Ins.mSense;
        }
    }

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), blk);

    }
    public void CamFade(bool fadeType)
    {
        StartCoroutine(Fader(fadeType));
    }

    public void InGameOptions()
    {
        // The save notice is hidden so it does not remain over the options screen.
        if (DataManager.Ins.scene > 2 && saved.activeSelf == true)
        {
            saved.SetActive(false);
        }

        optionsPanel.SetActive(false);
        inGameOptionSettings.SetActive(true);
        inGameOptionsOpen = true;
        opButton.Select();
    }

    public void InGameOptionsClose()
    {
        optionsPanel.SetActive(true);
        inGameOptionSettings.SetActive(false);
        inGameOptionsOpen = false;
        resumeGame.Select();
        //applymouseSetting
        applyMouseSettings();
    }
    public void LoadKeyBind()
    {
        optionsPanel.SetActive(false);
        keyBindOptions.SetActive(true);
        keyBack.Select();
    }
    public void CloseKeyBind()
    {
        keyBindOptions.SetActive(false);
        optionsPanel.SetActive(true);
        resumeGame.Select();

    }
    public void LoadOptionsPanel()
    {
        // One call toggles pause. Time, audio, videos, the cursor and canCast all flip with it, so
        // calls must come in pairs.
        optionsPanelToggle = !optionsPanelToggle;
        optionsPanel.SetActive(optionsPanelToggle);

        if (optionsPanelToggle == true || inGameOptionsOpen == true)
        {
            Player.GetComponent<MFPP.Player>().pauseChar = true;
            Time.timeScale = 0.0f;
            AudioListener.pause = true;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            foreach (VideoPlayer vp in videos)
            {
                vp.Pause();
            }
        }

        else if (optionsPanelToggle == false && inGameOptionsOpen == false)
        {

            if (DataManager.Ins.camIsLocked == false && DataManager.Ins.tabletUp == false)
            {
                Player.GetComponent<MFPP.Player>().pauseChar = false;
            }

            Time.timeScale = 1.0f;
            if (DataManager.Ins.scene > 2 && saved.activeSelf == true)
            {
                saved.SetActive(false);
            }
            AudioListener.pause = false;
            foreach (VideoPlayer vp in videos)
            {
                vp.Play();
            }

        }

        // canCast is flipped only when the tablet is down, so an unbalanced pause pair while the
        // tablet is up leaves it inverted.
        if (DataManager.Ins.tabletUp == false)
        {
            canCast = !canCast;
        }

        if (optionsPanelToggle == false && inGameOptionsOpen == false)
        {
            // This toggles visibility rather than hiding the cursor, and it relies on the pause
            // branch having just made it visible.
            Cursor.visible = !Cursor.visible;
        }

        if (optionsPanelToggle == false && inGameOptionsOpen == false)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void ToMainMenu()
    {
        // timeScale is reset before loading the title, or the new scene would start frozen when
        // reached from pause.
        CamLock();
        Time.timeScale = 1.0f;
        settings.SecurityMode = CI.QuickSave.SecurityMode.Aes;
        settings.Password = "<SAVE_PASSWORD>";

        CI.QuickSave.QuickSaveWriter.Create("twitch", settings)
        .Write("twitchauth", DataManager.Ins.twitchauth)
        .Write("twitchchannel", DataManager.Ins.twitchchannel)
        .Write("twitchname", DataManager.Ins.twitchname)
        .Commit();

        DataManager.Ins.Death();
        SceneManager.LoadScene("title");
    }

    public void Death(float wait1, float wait2)
    {
        StartCoroutine(DeathCo(wait1, wait2));
    }



    void OnApplicationFocus(bool focus)
    {
        // Losing focus pauses the game, except during death, so the death sequence is not
        // interrupted.
        if (!focus && !optionsPanelToggle && !isDying && !inGameOptionsOpen)
        {
            LoadOptionsPanel();
        }
        if (focus && isDying)
        {
            // The death sequence waits with WaitForSeconds, which depends on timeScale, so time is
            // restored on refocus.
            Time.timeScale = 1f;
        }
    }
    public void CamLock()
    {
        if (DataManager.Ins.dying == false)
        {
            Player.GetComponent<MFPP.Player>().pauseChar = !Player.GetComponent<MFPP.Player>().pauseChar;
        }
    }
    System.Collections.IEnumerator FLtip()
    {
        StaticDataManager.Ins.lightNotip = true;
        FlashLight.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f);

        yield return new WaitForSeconds(4.0f);

        // The image is destroyed after fading out, so this tip can run only once.
        FlashLight.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f).OnComplete(() => Destroy(FlashLight));

        yield return new WaitForSeconds(1.2f);
        FlashlightPuzzle.Ins.SolvedMusic();

    }

    System.Collections.IEnumerator RunTip()
    {
        yield return new WaitForSeconds(10.0f);
        StaticDataManager.Ins.runNotip = true;
        Run.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f);
        yield return new WaitForSeconds(4.0f);
        Run.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f).OnComplete(() => Destroy(Run));
    }

    void Update()
    {

        if (noPause == false)
        {
            // Escape or the controller Start button opens pause only while no panel is open;
            // closing is done through the panel buttons.
            if (Input.GetKeyDown(KeyCode.Escape) && Application.isFocused == true && optionsPanelToggle == false && inGameOptionsOpen == false || Input.GetKeyDown(KeyCode.JoystickButton7) && Application.isFocused == true && optionsPanelToggle == false && inGameOptionsOpen == false)
            {

                LoadOptionsPanel();
                resumeGame.Select();

            }

            // The lock is applied again every frame during play, because focus changes can release
            // the cursor.
            if (optionsPanelToggle == false && inGameOptionsOpen == false)
            {
                Cursor.lockState = CursorLockMode.Locked;

            }
        }

    }

}
