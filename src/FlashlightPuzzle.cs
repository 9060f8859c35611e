/*
 * Runs a four-digit code puzzle. Start picks a random digit from 1 to 9 for each key, and the
 * CodeStart coroutine loops: an idle screen with audio, then each digit's texture and sound in
 * turn on the TV. The player sets four screen digits with ButtonPress, and a full match sets
 * solved, opens the door and disables the buttons. Once the current cycle ends the coroutine
 * leaves its loop, switches to the video player and updates the keycard LED through LEDchange.
 * LoadData applies the same solved state at once when progress is restored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class FlashlightPuzzle : MonoBehaviour
{
    public static FlashlightPuzzle Ins;
    /// <summary>
    /// Each key is 1–9, because the int overload of Random.Range excludes the upper bound 10.
    /// </summary>
    int key1;
    int key2;
    int key3;
    int key4;
    /// <summary>
    /// The displayed digits start at 1, the lowest value a key can take.
    /// </summary>
    int screenKey1;
    int screenKey2;
    int screenKey3;
    int screenKey4;

    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public GameObject door;
    public GameObject monster;
    public Text screenText1;
    public Text screenText2;
    public Text screenText3;
    public Text screenText4;

    public Light tvPoint;
    public Light tvSpot;

    /// <summary>
    /// Index 0 is the idle screen, indices 1–9 match the digits, and index 10 is shown between
    /// digits and after solving.
    /// </summary>
    public Texture[] screenTex;

    public Material Screen;
    public Animator Chamber;
    public Light ChamberLight;
    public Material LED;

    public GameObject cardDoor;
    public GameObject videoPlayer;
    public GameObject receivingPlayer;
    public GameObject flashLightObject;

    /// <summary>
    /// Components above 1 give the emission colour HDR brightness.
    /// </summary>
    private Color red = new Color(2.144f, 0.6399f, 0.4549f);
    private Color green = new Color(0.38f, 2.21f, 0.645f);

    /// <summary>
    /// Read by CodeStart only at the top of each loop, so solving partway through a cycle lets that
    /// cycle finish first.
    /// </summary>
    private bool solved;

    private void Awake()
    {
        Ins = this;
    }

    private void Start()
    {
        // The coroutine runs at once up to its first wait, but it reads the keys only after the
        // 14.367 s idle period, by which time the lines below have set them.
        StartCoroutine("CodeStart");
        key1 = Random.Range(1, 10);
        key2 = Random.Range(1, 10);
        key3 = Random.Range(1, 10);
        key4 = Random.Range(1, 10);
        // Writes the generated code to the console; for keys 3, 7, 1, 9 it prints "code: 3719".
        print("code: " + key1 + key2 + key3 + key4);
        screenKey1 = 1;
        screenKey2 = 1;
        screenKey3 = 1;
        screenKey4 = 1;
        tvPoint.color = new Color(0.6f, 0.8f, 1f);
        tvSpot.color = new Color(0.6f, 0.8f, 1f);
        LED.EnableKeyword("_EMISSION");
        LED.SetColor("_EmissionColor", red);
    }
    /// <summary>
    /// One cycle takes 14.367 s idle, then 1 s for each digit, about 18.4 s in all. The blank
    /// texture between digits marks a repeated digit as two separate shows.
    /// </summary>
    IEnumerator CodeStart()
    {
        while (solved == false)
        {

            AudioManager.Ins.PlaySound(5, 0, 4);
            Screen.SetTexture("_EmissionMap", screenTex[0]);
            tvPoint.color = new Color(0.6f, 0.8f, 1f);
            tvSpot.color = new Color(0.6f, 0.8f, 1f);
            yield return new WaitForSeconds(14.367f);

            tvPoint.color = new Color(1f, 0.99f, 0.94f);
            tvSpot.color = new Color(1f, 0.99f, 0.94f);
            AudioManager.Ins.PlaySound(5, key1, 4);
            Screen.SetTexture("_EmissionMap", screenTex[key1]);
            yield return new WaitForSeconds(0.9f);
            Screen.SetTexture("_EmissionMap", screenTex[10]);
            yield return new WaitForSeconds(0.1f);
            tvPoint.color = new Color(0.85f, 0.85f, 0.85f);
            tvSpot.color = new Color(0.85f, 0.85f, 0.85f);
            AudioManager.Ins.PlaySound(5, key2, 4);
            Screen.SetTexture("_EmissionMap", screenTex[key2]);
            yield return new WaitForSeconds(0.9f);
            Screen.SetTexture("_EmissionMap", screenTex[10]);
            yield return new WaitForSeconds(0.1f);
            tvPoint.color = new Color(1f, 0.99f, 0.94f);
            tvSpot.color = new Color(1f, 0.99f, 0.94f);
            AudioManager.Ins.PlaySound(5, key3, 4);
            Screen.SetTexture("_EmissionMap", screenTex[key3]);
            yield return new WaitForSeconds(0.9f);
            Screen.SetTexture("_EmissionMap", screenTex[10]);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Ins.PlaySound(5, key4, 4);
            tvPoint.color = new Color(0.85f, 0.85f, 0.85f);
            tvSpot.color = new Color(0.85f, 0.85f, 0.85f);
            Screen.SetTexture("_EmissionMap", screenTex[key4]);
            yield return new WaitForSeconds(1);
        }

        // Reached only after solved becomes true and the current cycle ends; LoadData stops the
        // coroutine and does these steps itself.
        videoPlayer.SetActive(true);
        receivingPlayer.SetActive(false);
        Screen.SetTexture("_EmissionMap", screenTex[10]);
        tvPoint.color = new Color(0.85f, 0.85f, 0.85f);
        tvSpot.color = new Color(0.85f, 0.85f, 0.85f);
        LEDchange();
    }
    public void LoadData()
    {
        // Stopping by name works because the coroutine was started by name. This keeps the
        // post-loop block from running a second time.
        StopCoroutine("CodeStart");
        Destroy(flashLightObject);
        solved = true;
        // Moving the buttons to layer 0 takes them off layer-based interaction, the same as a live
        // solve.
        button1.layer = 0;
        button2.layer = 0;
        button3.layer = 0;
        button4.layer = 0;
        SolvedMusic();
        videoPlayer.SetActive(true);
        receivingPlayer.SetActive(false);
        Screen.SetTexture("_EmissionMap", screenTex[10]);
        tvPoint.color = new Color(0.85f, 0.85f, 0.85f);
        tvSpot.color = new Color(0.85f, 0.85f, 0.85f);
        LEDchange();
        door.GetComponent<Animator>().Play("Open");
    }

    /// <summary>
    /// Plays the solved audio and a PA clip; here it is called only on the restore path.
    /// </summary>
    public void SolvedMusic()
    {
        AudioManager.Ins.PlaySound(5, 0, 6, true);
        AudioManager.Ins.PlayPA(0, true);
    }
    /// <summary>
    /// Changes nothing unless keyBase is set. Then a false keyPartCount turns the LED green and
    /// puts the card door on layer 8, and a true one switches the emission to black.
    /// </summary>
    public void LEDchange()
    {
        if (DataManager.Ins.keyBase == true)
        {
            if (DataManager.Ins.keyPartCount == false)
            {
                cardDoor.layer = 8;
                LED.EnableKeyword("_EMISSION");
                LED.SetColor("_EmissionColor", green);
            }
            else if (DataManager.Ins.keyPartCount == true)
            {
                LED.EnableKeyword("_EMISSION");
                LED.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
            }
        }
    }

    /// <summary>
    /// Each named button steps its digit 1 → 9 and wraps 9 → 1. An unknown name changes nothing but
    /// still runs the match check below. All presses are ignored once solved is set.
    /// </summary>
    public void ButtonPress(string name)
    {
        if (solved == false)
        {
            switch (name)
            {
                case "FLbutton1":
                    AudioManager.Ins.PlaySound(0, 7, 0);
                    if (screenKey1 < 9)
                    {
                        screenKey1 += 1;
                        screenText1.        text = screenKey1.ToString();
                    }
                    else if (screenKey1 == 9)
                    {
                        screenKey1 = 1;
                        screenText1.text = screenKey1.ToString();
                    }
                    break;
                case "FLbutton2":
                    AudioManager.Ins.PlaySound(0, 7, 0);
                    if (screenKey2 < 9)
                    {
                        screenKey2 += 1;
                        screenText2.text = screenKey2.ToString();
                    }
                    else if (screenKey2 == 9)
                    {
                        screenKey2 = 1;
                        screenText2.text = screenKey2.ToString();
                    }
                    break;
                case "FLbutton3":
                    AudioManager.Ins.PlaySound(0, 7, 0);
                    if (screenKey3 < 9)
                    {
                        screenKey3 += 1;
                        screenText3.text = screenKey3.ToString();
                    }
                    else if (screenKey3 == 9)
                    {
                        screenKey3 = 1;
                        screenText3.text = screenKey3.ToString();
                    }
                    break;
                case "FLbutton4":
                    AudioManager.Ins.PlaySound(0, 7, 0);
                    if (screenKey4 < 9)
                    {
                        screenKey4 += 1;
                        screenText4.text = screenKey4.ToString();
                    }
                    else if (screenKey4 == 9)
                    {
                        screenKey4 = 1;
                        screenText4.text = screenKey4.ToString();
                    }
                    break;
            }

            // For keys 3, 7, 1, 9 the door opens on the press that makes the screens read 3, 7, 1,
            // 9.
            if (screenKey1 == key1 && screenKey2 == key2 && screenKey3 == key3 && screenKey4 == key4 && solved == false)
            {
                solved = true;
                door.GetComponent<Animator>().Play("Open");
                AudioManager.Ins.PlaySound(4, 16, 0);
                button1.layer = 0;
                button2.layer = 0;
                button3.layer = 0;
                button4.layer = 0;

            }
        }
    }
}
