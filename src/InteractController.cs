/*
 * Turns what the player looks at into game actions. Each frame Update casts a short ray from the
 * centre of the main camera, records the hit object's tag and transform, and swaps the crosshair
 * sprite. When the Use input fires, mouseClick sends that object either to ActivateSwitch, for the
 * InteractSwitch tag and keyed by the object's name, or to Activate for every other tag. Both
 * dispatchers match by tag or name and pass the work to other singletons: DataManager for progress
 * flags, AudioManager for sounds, and the puzzle and door controllers. The fields interact,
 * objectTag and objectTrans carry the ray result from RayCheck to the dispatchers, so RayCheck
 * runs first in Update. A half-second lockout coroutine spaces out interactions, and a second
 * coroutine restores the health-check scan texture two seconds after a save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InteractController : MonoBehaviour
{

    /// <summary>
    /// Each Awake overwrites this, so if a scene holds two instances, the last one to wake is the
    /// one other classes reach.
    /// </summary>
    public static InteractController Ins;
    
    /// <summary>
    /// Must carry an Image component. RayCheck fetches it every frame and sets its sprite to
    /// activeCH on a hit or inactiveCH on a miss.
    /// </summary>
    public GameObject crosshair;
    public Sprite activeCH;
    public Sprite inactiveCH;
    /// <summary>
    /// The ray in RayCheck only sees colliders on these layers, and only up to three units away.
    /// Moving an object to a layer outside this mask takes it out of reach.
    /// </summary>
    public LayerMask interactMask;
    public LayerMask uiMask;
    /// <summary>
    /// True only while this frame's ray hits something. mouseClick acts only when it is true, which
    /// keeps a stale objectTag or objectTrans from an earlier hit from being used.
    /// </summary>
    bool interact;
    int objectType;
    /// <summary>
    /// Transform of the most recent hit. A miss leaves it unchanged. Activate, ActivateSwitch and
    /// TimerReset all read it.
    /// </summary>
    public Transform objectTrans;
    public Transform oldobjectTrans;
    string objectTag;
    GameObject door;

    /// <summary>
    /// Set true by InteractHold at the start of each interaction and cleared half a second later.
    /// While it is true, mouseClick ignores the Use input.
    /// </summary>
    public bool interactLockout;

    /// <summary>
    /// Picks which door the Ebutton branch of Activate opens or shuts. Values outside 1 to 4 make
    /// an Ebutton press do nothing.
    /// </summary>
    public int roomNumber;

    /// <summary>
    /// Its emission map switches between waitForScan and scanComplete. Because the change is made
    /// on the material itself, every renderer using this material shows it.
    /// </summary>
    public Material scanMat;
    public Texture scanComplete;
    public Texture waitForScan;

    /// <summary>
    /// While true, hidingSpot objects ignore the Use press and no sound plays.
    /// </summary>
    public bool monsterCanSee;


    bool gateSwitch1;
    bool gateSwitch2;
    bool gateSwitch3;
    bool gateSwitch4;

    bool resetTimer;

    public string intObjName;

    public GameObject savedText;

    /// <summary>
    /// Read in Update. When it is true and casting is off, the Use key lowers the tablet instead of
    /// interacting.
    /// </summary>
    public bool tabletUp;


    private void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        // Locking and hiding the cursor leaves the screen-centre ray as the only aim point. The
        // scan material starts in its waiting state.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        scanMat.SetTexture("_EmissionMap", waitForScan);
    }

    /// <summary>
    /// StartCoroutine runs this body up to the first yield straight away, so interactLockout is
    /// already true before mouseClick calls a dispatcher. Coroutines stop when this GameObject is
    /// deactivated, so the flag is cleared only if the object stays active through the wait.
    /// </summary>
    IEnumerator InteractHold(float holdTime)
    {
        interactLockout = true;
        yield return new WaitForSeconds(holdTime);
        interactLockout = false;
    }

    IEnumerator TimerReset()
    {
        // The saved object is held in oldobjectTrans so the same object can be restored after the
        // wait, even if the ray has moved to something else or another station was used by then.
        Transform oldobjectTrans = objectTrans;
        // Layer 0 is Unity's Default layer. The saved station stays there for the two-second wait
        // and is then set to layer 8, whatever layer it started on.
        oldobjectTrans.gameObject.layer = 0;
        savedText.SetActive(true);
        yield return new WaitForSeconds(2);
        // Two overlapping runs each restore the texture, layer and text after their own two
        // seconds, so the earlier run can hide savedText while the later one is still waiting.
        scanMat.SetTexture("_EmissionMap", waitForScan);
        oldobjectTrans.gameObject.layer = 8;
        oldobjectTrans = null;
        savedText.SetActive(false);
    }

    

    void RayCheck()
    {

        Image rayImg = crosshair.GetComponent<Image>();

        RaycastHit hit;

        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0.0F));//this will act as the "Cross hair" in center screen. that you use ray to sent from 
        if (Physics.Raycast(ray, out hit, 3f, interactMask))//your Camera's clicking position ray to activate the "hit" ray, the 3rd parameter is the distance 
        {

            rayImg.sprite = activeCH;
            interact = true;
            // objectTag comes from the collider, while objectTrans is hit.transform, which is the
            // attached Rigidbody's transform when there is one. The two can therefore belong to
            // different objects, and the checks in Activate that read objectTrans.tag see the
            // Rigidbody object's tag.
            objectTag = hit.collider.tag;
            objectTrans = hit.transform;
           
        }
        else
        {
            rayImg.sprite = inactiveCH;
            // On a miss only interact and the sprite change. objectTag and objectTrans keep the
            // last hit, which cannot be acted on because mouseClick requires interact.
            interact = false;


        }
    }

    /// <summary>
    /// Every check below runs in turn, and a match does not stop the rest, so an object whose tag
    /// and name both match gets both actions. Destroy takes effect at the end of the frame, and
    /// SetActive(false) leaves the transform readable. Later name checks in the same call therefore
    /// still read a valid objectTrans after a pickup.
    /// </summary>
    public void Activate()
    {
        if(objectTag == "DoorButton")
        {
            DoorControllerPuzzle.Ins.PuzzleDoorControl(objectTrans);
        }

        if (objectTag == "HealthCheck")
        {
            // The station's own AudioSource plays here, not one from AudioManager, so every
            // HealthCheck object needs an AudioSource.
            PlayerBehavior.Ins.ResetCounter();
            objectTrans.GetComponent<AudioSource>().Play();
            scanMat.SetTexture("_EmissionMap", scanComplete);
            // The counter is reset, the scan texture is switched and the scan is counted before
            // saving, so the save captures the checked-in state.
            DataManager.Ins.bioReads++;
            SaveGame.Ins.SaveData();


            // After two seconds TimerReset puts the waiting texture back and hides savedText. It
            // is started by name, so the method name must stay TimerReset.
            StartCoroutine("TimerReset");
            
            
        }


        if (objectTag == "hidingSpot" && monsterCanSee == false)
        {
            HideSystemController.Ins.HideDoorOpen(objectTrans);
            
                
         }


        if (objectTag == "Puzzle1Block")
        {
            PuzzleOneManager.Ins.Interact(objectTrans);


        }


        if (objectTag == "DoorPuzzleLEDbutton")
        {
            AudioManager.Ins.PlaySound(4, 1, 0, false);
            // The pressed LED button is stored on DoorControllerPuzzle before LedPowerOn is
            // called.
            DoorControllerPuzzle.Ins.currentbutton = objectTrans;
            DoorControllerPuzzle.Ins.LedPowerOn();
            
        }

        // A recharge refills flashlightPower to 600 and sets the same light colour and
        // canTurnOnFlashlight as the FlashLight pickup in ActivateSwitch. Each use is also counted
        // in recharges. Without a flashlight only sound (4, 14, 0) plays, which this class uses in
        // most refused branches.
        if(objectTrans.name == "LightRecharge" && DataManager.Ins._hasFlashLight)
        {
            AudioManager.Ins.PlaySound(4, 15, 0, false);
            DataManager.Ins.flashlightPower = 600;
            PlayerBehavior.Ins.flashLight.GetComponent<Light>().color = new Color(0.7058f, 0.9269f, 1);
            PlayerBehavior.Ins.canTurnOnFlashlight = true;
            DataManager.Ins.recharges++;
        }
        else if (objectTrans.name == "LightRecharge" && DataManager.Ins._hasFlashLight == false)
        {
            AudioManager.Ins.PlaySound(4, 14, 0, false);
        }

        if(objectTrans.name == "CardHolder")
        {
            // Two gates are checked in order: all five cubesInPlace slots, filled by the
            // rCubePlace cases of ActivateSwitch, and then all seven key-card flags. With every
            // cube placed but a key part missing, sound (17, 15, 2) plays. With a cube missing,
            // the refusal sound plays instead.
            if(DataManager.Ins.cubesInPlace[0] && DataManager.Ins.cubesInPlace[1] && DataManager.Ins.cubesInPlace[2] && DataManager.Ins.cubesInPlace[3] && DataManager.Ins.cubesInPlace[4])
            {
                if(DataManager.Ins.keyBase && DataManager.Ins.keyPartAmada && DataManager.Ins.keyPartShurin && DataManager.Ins.keyPartWilrem && DataManager.Ins.keyPartArk && DataManager.Ins.keyPartCount && DataManager.Ins.keyPartEnd)
                {
                    FinalDoors.Ins.OpenCardDoor();
                }
                else
                {
                    AudioManager.Ins.PlaySound(17, 15, 2, false);
                }
            }
            else
            {
                AudioManager.Ins.PlaySound(4, 14, 0, false);
            }

           

        }

        //Pressure Puzzle and Red Puzzle


        if (objectTrans.name == "HandleBox1")
        {
            // HandleBox n passes n to ValveCheck, so the four boxes give 1 to 4. SwitchLeft,
            // SwitchMid and SwitchRight pass 1, 2 and 3 to SwitchRotate.
            AudioManager.Ins.PlaySound(0, 5, 7, false);
          PressurePuzzle.Ins.ValveCheck(1);
            
        }

       
        if (objectTrans.name == "HandleBox2")
        {
            PressurePuzzle.Ins.ValveCheck(2);
            AudioManager.Ins.PlaySound(0, 5, 7, false);
        }

        if (objectTrans.name == "HandleBox3")
        {
            PressurePuzzle.Ins.ValveCheck(3);
            AudioManager.Ins.PlaySound(0, 5, 7, false);
        }

        if (objectTrans.name == "HandleBox4")
        {
            PressurePuzzle.Ins.ValveCheck(4);
            AudioManager.Ins.PlaySound(0, 5, 7, false);
        }

        if (objectTrans.name == "SwitchLeft")
        {
           PressurePuzzle.Ins.SwitchRotate(1);
            
        }

        if (objectTrans.name == "SwitchMid")
        {
            PressurePuzzle.Ins.SwitchRotate(2);
            
        }

        if (objectTrans.name == "SwitchRight")
        {
            PressurePuzzle.Ins.SwitchRotate(3);
            
        }

        if(objectTag == "DPbutton")
        {
            // The pressed button is passed through, so DpurgePuzzle works out which button it was.
            DpurgePuzzle.Ins.Purge(objectTrans);
        }

        if(objectTag == "DPwheel")
        {
            FinalDoors.Ins.TurnWheel(objectTrans);
        }

        if(objectTag == "Ebutton")
        {
            // Epressed is one flag shared by all four rooms, so a press opens the door when it is
            // false and shuts it when it is true. For example, with roomNumber 3 and Epressed
            // false, a press calls OpenDoor(3) and sets Epressed, and the next press calls
            // ShutDoor(3) and clears it.
            if(roomNumber == 1 && DoorControllerPuzzle.Ins.Epressed == false){

                AudioManager.Ins.PlaySound(4, 10, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.OpenDoor(1);
                DoorControllerPuzzle.Ins.Epressed = true;
            }
            else if(roomNumber == 1 && DoorControllerPuzzle.Ins.Epressed == true){

                AudioManager.Ins.PlaySound(4, 11, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.ShutDoor(1);
                DoorControllerPuzzle.Ins.Epressed = false;
            }
            // Room 2 opens only while PuzzleRoom2 reports canLeave, but it can always be shut.
            if (roomNumber == 2 && DoorControllerPuzzle.Ins.Epressed == false && PuzzleRoom2.Ins.canLeave == true)
            {
                AudioManager.Ins.PlaySound(4, 10, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.OpenDoor(2);
                DoorControllerPuzzle.Ins.Epressed = true;
            }
            else if (roomNumber == 2 && DoorControllerPuzzle.Ins.Epressed == true)
            {

                AudioManager.Ins.PlaySound(4, 11, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.ShutDoor(2);
                DoorControllerPuzzle.Ins.Epressed = false;
            }
            if (roomNumber == 3 && DoorControllerPuzzle.Ins.Epressed == false)
            {
                AudioManager.Ins.PlaySound(4, 10, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.OpenDoor(3);
                DoorControllerPuzzle.Ins.Epressed = true;
            }
            else if (roomNumber == 3 && DoorControllerPuzzle.Ins.Epressed == true)
            {

                AudioManager.Ins.PlaySound(4, 11, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.ShutDoor(3);
                DoorControllerPuzzle.Ins.Epressed = false;
            }
            if (roomNumber == 4 && DoorControllerPuzzle.Ins.Epressed == false)
            {
                AudioManager.Ins.PlaySound(4, 10, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.OpenDoor(4);
                DoorControllerPuzzle.Ins.Epressed = true;
            }
            else if (roomNumber == 4 && DoorControllerPuzzle.Ins.Epressed == true)
            {

                AudioManager.Ins.PlaySound(4, 11, 3, false);
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                DoorControllerPuzzle.Ins.ShutDoor(4);
                DoorControllerPuzzle.Ins.Epressed = false;
            }
        }

        //Choose Doors

        if(objectTrans.name == "P1DoorButton1" && DataManager.Ins.p1doorChoice == false && DataManager.Ins.PuzzleRoom1Complete == true)
        {
            // Each room offers two buttons, and both are ignored until that room is complete.
            // Whichever button is used first sets the room's choice flag, so its partner is
            // refused afterwards. The chosen button number is stored in that room's doornum.
            DataManager.Ins.p1doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(1);
            DataManager.Ins.p1doornum = 1;
        }
        if (objectTrans.name == "P1DoorButton2" && DataManager.Ins.p1doorChoice == false && DataManager.Ins.PuzzleRoom1Complete == true)
        {
            DataManager.Ins.p1doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(2);
            DataManager.Ins.p1doornum = 2;
        }

        if (objectTrans.name == "P2DoorButton1" && DataManager.Ins.p2doorChoice == false && DataManager.Ins.PuzzleRoom2Complete == true)
        {
            DataManager.Ins.p2doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(3);
            DataManager.Ins.p2doornum = 1;
        }
        if (objectTrans.name == "P2DoorButton2" && DataManager.Ins.p2doorChoice == false && DataManager.Ins.PuzzleRoom2Complete == true)
        {
            DataManager.Ins.p2doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(4);
            DataManager.Ins.p2doornum = 2;
        }

        if (objectTrans.name == "P3DoorButton1" && DataManager.Ins.p3doorChoice == false && DataManager.Ins.PuzzleRoom3Complete == true)
        {
            DataManager.Ins.p3doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(5);
            DataManager.Ins.p3doornum = 1;
        }
        if (objectTrans.name == "P3DoorButton2" && DataManager.Ins.p3doorChoice == false && DataManager.Ins.PuzzleRoom3Complete == true)
        {
            // The FinishOpen index is (room − 1) × 2 + button. For P3DoorButton2 that is 2 × 2 + 2
            // = 6, and for P1DoorButton1 it is 0 + 1 = 1.
            DataManager.Ins.p3doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(6);
            DataManager.Ins.p3doornum = 2;
        }

        if (objectTrans.name == "P4DoorButton1" && DataManager.Ins.p4doorChoice == false && DataManager.Ins.PuzzleRoom4Complete == true)
        {
            DataManager.Ins.p4doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(7);
            DataManager.Ins.p4doornum = 1;
        }
        if (objectTrans.name == "P4DoorButton2" && DataManager.Ins.p4doorChoice == false && DataManager.Ins.PuzzleRoom4Complete == true)
        {
            DataManager.Ins.p4doorChoice = true;
            DoorControllerPuzzle.Ins.FinishOpen(8);
            DataManager.Ins.p4doornum = 2;
        }

        if(objectTag == "Animate")
        {
            // Disabling the collider takes the object out of the ray for good, so each Animate
            // object plays its animation once.
            AudioManager.Ins.PlaySound(4, 21, 0, false);
            WorldAnimController.Ins.RunAnim(objectTrans, 2f);
            objectTrans.gameObject.GetComponent<Collider>().enabled = false;
        }
       
        //End Room Stuffs
          
         if(objectTrans.name == "PU_KeyCard_Frame")
        {
            // keyBase is the precondition for every other key part and for FLpartDoor. If the
            // flashlight is already held, the flashlight puzzle's LEDs are updated as well.
            DataManager.Ins.keyBase = true;
            KeyCardManager.Ins.AddPart(1);
            AudioManager.Ins.PlaySound(4, 11, 0, false);
            Destroy(objectTrans.gameObject);

            if (DataManager.Ins._hasFlashLight == true)
            {
                FlashlightPuzzle.Ins.LEDchange();
            }
            
        }
        // Without keyBase these parts are ignored with no sound. String comparison is
        // case-sensitive, so "PU_KeyCard_Wilrem" must keep its capital C while the other part
        // names use a lowercase k. AddPart slots are: frame 1, Amada 2, Shurin 3, Wilrem 4, Ark 5,
        // Count 6, End 7.
        if (DataManager.Ins.keyBase == true && (objectTrans.name == "PU_keyCard_Amada" || objectTrans.name == "PU_keyCard_Shurin" || objectTrans.name == "PU_keyCard_Count"
            || objectTrans.name == "PU_keyCard_End" || objectTrans.name == "PU_keyCard_Ark" || objectTrans.name == "PU_KeyCard_Wilrem"))
        {
            switch (objectTrans.name)
            {
                case "PU_keyCard_Amada":
                    DataManager.Ins.keyPartAmada = true;
                    KeyCardManager.Ins.AddPart(2);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
                case "PU_keyCard_Shurin":
                    DataManager.Ins.keyPartShurin = true;
                    KeyCardManager.Ins.AddPart(3);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
                case "PU_keyCard_Count":
                    DataManager.Ins.keyPartCount = true;
                    KeyCardManager.Ins.AddPart(6);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
                case "PU_keyCard_End":
                    DataManager.Ins.keyPartEnd = true;
                    KeyCardManager.Ins.AddPart(7);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
                case "PU_keyCard_Ark":
                    DataManager.Ins.keyPartArk = true;
                    KeyCardManager.Ins.AddPart(5);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
                case "PU_KeyCard_Wilrem":
                    DataManager.Ins.keyPartWilrem = true;
                    KeyCardManager.Ins.AddPart(4);
                    AudioManager.Ins.PlaySound(4, 10, 0, false);
                    Destroy(objectTrans.gameObject);
                    break;
            }
        }

        // This TRbutton condition and the next one are exact opposites, so each TRbutton press
        // gives either this branch or the refusal sound. A TRbutton whose name matches none of the
        // four cases still plays sound (4, 1, 0) and calls nothing else.
        if(objectTag == "TRbutton" && DataManager.Ins.PuzzleRoom1Complete == true && DataManager.Ins.PuzzleRoom2Complete == true 
            && DataManager.Ins.PuzzleRoom3Complete == true && DataManager.Ins.PuzzleRoom4Complete == true)
        {
            AudioManager.Ins.PlaySound(4, 1, 0, false);
            switch (objectTrans.name)
            {
                case "Amada":
                    FinalDoors.Ins.PuzzleDoor("Amada");
                    break;
                case "Shurin":
                    FinalDoors.Ins.PuzzleDoor("Shurin");
                    break;
                case "Wilrem":
                    FinalDoors.Ins.PuzzleDoor("Wilrem");
                    break;
                case "Ark":
                    FinalDoors.Ins.PuzzleDoor("Ark");
                    break;
            }
        }

        if(objectTag == "TRbutton" && (DataManager.Ins.PuzzleRoom1Complete != true || DataManager.Ins.PuzzleRoom2Complete != true
            || DataManager.Ins.PuzzleRoom3Complete != true || DataManager.Ins.PuzzleRoom4Complete != true))
        {
            AudioManager.Ins.PlaySound(4, 14, 0, false);
        }

        if(objectTrans.name == "EndCardBox")
        {
            AudioManager.Ins.PlaySound(4, 21, 0, false);
            // Once opened, the box's collider is off, so it cannot be used again. inGameParts[3]
            // is set to layer 8, the layer TimerReset also puts stations back on.
            Tweener.Ins.RotationRel(objectTrans, new Vector3(0, 0, 141), 1f, true, 2);
            objectTrans.gameObject.GetComponent<Collider>().enabled = false;
            KeyCardManager.Ins.inGameParts[3].layer = 8;
        }

        // Needs keyBase and opens only once. inGameParts[2] is set to layer 8 only while
        // keyPartCount is still false.
        if (objectTrans.name == "FLpartDoor" && DataManager.Ins.keyBase == true)
        {
            AudioManager.Ins.PlaySound(4, 21, 0, false);
            objectTrans.gameObject.GetComponent<Animator>().Play("Open");
            objectTrans.gameObject.GetComponent<Collider>().enabled = false;
            
            if(DataManager.Ins.keyPartCount != true)
            {
                KeyCardManager.Ins.inGameParts[2].layer = 8;
            }
            
            
        }

        //easter egg

        if(objectTrans.tag == "EEwheel")
        {
            // Both this check and the Pbutton check read objectTrans.tag rather than objectTag;
            // see the note in RayCheck.
            EasterEggManager.Ins.TurnWheel(objectTrans);
        }

        if (objectTrans.tag == "Pbutton")
        {
            PbuttonsManager.Ins.ButtonCount(objectTrans);
        }

        // The pickup is guarded by hasNaveHelper, so it happens once. navHelperFirst separately
        // guards the extra sound (10, 10, 2), so that sound plays only the first time either flag
        // path allows.
        if (objectTrans.name == "HelperSphere" && DataManager.Ins.hasNaveHelper == false)
        {
            AudioManager.Ins.PlaySound(10, 8, 2, false);
            ObjectHolder.Ins.AccessObjects[16].SetActive(false);
            DataManager.Ins.hasNaveHelper = true;
            InGameUiHandler.Ins.NavIconToggle(true);

            if(DataManager.Ins.navHelperFirst == false)
            {
                AudioManager.Ins.PlaySound(10, 10, 2, false);
                DataManager.Ins.navHelperFirst = true;
            }
            

        }

        // The pickup is guarded by hasPad, and the world object is hidden. AudioManager's
        // audioSources must hold at least 17 entries, because index 16 is switched to buildMusic
        // and played.
        if (objectTrans.name == "Tablet" && DataManager.Ins.hasPad == false)
        {
            DataManager.Ins.hasPad = true;
            DataManager.Ins.Tablet = true;
            InGameUiHandler.Ins.tablet.SetActive(true);
            objectTrans.gameObject.SetActive(false);
            AudioManager.Ins.PlaySound(3, 6, 0, false);

            PlayerBehavior.Ins.TabletUse(0);

            AudioManager.Ins.audioSources[16].clip = AudioManager.Ins.buildMusic;
            AudioManager.Ins.audioSources[16].Play();
            
        }

        // Without the pad every port plays the refusal sound. With it, DP_n calls TabletUse(n) on
        // every visit but marks portCount[n − 1] and rechecks the total only on the first visit.
        // For example, DP_7 calls TabletUse(7) and sets portCount[6]. Names outside DP_1 to DP_11
        // play only sound (10, 13, 2).
        if(objectTrans.tag == "DataPort")
        {
            if(DataManager.Ins.hasPad == true)
            {
                AudioManager.Ins.PlaySound(10, 13, 2, false);
                switch (objectTrans.name)
                {
                    case "DP_1":
                        PlayerBehavior.Ins.TabletUse(1);
                        if (DataManager.Ins.portCount[0] == false)
                        {
                            DataManager.Ins.portCount[0] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_2":
                        PlayerBehavior.Ins.TabletUse(2);
                        if (DataManager.Ins.portCount[1] == false)
                        {
                            DataManager.Ins.portCount[1] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_3":
                        PlayerBehavior.Ins.TabletUse(3);
                        if (DataManager.Ins.portCount[2] == false)
                        {
                            DataManager.Ins.portCount[2] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_4":
                        PlayerBehavior.Ins.TabletUse(4);
                        if (DataManager.Ins.portCount[3] == false)
                        {
                            DataManager.Ins.portCount[3] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_5":
                        PlayerBehavior.Ins.TabletUse(5);
                        if (DataManager.Ins.portCount[4] == false)
                        {
                            DataManager.Ins.portCount[4] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_6":
                        PlayerBehavior.Ins.TabletUse(6);
                        if (DataManager.Ins.portCount[5] == false)
                        {
                            DataManager.Ins.portCount[5] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_7":
                        PlayerBehavior.Ins.TabletUse(7);
                        if (DataManager.Ins.portCount[6] == false)
                        {
                            DataManager.Ins.portCount[6] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_8":
                        PlayerBehavior.Ins.TabletUse(8);
                        if (DataManager.Ins.portCount[7] == false)
                        {
                            DataManager.Ins.portCount[7] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_9":
                        PlayerBehavior.Ins.TabletUse(9);
                        if (DataManager.Ins.portCount[8] == false)
                        {
                            DataManager.Ins.portCount[8] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_10":
                        PlayerBehavior.Ins.TabletUse(10);
                        if (DataManager.Ins.portCount[9] == false)
                        {
                            DataManager.Ins.portCount[9] = true;
                            DataPortCheck();
                        }
                        break;
                    case "DP_11":
                        PlayerBehavior.Ins.TabletUse(11);
                        if (DataManager.Ins.portCount[10] == false)
                        {
                            DataManager.Ins.portCount[10] = true;
                            DataPortCheck();
                        }
                        break;
                }

            }
            else
            {
                AudioManager.Ins.PlaySound(4, 14, 0, false);
            }
           
        }
    }

    /// <summary>
    /// Counts the true entries among portCount[0] to portCount[10], so portCount must hold at least
    /// 11 entries. DataMine is set only when all 11 are true and is never cleared here. For
    /// example, ten visited ports give x = 10 and leave DataMine as it was.
    /// </summary>
    private void DataPortCheck()
    {
        int x = 0;
        for (int i = 0; i < 11; i++)
        {
            
                if (DataManager.Ins.portCount[i] == true)
                {
                    x++;
                    
                }
            
            
        }
        if (x == 11)
        {
            DataManager.Ins.DataMine = true;
        }
    }

    /// <summary>
    /// key is the switch's object name, passed in by mouseClick. Several cases also use objectTrans
    /// directly, so they assume objectTrans is still the object the key came from. A key that
    /// matches no case does nothing, with no sound.
    /// </summary>
    public void ActivateSwitch(string key)
    {
        switch (key)
        {
           

            case "ButtonLeft":
                // The dial moves only while room 2 is unsolved, canRotate is true and mustReset is
                // false. Otherwise sound (0, 0, 0) plays. ButtonLeft passes 2 to TurnDial and
                // ButtonRight passes 1.
                if(!DataManager.Ins.PuzzleRoom2Complete && PuzzleRoom2.Ins.canRotate && !PuzzleRoom2.Ins.mustReset)
                {
                    AudioManager.Ins.PlaySound(0, 23, 0, false);
                    PuzzleRoom2.Ins.TurnDial(2);
                }
                else
                {
                    AudioManager.Ins.PlaySound(0, 0, 0, false);
                }
                
                    break;

            case "ButtonRight":
                if (!DataManager.Ins.PuzzleRoom2Complete && PuzzleRoom2.Ins.canRotate && !PuzzleRoom2.Ins.mustReset)
                {
                    AudioManager.Ins.PlaySound(0, 23, 0, false);
                    PuzzleRoom2.Ins.TurnDial(1);
                }
                else
                {
                    AudioManager.Ins.PlaySound(0, 0, 0, false);
                }
                    
                break;

            case "Reset":
                // Reset omits the mustReset test, so it is the one maze control that still works
                // while mustReset is set.
                if (!DataManager.Ins.PuzzleRoom2Complete && PuzzleRoom2.Ins.canRotate)
                {
                    AudioManager.Ins.PlaySound(0, 23, 0, false);
                    PuzzleRoom2.Ins.ResetMaze();
                }
                else
                {
                    AudioManager.Ins.PlaySound(0, 0, 0, false);
                }
                    
                break;

            case "RotateWhole":
                if (!DataManager.Ins.PuzzleRoom3Complete)
                {
                    // GetComponentInParent also searches the button's own object before its
                    // parents. Each press flips the core's rotation according to the current
                    // _rotateCore value.
                    objectTrans.GetComponentInParent<Animator>().Play("Push");
                    AudioManager.Ins.PlaySound(0, 23, 0, false);
                    if (Puzzle3Master.Ins._rotateCore == false)
                    {
                        Puzzle3Master.Ins.RotateCore(true);
                    }
                    else if (Puzzle3Master.Ins._rotateCore == true)
                    {
                        Puzzle3Master.Ins.RotateCore(false);
                    }
                }
                else
                {
                    AudioManager.Ins.PlaySound(0, 0, 0, false);
                }
                break;

            case "MoverButtonL":
                if (!DataManager.Ins.PuzzleRoom3Complete)
                {
                    // The button's parent is passed, so each mover button must be a child of the
                    // piece it moves. Directions are L 1, R 2, Up 3, Down 4. Once room 3 is
                    // complete these buttons do nothing and play no sound.
                    Puzzle3Master.Ins.MovePiece(objectTrans.parent, 1);
                }
                break;

            case "MoverButtonR":
                if (!DataManager.Ins.PuzzleRoom3Complete)
                {
                    Puzzle3Master.Ins.MovePiece(objectTrans.parent, 2);
                }
                break;

            case "MoverButtonUp":
                if (!DataManager.Ins.PuzzleRoom3Complete)
                {
                    Puzzle3Master.Ins.MovePiece(objectTrans.parent, 3);
                }
                break;

            case "MoverButtonDown":
                if (!DataManager.Ins.PuzzleRoom3Complete)
                {
                    Puzzle3Master.Ins.MovePiece(objectTrans.parent, 4);
                }
                break;

                    //Puzzle 4
            case "Wheel1":
                // The wheels have no completion check: wheel n always passes n to WheelRotation
                // and plays sound (0, 6, 7).
                Puzzle4Controller.Ins.WheelRotation(1);
                AudioManager.Ins.PlaySound(0, 6, 7, false);
                break;
                    
            case "Wheel2":
                Puzzle4Controller.Ins.WheelRotation(2);
                AudioManager.Ins.PlaySound(0, 6, 7, false);
                break;
            case "Wheel3":
                Puzzle4Controller.Ins.WheelRotation(3);
                AudioManager.Ins.PlaySound(0, 6, 7, false);
                break;
            case "Wheel4":
                Puzzle4Controller.Ins.WheelRotation(4);
                AudioManager.Ins.PlaySound(0, 6, 7, false);
                break;
            case "Wheel5":
                Puzzle4Controller.Ins.WheelRotation(5);
                AudioManager.Ins.PlaySound(0, 6, 7, false);
                break;

            //End Room

            case "Gate1":
                // Each gate works once, because its collider is disabled after the "Step" trigger
                // and StartFlip. The matching TermSwitch flag is stored in DataManager.
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                gateSwitch1 = true;
                DataManager.Ins.TermSwitch1 = true;
                objectTrans.GetComponent<Animator>().SetTrigger("Step");
                MazeGatingDoorController.Ins.StartFlip();
                objectTrans.GetComponent<Collider>().enabled = false;
                break;
            case "Gate2":
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                gateSwitch2 = true;
                DataManager.Ins.TermSwitch2 = true;
                objectTrans.GetComponent<Animator>().SetTrigger("Step");
                MazeGatingDoorController.Ins.StartFlip();
                objectTrans.GetComponent<Collider>().enabled = false;
                break;
            case "Gate3":
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                gateSwitch3 = true;
                DataManager.Ins.TermSwitch3 = true;
                objectTrans.GetComponent<Animator>().SetTrigger("Step");
                MazeGatingDoorController.Ins.StartFlip();
                objectTrans.GetComponent<Collider>().enabled = false;
                break;
            case "Gate4":
                AudioManager.Ins.PlaySound(0, 2, 0, false);
                gateSwitch4 = true;
                objectTrans.GetComponent<Animator>().SetTrigger("Step");
                MazeGatingDoorController.Ins.StartFlip();
                DataManager.Ins.TermSwitch4 = true;
                objectTrans.GetComponent<Collider>().enabled = false;
                break;

            case "FlashLight":
                // Picking up the flashlight sets power to 600 and the same colour as a
                // LightRecharge. StartCoroutine with a string looks the method up on
                // InGameUiHandler, so FLtip must be a coroutine defined there. The tip is skipped
                // once lightNotip is set.
                DataManager.Ins.HasFlashLight = true;
                Destroy(objectTrans.gameObject);
                AudioManager.Ins.PlaySound(3, 6, 0, false);
                DataManager.Ins.flashlightPower = 600;
                PlayerBehavior.Ins.flashLight.GetComponent<Light>().color = new Color(0.7058f, 0.9269f, 1);
                PlayerBehavior.Ins.canTurnOnFlashlight = true;

                if (StaticDataManager.Ins.lightNotip == false)
                {
                    InGameUiHandler.Ins.StartCoroutine("FLtip");
                }
                
                break;

            case "TS_Props_TerminalButton_01":
                AudioManager.Ins.PlaySound(0, 7, 0, false);

                // Terminal buttons keep their colliders, so each can be pressed again after the
                // lockout. Button n calls FlipLock(n) and plays a short 0.1-second animation.
                MazeGatingDoorController.Ins.FlipLock(1);
                WorldAnimController.Ins.RunAnimNoParent(objectTrans, 0.1f);
                break;
            case "TS_Props_TerminalButton_02":
                AudioManager.Ins.PlaySound(0, 7, 0, false);

                MazeGatingDoorController.Ins.FlipLock(2);
                WorldAnimController.Ins.RunAnimNoParent(objectTrans, 0.1f);
                break;
            case "TS_Props_TerminalButton_03":
                AudioManager.Ins.PlaySound(0, 7, 0, false);

                MazeGatingDoorController.Ins.FlipLock(3);
                WorldAnimController.Ins.RunAnimNoParent(objectTrans, 0.1f);
                break;
            case "TS_Props_TerminalButton_04":
                AudioManager.Ins.PlaySound(0, 7, 0, false);

                MazeGatingDoorController.Ins.FlipLock(4);
                WorldAnimController.Ins.RunAnimNoParent(objectTrans, 0.1f);
                break;

                    //flashlight final puzzle
            case "FLbutton1":
                // The full object name, such as "FLbutton3", is passed to ButtonPress rather than
                // a number, so renaming a button changes what the puzzle receives.
                objectTrans.GetComponent<Animator>().Play("Press");
                FlashlightPuzzle.Ins.ButtonPress(objectTrans.name);
                break;
            case "FLbutton2":
                objectTrans.GetComponent<Animator>().Play("Press");
                FlashlightPuzzle.Ins.ButtonPress(objectTrans.name);
                break;
            case "FLbutton3":
                objectTrans.GetComponent<Animator>().Play("Press");
                FlashlightPuzzle.Ins.ButtonPress(objectTrans.name);
                break;
            case "FLbutton4":
                objectTrans.GetComponent<Animator>().Play("Press");
                FlashlightPuzzle.Ins.ButtonPress(objectTrans.name);
                break;

            //red cube stuffs

            case "rCube1":
                // Picking up cube n sets cubes[n − 1] and shows its UI icon. The object is hidden,
                // so it cannot be hit again, and the flag check makes any repeat do nothing.
                if(DataManager.Ins.cubes[0] == false)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[0].SetActive(true);
                    DataManager.Ins.cubes[0] = true;
                    objectTrans.gameObject.SetActive(false);
                }                
                break;
            case "rCube2":
                if (DataManager.Ins.cubes[1] == false)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[1].SetActive(true);
                    DataManager.Ins.cubes[1] = true;
                    objectTrans.gameObject.SetActive(false);
                }                    
                break;
            case "rCube3":
                if (DataManager.Ins.cubes[2] == false)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[2].SetActive(true);
                    DataManager.Ins.cubes[2] = true;
                    objectTrans.gameObject.SetActive(false);
                }
                    break;
            case "rCube4":
                if (DataManager.Ins.cubes[3] == false)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[3].SetActive(true);
                    DataManager.Ins.cubes[3] = true;
                    objectTrans.gameObject.SetActive(false);
                }
                    break;
            case "rCube5":
                if (DataManager.Ins.cubes[4] == false)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[4].SetActive(true);
                    DataManager.Ins.cubes[4] = true;
                    objectTrans.gameObject.SetActive(false);
                }
                    break;

            case "rCubePlace1":
                // Slot n accepts only cube n, and only if that cube is held and the slot is empty.
                // On success the held-cube icon is hidden and the placer's first child is shown,
                // so each placer needs at least one child. For example, holding only cube 2 at
                // rCubePlace1 gives the refusal sound.
                if (DataManager.Ins.cubesInPlace[0] == false && DataManager.Ins.cubes[0] == true)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[0].SetActive(false);
                    DataManager.Ins.cubesInPlace[0] = true;
                    objectTrans.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    AudioManager.Ins.PlaySound(4, 14, 0, false);
                }    
                break;
            case "rCubePlace2":
                if (DataManager.Ins.cubesInPlace[1] == false && DataManager.Ins.cubes[1] == true)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[1].SetActive(false);
                    DataManager.Ins.cubesInPlace[1] = true;
                    objectTrans.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    AudioManager.Ins.PlaySound(4, 14, 0, false);
                }
                break;
            
            case "rCubePlace3":
                if (DataManager.Ins.cubesInPlace[2] == false && DataManager.Ins.cubes[2] == true)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[2].SetActive(false);
                    DataManager.Ins.cubesInPlace[2] = true;
                    objectTrans.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    AudioManager.Ins.PlaySound(4, 14, 0, false);
                }
                break;
            case "rCubePlace4":
                if (DataManager.Ins.cubesInPlace[3] == false && DataManager.Ins.cubes[3] == true)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[3].SetActive(false);
                    DataManager.Ins.cubesInPlace[3] = true;
                    objectTrans.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    AudioManager.Ins.PlaySound(4, 14, 0, false);
                }
                break;
            case "rCubePlace5":
                if (DataManager.Ins.cubesInPlace[4] == false && DataManager.Ins.cubes[4] == true)
                {
                    AudioManager.Ins.PlaySound(4, 17, 2, false);
                    InGameUiHandler.Ins.cubes[4].SetActive(false);
                    DataManager.Ins.cubesInPlace[4] = true;
                    objectTrans.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    AudioManager.Ins.PlaySound(4, 14, 0, false);
                }
                break;

        }

    }

    void mouseClick()
    {


        // The tag decides the dispatcher: InteractSwitch objects go to ActivateSwitch with their
        // name, and everything else goes to Activate. InteractHold sets interactLockout before it
        // returns, and the two tag tests exclude each other, so at most one branch fires per
        // press.
        if (interact == true && interactLockout == false && objectTag != "InteractSwitch")
        {
            StartCoroutine(InteractHold(0.5f));
            Activate();

        }
        if (interact == true && interactLockout == false && objectTag == "InteractSwitch")
        { 
            StartCoroutine(InteractHold(0.5f));
            ActivateSwitch(objectTrans.name);
        }
           


    }

    void Update()
    {
        // RayCheck runs before the input check, so a press acts on whatever is under the crosshair
        // in this same frame.
        RayCheck();

        // && binds tighter than ||, so this reads as (Use key pressed and canCast) or (Use axis
        // active and canCast). Whichever fires, the half-second lockout limits interactions to one
        // per 0.5 s.
        if (KeyBindingManager.GetKeyDown(KeyAction.Use) && InGameUiHandler.Ins.canCast == true || KeyBindingManager.GetAxisKey(AxisAction.Use) && InGameUiHandler.Ins.canCast == true)
        {          
            mouseClick();
        }else if(tabletUp == true && InGameUiHandler.Ins.canCast == false && InGameUiHandler.Ins.optionsPanelToggle == false && KeyBindingManager.GetKeyDown(KeyAction.Use))
        {
            // The tablet is lowered only when tabletUp is true, casting is off and the options
            // panel is closed. This branch never runs in a frame where the interaction branch
            // fired.
            PlayerBehavior.Ins.TabletDown();
        }
       
        
    }
}
