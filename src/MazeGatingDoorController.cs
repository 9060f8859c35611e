/*
 * Runs a terminal puzzle of four fuse switches and four swinging sliders that, once solved, opens
 * four doors. StartFlip counts switch presses, and after the fourth it starts the first slider
 * moving. Update swings each active slider sideways, and FlipLock locks a slider only while it
 * sits inside a narrow window, then starts the next one. Locking the fourth rail marks the
 * terminal as solved in DataManager and calls Open, which tweens all four doors. LoadData replays
 * saved progress by key, either partway or straight to the solved state, and the slide flags are
 * the state that StartFlip, FlipLock and Update share.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MFPP;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class MazeGatingDoorController : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; with more than one instance, the last one to wake replaces it.
    /// </summary>
    public static MazeGatingDoorController Ins;
    public Transform door1;
    bool door1_Open;
    public Transform door2;
    bool door2_Open;
    public Transform door3;
    bool door3_Open;
    public Transform door4;
    bool door4_Open;

    /// <summary>
    /// Parked positions for sliders[0] to sliders[3]. The x of -610 lies inside FlipLock's window
    /// of -647 to -570. Each assignment also overwrites y, so these y values must equal each
    /// slider's own height or the slider jumps vertically.
    /// </summary>
    Vector3 slide1End = new Vector3(-610, -99.10027f, 0);
    Vector3 slide2End = new Vector3(-610, -129.8f, 0);
    Vector3 slide3End = new Vector3(-610, -160.9f, 0);
    Vector3 slide4End = new Vector3(-610, -191.9f, 0);

    public GameObject door1FuseButton;
    public Image door1inactive;
    public GameObject door2FuseButton;
    public Image door2inactive;
    public GameObject door3FuseButton;
    public Image door3inactive;
    public GameObject door4FuseButton;
    public Image door4inactive;
    public Image SwitchState1;
    public Image SwitchState2;
    public Image SwitchState3;
    public Image SwitchState4;

    public Image[] lines;
    public Sprite SwitchOn;
    public Sprite DoorActive;
    public Material fuseBoxLED;
    public Color fuseOn;
    public Color fuseOff;
    /// <summary>
    /// Counts StartFlip calls. Counts 1 to 4 each light one switch, and later calls change nothing.
    /// LoadData keys 1 and 2 light all switches without touching this counter.
    /// </summary>
    public int fuseStep;

    public GameObject[] sliders;
    public GameObject reading;

    /// <summary>
    /// While a flag is true, Update moves the matching slider every frame. FlipLock clears the flag
    /// when it locks that slider and sets the next one, so in the normal order only one slider
    /// swings at a time.
    /// </summary>
    bool slide1 = false;
    bool slide2 = false;
    bool slide3 = false;
    bool slide4 = false;

    public Text statText;

    private void Awake()
    {
        Ins = this;
        // Started by string name, so StopCoroutine needs the same string to stop it. It runs for
        // the object's lifetime and keeps blinking even after the reading shows CONNECTED.
        StartCoroutine("Blink");
    }

    public void StartFlip()
    {
        // Each call lights the next switch; for example, the third call gives fuseStep 3 and sets
        // only SwitchState3.
        fuseStep += 1;
        if (fuseStep == 1)
        {
            SwitchState1.GetComponent<Image>().sprite = SwitchOn;
        }
        if (fuseStep == 2)
        {
            SwitchState2.GetComponent<Image>().sprite = SwitchOn;
        }
        if (fuseStep == 3)
        {
            SwitchState3.GetComponent<Image>().sprite = SwitchOn;
        }
        if (fuseStep == 4)
        {
            // After the fourth switch, the first rail's fuse button moves to layer 8 and its
            // slider starts swinging, which begins the FlipLock chain.
            door1FuseButton.layer = 8;
            SwitchState4.GetComponent<Image>().sprite = SwitchOn;

            DataManager.Ins.TerminalSwitchesOn = true;
            slide1 = true;
        }
    }

    IEnumerator Blink()
    {
        while (true)
        {
            // Hides the reading for one second, shows it for one second, and repeats.
            yield return new WaitForSeconds(1);
            reading.SetActive(false);
            yield return new WaitForSeconds(1);
            reading.SetActive(true);

        }
    }

    /// <summary>
    /// Restores saved progress. Key 1 means all switches are on and rail 1 is swinging, key 2 is
    /// the fully solved terminal with open doors, and keys 3 to 6 each replay one switch through
    /// StartFlip. Any other key does nothing.
    /// </summary>
    public void LoadData(int key)
    {
        if (key == 1)
        {
            // Each AccessObjects entry gets the Step trigger. Key 1 leaves their colliders on,
            // while key 2 and keys 3 to 6 disable them.
            ObjectHolder.Ins.AccessObjects[0].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[1].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[2].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[3].GetComponent<Animator>().SetTrigger("Step");
            door1FuseButton.layer = 8;
            SwitchState1.GetComponent<Image>().sprite = SwitchOn;
            SwitchState2.GetComponent<Image>().sprite = SwitchOn;
            SwitchState3.GetComponent<Image>().sprite = SwitchOn;
            SwitchState4.GetComponent<Image>().sprite = SwitchOn;

            slide1 = true;
        }
        if (key == 2)
        {
            ObjectHolder.Ins.AccessObjects[0].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[1].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[2].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[3].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[0].GetComponent<Collider>().enabled = false;
            ObjectHolder.Ins.AccessObjects[1].GetComponent<Collider>().enabled = false;
            ObjectHolder.Ins.AccessObjects[2].GetComponent<Collider>().enabled = false;
            ObjectHolder.Ins.AccessObjects[3].GetComponent<Collider>().enabled = false;

            // All fuse buttons return to layer 0, Unity's Default layer, and no slide flag is set,
            // so nothing swings after a solved load.
            door1FuseButton.layer = 0;
            door2FuseButton.layer = 0;
            door3FuseButton.layer = 0;
            door4FuseButton.layer = 0;
            SwitchState1.GetComponent<Image>().sprite = SwitchOn;
            SwitchState2.GetComponent<Image>().sprite = SwitchOn;
            SwitchState3.GetComponent<Image>().sprite = SwitchOn;
            SwitchState4.GetComponent<Image>().sprite = SwitchOn;
            statText.text = "<Coms connected>";
            // Sliders are parked exactly where FlipLock would leave them.
            sliders[0].transform.localPosition = slide1End;
            sliders[1].transform.localPosition = slide2End;
            sliders[2].transform.localPosition = slide3End;
            sliders[3].transform.localPosition = slide4End;

            lines[0].color = new Color(0.3292f, 0.4306f, 0.4622f);
            lines[1].color = new Color(0.3292f, 0.4306f, 0.4622f);
            lines[2].color = new Color(0.3292f, 0.4306f, 0.4622f);
            lines[3].color = new Color(0.3292f, 0.4306f, 0.4622f);
            reading.GetComponent<Text>().color = new Color(0.3292f, 0.4306f, 0.4622f);
            reading.GetComponent<Text>().text = "CONNECTED";
            // Open moves the doors relative to where they are now, so loading key 2 on doors that
            // are already open pushes them further.
            Open();
        }
        // Each of these keys advances fuseStep by one. Keys 3 to 6 loaded in any order still light
        // switches 1 to 4 in sequence, while the access object that is animated follows the key.
        if (key == 3)
        {
            StartFlip();
            ObjectHolder.Ins.AccessObjects[0].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[0].GetComponent<Collider>().enabled = false;
        }
        if (key == 4)
        {
            StartFlip();
            ObjectHolder.Ins.AccessObjects[1].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[1].GetComponent<Collider>().enabled = false;
        }
        if (key == 5)
        {
            StartFlip();
            ObjectHolder.Ins.AccessObjects[2].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[2].GetComponent<Collider>().enabled = false;
        }
        if (key == 6)
        {
            StartFlip();
            ObjectHolder.Ins.AccessObjects[3].GetComponent<Animator>().SetTrigger("Step");
            ObjectHolder.Ins.AccessObjects[3].GetComponent<Collider>().enabled = false;
        }
    }
    /// <summary>
    /// Tries to lock rail key, from 1 to 4. The test reads only the slider's x, not its slide flag,
    /// so a click counts whenever the slider happens to sit strictly between -647 and -570.
    /// </summary>
    public void FlipLock(int key)
    {
        if (key == 1)
        {
            print("click1");
            // With Update's x = 336·sin(2t) − 336, the window needs sin between about -0.926 and
            // -0.696. For example, sin = -0.8 gives x = -604.8, which locks.
            if (sliders[0].transform.localPosition.x < -570)
            {
                if (sliders[0].transform.localPosition.x > -647)
                {
                    slide1 = false;
                    AudioManager.Ins.PlaySound(10, 21, 7, false);
                    statText.text = "Com rail #1 >>> Engaged";
                    sliders[0].transform.localPosition = slide1End;

                    // Locking a rail parks its slider, puts the next rail's fuse button on layer 8
                    // and starts that slider swinging.
                    door2FuseButton.layer = 8;
                    slide2 = true;
                }
            }
        }
        if (key == 2)
        {
            print("click2");
            if (sliders[1].transform.localPosition.x < -570)
            {
                if (sliders[1].transform.localPosition.x > -647)
                {
                    slide2 = false;
                    AudioManager.Ins.PlaySound(10, 21, 7, false);

                    sliders[1].transform.localPosition = slide2End;
                    door3FuseButton.layer = 8;
                    statText.text = "Com rail #2 >>> Engaged";

                    slide3 = true;
                }
            }
        }
        if (key == 3)
        {
            print("click3");
            if (sliders[2].transform.localPosition.x < -570)
            {
                if (sliders[2].transform.localPosition.x > -647)
                {
                    slide3 = false;
                    AudioManager.Ins.PlaySound(10, 21, 7, false);

                    sliders[2].transform.localPosition = slide3End;
                    door4FuseButton.layer = 8;
                    statText.text = "Com rail #3 >>> Engaged";
                    slide4 = true;
                }
            }
        }
        if (key == 4)
        {
            print("click4");
            if (sliders[3].transform.localPosition.x < -570)
            {
                if (sliders[3].transform.localPosition.x > -647)
                {
                    // The last rail finishes the puzzle: the lines and reading turn the connected
                    // color, every fuse button returns to layer 0, the solved flag is stored and
                    // the doors open.
                    slide4 = false;
                    AudioManager.Ins.PlaySound(10, 22, 7, false);
                    statText.text = "<Coms connected>";
                    sliders[3].transform.localPosition = slide4End;
                    lines[0].color = new Color(0.3292f, 0.4306f, 0.4622f);
                    lines[1].color = new Color(0.3292f, 0.4306f, 0.4622f);
                    lines[2].color = new Color(0.3292f, 0.4306f, 0.4622f);
                    lines[3].color = new Color(0.3292f, 0.4306f, 0.4622f);
                    reading.GetComponent<Text>().color = new Color(0.3292f, 0.4306f, 0.4622f);
                    reading.GetComponent<Text>().text = "CONNECTED";
                    door1FuseButton.layer = 0;
                    door2FuseButton.layer = 0;
                    door3FuseButton.layer = 0;
                    door4FuseButton.layer = 0;
                    DataManager.Ins.TerminalDoorSolve = true;

                    Open();
                }
            }
        }
    }
    /// <summary>
    /// Swaps every door indicator to DoorActive and slides the four doors over one second at
    /// constant speed. The moves are relative to each door's current local position (for example,
    /// door1 ends 4 units further along local -z), so each call moves the doors again.
    /// </summary>
    public void Open()
    {
        door1inactive.GetComponent<Image>().sprite = DoorActive;
        door2inactive.GetComponent<Image>().sprite = DoorActive;
        door3inactive.GetComponent<Image>().sprite = DoorActive;
        door4inactive.GetComponent<Image>().sprite = DoorActive;

        door1.transform.DOLocalMove(new Vector3(0, 0, -4), 1).SetEase(Ease.Linear).SetRelative();
        door1_Open = true;
        door2.transform.DOLocalMove(new Vector3(-3.973f, 0, 0), 1).SetEase(Ease.Linear).SetRelative();
        door2_Open = true;
        door3.transform.DOLocalMove(new Vector3(0, 3.079f, 0), 1).SetEase(Ease.Linear).SetRelative();
        door3_Open = true;
        door4.transform.DOLocalMove(new Vector3(0, 3.22f, 0), 1).SetEase(Ease.Linear).SetRelative();
        door4_Open = true;
    }
    /// <summary>
    /// Each active slider swings x between -672 and 0, centered on -336, at 2, 3, 4 and 5 rad/s for
    /// rails 1 to 4, so later rails pass through the lock window faster.
    /// </summary>
    void Update()
    {
        if (slide1)
        {
            Vector3 pos = sliders[0].transform.localPosition;
            // Only x is rewritten; the slider's y and z are kept.
            pos.x = 336 * Mathf.Sin(Time.time * 2.0f) - 336;
            sliders[0].transform.localPosition = pos;
        }
        if (slide2)
        {
            Vector3 pos = sliders[1].transform.localPosition;
            pos.x = 336 * Mathf.Sin(Time.time * 3.0f) - 336;
            sliders[1].transform.localPosition = pos;
        }
        if (slide3)
        {
            Vector3 pos = sliders[2].transform.localPosition;
            pos.x = 336 * Mathf.Sin(Time.time * 4.0f) - 336;
            sliders[2].transform.localPosition = pos;
        }
        if (slide4)
        {
            Vector3 pos = sliders[3].transform.localPosition;
            pos.x = 336 * Mathf.Sin(Time.time * 5.0f) - 336;
            sliders[3].transform.localPosition = pos;
        }

    }

}
