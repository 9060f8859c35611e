/*
 * Handles the tutorial's look-to-interact input. Each frame a short ray from the screen centre
 * finds the object under the crosshair, swaps the crosshair sprite and stores the hit's tag and
 * transform. When the Use key or axis fires and the UI allows it, mouseClick sends the stored
 * object to Activate (chosen by tag) or to ActivateSwitch (chosen by object name), then blocks
 * further use for half a second. Other scripts reach this component through the static Ins set in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractControllerTut : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start onward; a second instance would
    /// overwrite it.
    /// </summary>
    public static InteractControllerTut Ins;


    public GameObject crosshair;
    public Sprite activeCH;
    public Sprite inactiveCH;

    public LayerMask interactMask;
    public LayerMask uiMask;


    bool interact;
    int objectType;
    /// <summary>
    /// Last transform hit by RayCheck; a miss does not clear it, but interact going false keeps it
    /// from being used.
    /// </summary>
    public Transform objectTrans;
    string objectTag;


    GameObject door;

    /// <summary>
    /// True while InteractHold runs; it is public, so other scripts can also block interaction
    /// through it.
    /// </summary>
    public bool interactLockout;


    /// <summary>
    /// Counts TS_TUT_EGswitch presses; the second press triggers step 7.
    /// </summary>
    int eCount;


    void Awake()
    {
        Ins = this;
    }


    void Start()
    {

        // A locked, hidden cursor keeps the view centre as the aim point that RayCheck casts from.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

    }





    /// <summary>
    /// Blocks use for holdTime seconds; with 0.5, a press at time t blocks presses until t + 0.5.
    /// </summary>
    IEnumerator InteractHold(float holdTime)
    {
        interactLockout = true;

        yield return new WaitForSeconds(holdTime);

        interactLockout = false;
    }



    void RayCheck()
    {
        Image rayImg = crosshair.GetComponent<Image>();
        RaycastHit hit;
        // Viewport (0.5, 0.5) is the screen centre; the ray reaches 3 units and hits only layers
        // in interactMask.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        if (Physics.Raycast(ray, out hit, 3, interactMask))
        {
            rayImg.sprite = activeCH;
            interact = true;

            // Update calls RayCheck before mouseClick, so a click acts on what was hit in that
            // same frame.
            objectTag = hit.collider.tag;

            objectTrans = hit.transform;
        }
        else
        {
            rayImg.sprite = inactiveCH;
            interact = false;
        }
    }


    void Activate()
    {


        if (objectTag == "HealthCheck")

        {
            AudioManager.Ins.StopSound(0, 6, 2);

            objectTrans.GetComponent<AudioSource>().Play();

            // Layer 0 takes the object out of interactMask, when that mask excludes layer 0, so it
            // can be used only once.
            objectTrans.gameObject.layer = 0;

            // Started by name on TutorialManager, so the coroutine runs on that object rather than
            // on this one.
            TutorialManager.Ins.StartCoroutine("EntryPuzzle");


        }

        if (objectTag == "Animate")
        {
            WorldAnimController.Ins.RunAnim(objectTrans, 2f);
        }

        // Checked by name rather than tag, so it can run as well as either tag branch above.
        if (objectTrans.name == "TurboButton")
        {
            DataManager.Ins.TurboButton = true;
        }

    }





    /// <summary>
    /// The key is the hit object's name; a name with no matching case does nothing.
    /// </summary>
    void ActivateSwitch(string key)
    {
        switch (key)
        {
            case "PuzzlesOn":

                TutorialPuzzleManager.Ins.PowerOn();
                break;

            case "TS_TUT_ThinSlider":

                TutorialPuzzleManager.Ins.PuzzleMed(objectTrans.gameObject);
                break;


            case "BoxAccessDoor":
                TutorialPuzzleManager.Ins.InteractRunner(2);
                break;

            case "TS_TUT_TunnelAccessDoor":
                TutorialPuzzleManager.Ins.InteractRunner(3);
                TutorialManager.Ins.crouchTrigger = true;
                break;

            case "HardPuzzleSlider":

                TutorialPuzzleManager.Ins.PuzzleHard(objectTrans.gameObject);
                break;

            case "TS_TUT_DataSwitch":
                // Position of the hit switch in dataSwitches; IndexOf gives -1 when the switch is
                // not in the array, and that value is passed on unchanged.
                var mySwitch = System.Array.IndexOf(TutorialPuzzleManager.Ins.dataSwitches, objectTrans.gameObject);
                TutorialPuzzleManager.Ins.DataFlip(mySwitch);
                objectTrans.gameObject.layer = 0;
                break;


            case "TS_TUT_HallEntryDoor":

                TutorialPuzzleManager.Ins.InteractRunner(4);
                break;

            case "TS_TUT_EGswitch":

                AudioManager.Ins.PlaySound(0, 15, 0, false);

                objectTrans.GetComponent<Animator>().Play("Play");

                objectTrans.gameObject.layer = 0;

                eCount++;

                // An exact match, so only the second press fires step 7, not any later press; each
                // pressed switch is also moved to layer 0.
                if (eCount == 2)
                {
                    TutorialPuzzleManager.Ins.InteractRunner(7);
                }

                break;




        }
    }





    void mouseClick()
    {
        // The tag test splits clicks between the two branches, so one click runs at most one
        // action, always after its lockout has started.
        if (interact && !interactLockout && objectTag != "InteractSwitch")
        {
            StartCoroutine(InteractHold(.5f));
            Activate();
        }
        if (interact && !interactLockout && objectTag == "InteractSwitch")
        {
            StartCoroutine(InteractHold(.5f));
            ActivateSwitch(objectTrans.name);
        }
    }


    /// <summary>
    /// Sets the completion flag before TutorialManager starts the level change.
    /// </summary>
    public void levelJump()
    {
        StaticDataManager.Ins.tutorialComplete = true;
        TutorialManager.Ins.LevelJump();
    }



    void Update()
    {

        RayCheck();

        // && binds tighter than ||, so this reads as (Use key down and canCast) or (Use axis and
        // canCast).
        if (KeyBindingManager.GetKeyDown(KeyAction.Use) && InGameUiHandler.Ins.canCast || KeyBindingManager.GetAxisKey(AxisAction.Use) && InGameUiHandler.Ins.canCast)
        {
            mouseClick();
        }
    }
}
