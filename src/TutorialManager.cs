/*
 * Runs a scripted tutorial as a chain of timed coroutines. The sequence covers an arrival cutscene
 * with subtitles, a pod where a collar is fitted, a terminal scan, a door puzzle and an elevator
 * ride that loads the next scene. Start fixes the camera to a mount, locks the player and launches
 * the intro coroutines by name. Update lets any key replace them with a shorter catch-up sequence
 * until the intro releases control. Later steps are exposed as public methods or coroutines for
 * other objects to trigger. Each step toggles shared flags on DataManager, InGameUiHandler and the
 * player, and switches colliders that gate where the player can walk.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Static handle to this component. It stays null until this component's Start assigns it.
    /// </summary>
    public static TutorialManager Ins;
    
    //holders for cam and ui.
    public Camera mainCam;
    public GameObject UI;
    public GameObject Player;
    public Transform CamMount1;
    public Transform CamMount2;
    /// <summary>
    /// Object slid upward by four units in TutorialStart, then destroyed through BagDestroy when
    /// that move finishes.
    /// </summary>
    public GameObject wipe;
    public Text cc;
    /// <summary>
    /// Camera rotation captured in Start before the camera is reparented. TutorialStart later
    /// rotates the camera back to it before handing the camera to the player.
    /// </summary>
    private Quaternion oldCamRot;
    private Quaternion oldPlayerRot;
    private Vector3 oldPlayerPos;
    public Light airLock;
    public GameObject podTrigger;
    public Transform entryDoor;
    /// <summary>
    /// Read only by Crouch, after its 10 second delay, to decide whether the crouch hint is still
    /// needed.
    /// </summary>
    public bool crouchTrigger;
    public GameObject shot1;
    public GameObject shot2;
    public GameObject podDoor1;
    public GameObject podDoor2;
    public GameObject allBound;
    public GameObject CamHelper;
    public GameObject CamSequencer;
    public GameObject PodSequence;
    public Transform PodSeqHolder;
    /// <summary>
    /// These three textures are swapped into the emission map of scanMat. Start sets waiting,
    /// CollarReset sets scanReady, and EntryPuzzle sets scanComplete.
    /// </summary>
    public Texture scanComplete;
    public Material scanMat;
    public Texture scanReady;
    public Texture waiting;
    public GameObject endHolder;
    public Image movement;
    public Image crouch;
    public Image interact;
    public Image skip;
    public GameObject ship;
    public GameObject shipFly;
    public Transform shipFlylChild;
    public GameObject podEntryBlocker;
    public GameObject podExitBlocker;
    public GameObject elevatorBlocker;
    public GameObject healthChecker;

    /// <summary>
    /// Once true, Update stops watching for the skip key. It becomes true either when a key is
    /// pressed or 67 seconds into TutorialStart, when the intro hands over control.
    /// </summary>
    private bool noSkip;
    public Vector2 CurLookVec;
    /// <summary>
    /// Guards TermOn so its captions and sounds play only on the first call.
    /// </summary>
    private bool activated;

    
    // Start is called before the first frame update
    void Start()
    {
        // The flag is cleared here, but TutorialStart runs up to its first yield inside this same
        // Start call and sets it back to true.
        DataManager.Ins.camIsLocked = false;
        scanMat.SetTexture("_EmissionMap", waiting);
        Ins = this;
        oldCamRot = mainCam.transform.rotation;
        oldPlayerRot = Player.transform.rotation;
        // The pose is copied after parenting, so the camera sits exactly on the mount and follows
        // it from now on.
        mainCam.transform.parent = CamMount1.transform;
        mainCam.transform.position = CamMount1.transform.position;
        mainCam.transform.rotation = CamMount1.transform.rotation;
        UI.SetActive(false);
        Player.GetComponent<MFPP.Player>().Movement.AllowMovement = false;
        Player.GetComponent<MFPP.Player>().Movement.AllowMouseMove = false;
        // Both coroutines are started by string because Update stops them by string. StopCoroutine
        // with a name only affects coroutines that were started with that name.
        StartCoroutine("TutorialStart");
        StartCoroutine("IntroCC");
    }

    /// <summary>
    /// The intro timeline, measured from Start: the skip hint fades at 2 to 9 seconds and the
    /// camera moves to CamMount2 at 22 seconds and to CamHelper at 31 seconds. Control returns to
    /// the player at 67 seconds and the camera turns back at 82 seconds. Near the end the pod opens
    /// and the movement hint appears.
    /// </summary>
    private IEnumerator TutorialStart()
    {
        Player.GetComponent<MFPP.Player>().pauseChar = true;
        InGameUiHandler.Ins.noPause = true;
        DataManager.Ins.camIsLocked = true;
        shipFly.GetComponent<Animator>().Play("IntroFly");
        yield return new WaitForSeconds(2f);
        // The skip hint fades in here. At 8 seconds it fades out, and its Image component is
        // destroyed when that fade ends, one second later.
        skip.DOColor(new Color(1, 1, 1, 1), 1f);
        AudioManager.Ins.PlaySound(1, 0);
        AudioManager.Ins.ChangeReverbZone(3);
        yield return new WaitForSeconds(6);
        skip.DOColor(new Color(1, 1, 1, 0), 1f).OnComplete(() => { Destroy(skip); });
        yield return new WaitForSeconds(14f);
        mainCam.transform.parent = CamMount2.transform;
        mainCam.transform.position = CamMount2.transform.position;
        mainCam.transform.rotation = CamMount2.transform.rotation;
        // The camera is now a child of CamMount2, so whatever Tweener.Ins.OneWay does to the mount
        // over 9 seconds, with this offset, carries the camera along.
        Tweener.Ins.OneWay(CamMount2.transform, new Vector3(0.205466f, -0.1f, 0), 9f);
        Destroy(shot1);
        yield return new WaitForSeconds(9f);
        // Position and rotation are copied before parenting, so the camera snaps onto CamHelper
        // and keeps that pose relative to it.
        mainCam.transform.position = CamHelper.transform.position;
        mainCam.transform.rotation = CamHelper.transform.rotation;
        mainCam.transform.parent = CamHelper.transform;
        Destroy(shot2);
        yield return new WaitForSeconds(2f);
        mainCam.GetComponent<Camera>().farClipPlane = 60f;
        CamSequencer.GetComponent<Animator>().Play("IntroSit");
        // This wait ends at 67 seconds, just after IntroCC's last subtitle clears at 66.7 seconds.
        yield return new WaitForSeconds(34);
        Player.GetComponent<MFPP.Player>().pauseChar = false;
        DataManager.Ins.camIsLocked = false;
        InGameUiHandler.Ins.noPause = false;
        Player.GetComponent<MFPP.Player>().DoReset(0f,180f);
        // From here on, Update no longer starts the skip sequence.
        noSkip = true;
        AudioManager.Ins.ChangeReverbZone(2);
        CamSequencer.GetComponent<Animator>().Play("IDLE");
        wipe.transform.DOLocalMove(new Vector3(0,4f,0),1.1f).SetRelative().OnComplete(BagDestroy);
        AudioManager.Ins.PlaySound(1,1);
        CamSequencer.GetComponent<Animator>().Play("Enter");
        // The light fades to zero over 1.1 seconds. Only the Light component is destroyed
        // afterward, not its GameObject.
        airLock.DOIntensity(0f, 1.1f).OnComplete((() => { Destroy(airLock); }));
        yield return new WaitForSeconds(3f);
        AudioManager.Ins.PlaySound(0,4);
        yield return new WaitForSeconds(7f);
        ship.GetComponent<Animator>().Play("TakeOff");
        yield return new WaitForSeconds(5f);
        // Mouse look and parenting to the player are applied only after the 2 second rotation back
        // to oldCamRot ends. This keeps player input from fighting the tween.
        mainCam.transform.DORotateQuaternion(oldCamRot,2f).SetEase(Ease.Linear).OnComplete((() =>
        {
            Player.GetComponent<MFPP.Player>().Movement.AllowMouseMove = true;
            mainCam.transform.parent = Player.transform;
            DataManager.Ins.camIsLocked = false;
        }));
        AudioManager.Ins.PlaySound(2,0,2);
        UI.SetActive(true);
        StartCoroutine(TutorialCC("Start log... Subject has arrived.",3));
        DataManager.Ins.canNotBePaused = false;
        yield return new WaitForSeconds(4f);
        Destroy(ship);
        AudioManager.Ins.PlaySound(7,8,3);
        allBound.GetComponent<Animator>().Play("Move");
        yield return new WaitForSeconds(5.1f);
        AudioManager.Ins.PlaySound(6,0,3);
        // This caption lasts 15 seconds and the wait is 17, so the next caption does not overlap
        // it.
        StartCoroutine(TutorialCC("Welcome to the Kohate testing facilities. You are now the property of BioMass Laboratories subject MB-134 of bulk purchase order 2.099",15));
        yield return new WaitForSeconds(17f);
        AudioManager.Ins.PlaySound(2,1,2);
        StartCoroutine(TutorialCC("Alright subject… 134 please step into the bio-link system in front of you.",4));
        yield return new WaitForSeconds(5f);
        AudioManager.Ins.PlaySound(8,5);
        podDoor1.GetComponent<Animator>().Play("Open");
        CamSequencer.GetComponent<Animator>().Play("IDLE");
        DataManager.Ins.noCrouch = false;
        yield return new WaitForSeconds(.5f);
        movement.DOColor(new Color(1, 1, 1, 1), .5f);
        // Disabling this collider is what lets the player walk into the pod. AllBoundCollar
        // enables it again.
        podEntryBlocker.GetComponent<Collider>().enabled = false;
        Player.GetComponent<MFPP.Player>().Movement.AllowMovement = true;
        AudioManager.Ins.PlaySound(2,2,2);
        yield return new WaitForSeconds(2f);
        // Only the Image component is destroyed once its half-second fade-out finishes.
        movement.DOColor(new Color(1, 1, 1, 0), .5f).OnComplete((() =>
        {
            Destroy(movement);
        }));
    }

    /// <summary>
    /// Replaces the intro when a key is pressed. It tears down the cutscene objects and places the
    /// camera on the player. After one second it replays the same pod-opening tail that
    /// TutorialStart ends with.
    /// </summary>
    private IEnumerator TutorialSkip()
    {
        Player.GetComponent<MFPP.Player>().DoReset(0f,180f);
        CurLookVec = new Vector2(0,0);
        cc.text = null;
        CamSequencer.GetComponent<Animator>().StopPlayback();
        Player.GetComponent<MFPP.Player>().pauseChar = false;
        // Movement stays off until the pod opens, 6.5 seconds later.
        Player.GetComponent<MFPP.Player>().Movement.AllowMovement = false;
        Player.GetComponent<MFPP.Player>().Movement.AllowMouseMove = true;
        DataManager.Ins.canNotBePaused = false;
        DataManager.Ins.camIsLocked = false;
        InGameUiHandler.Ins.noPause = false;
        // Any of these objects may already have been destroyed by the intro, depending on when the
        // key was pressed.
        AudioManager.Ins.StopSound(1,0,0);
        Destroy(ship);
        Destroy(skip);
        Destroy(shot1);
        Destroy(shot2);
        Destroy(airLock);
        BagDestroy();
        // The camera is placed 2 units above the player's pivot, facing the player's direction,
        // and parented so it follows from now on.
        mainCam.transform.position = new Vector3(Player.transform.position.x,Player.transform.position.y + 2, Player.transform.position.z);
        mainCam.transform.rotation = Player.transform.rotation;
        mainCam.transform.parent = Player.transform.transform;
        UI.SetActive(true);
        AudioManager.Ins.ChangeReverbZone(2);
        yield return new WaitForSeconds(1);
        InGameUiHandler.Ins.noPause = false;
        AudioManager.Ins.PlaySound(2,1,2);
        StartCoroutine(TutorialCC("Alright subject… 134 please step into the bio-link system in front of you.",4));
        yield return new WaitForSeconds(5f);
        AudioManager.Ins.PlaySound(8,5);
        podDoor1.GetComponent<Animator>().Play("Open");
        CamSequencer.GetComponent<Animator>().Play("IDLE");
        DataManager.Ins.noCrouch = false;
        yield return new WaitForSeconds(.5f);
        movement.DOColor(new Color(1, 1, 1, 1), .5f);
        podEntryBlocker.GetComponent<Collider>().enabled = false;
        Player.GetComponent<MFPP.Player>().Movement.AllowMovement = true;
        AudioManager.Ins.PlaySound(2,2,2);
        yield return new WaitForSeconds(2f);
        movement.DOColor(new Color(1, 1, 1, 0), .5f).OnComplete((() =>
        {
            Destroy(movement);
        }));
    }

    /// <summary>
    /// The pod sequence, measured from PodEnter: six collar captions run from 3 to 38.5 seconds.
    /// The player is then turned back and the exit door opens at 41 seconds. Control returns at 43
    /// seconds.
    /// </summary>
    private IEnumerator AllBoundCollar()
    {
        AudioManager.Ins.PlaySound(8,6);
        yield return new WaitForSeconds(2f);
        AudioManager.Ins.PlaySound(8,8);
        PodSequence.GetComponent<Animator>().Play("Play");
        CamSequencer.GetComponent<Animator>().Play("CollarSeq");
        podDoor1.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(1f);
        AudioManager.Ins.PlaySound(1,1,3);
        // Each caption here lasts 2 to 4 seconds, while each wait is 5.5 to 6 seconds, so captions
        // never overlap.
        StartCoroutine(TutorialCC("Please remain still while your bio-Link compliance collar is applied.",4));
        yield return new WaitForSeconds(6f);
        AudioManager.Ins.PlaySound(1,2,3);
        StartCoroutine(TutorialCC("Downloading biological history.",3));
        yield return new WaitForSeconds(6.0f);
        AudioManager.Ins.PlaySound(1,7,3);
        StartCoroutine(TutorialCC("Installing Euthanization module.",3));
        yield return new WaitForSeconds(6.0f);
        AudioManager.Ins.PlaySound(1,3,3);
        StartCoroutine(TutorialCC("Calibration.",2));
        yield return new WaitForSeconds(6f);
        AudioManager.Ins.PlaySound(1,5,3);
        StartCoroutine(TutorialCC("All systems nominal.", 3 ));
        yield return new WaitForSeconds(6f);
        AudioManager.Ins.PlaySound(1,4,3);
        StartCoroutine(TutorialCC("Collar diagnostic complete.",3));
        yield return new WaitForSeconds(5.5f);
        AudioManager.Ins.PlaySound(1,6,3);
        StartCoroutine(TutorialCC("Thank you. You are free to exit.",4));
        // The blockers swap here: the pod entrance closes behind the player and the exit becomes
        // walkable.
        podEntryBlocker.GetComponent<Collider>().enabled = true;
        podExitBlocker.GetComponent<Collider>().enabled = false;
        // The camera goes back under the player, and then both rotations tween over 2 seconds, so
        // the view faces the exit door that opens 2.5 seconds later.
        mainCam.transform.parent = Player.transform;
        Player.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 2, RotateMode.Fast);
        mainCam.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 2, RotateMode.Fast);
        yield return new WaitForSeconds(2.5f);
        AudioManager.Ins.PlaySound(8,5);
        podDoor2.GetComponent<Animator>().Play("Open");
        yield return new WaitForSeconds(2f);
        CamSequencer.GetComponent<Animator>().Play("IDLE");
        // At 43 seconds the player is reset to yaw 180, unpaused, and crouch and camera are
        // unlocked. This undoes what PodEnter set.
        Player.GetComponent<MFPP.Player>().DoReset(0f,180f);
        Player.GetComponent<MFPP.Player>().pauseChar = false;
        DataManager.Ins.camIsLocked = false;
        DataManager.Ins.noCrouch = false;
    }

    /// <summary>
    /// Closes the pod exit behind the player and plays the collar briefing. It then plays the
    /// warning sound at 20.6 seconds. At 25.1 seconds it makes healthChecker usable and shows the
    /// interact hint for about four seconds.
    /// </summary>
    private IEnumerator CollarReset()
    {
        AudioManager.Ins.PlaySound(8,6);
        podDoor2.GetComponent<Animator>().Play("Close");
        AudioManager.Ins.PlaySound(1,3,2);
        // This collider is enabled again, so the player cannot step back into the pod.
        podExitBlocker.GetComponent<Collider>().enabled = true;
        StartCoroutine(TutorialCC("Compliance collar is… successfully applied.",3));
        yield return new WaitForSeconds(4f);
        AudioManager.Ins.PlaySound(1,4,2);
        StartCoroutine(TutorialCC("MB-134. You have been fitted with a bio-link collar and will need to visit an uplink terminal periodically for data collection or you will be removed from testing by automatic injection.",13));
        yield return new WaitForSeconds(13f);  
        AudioManager.Ins.PlaySound(1,5,2);
        StartCoroutine(TutorialCC("If your time limit becomes low. You will hear this sound.",3));
        yield return new WaitForSeconds(3.6f);  
        AudioManager.Ins.PlaySound(0,6,2,true);
        yield return new WaitForSeconds(2f);
        AudioManager.Ins.PlaySound(1,7,2);
        StartCoroutine(TutorialCC("Please use the uplink terminal in front of you.",2.5f));
        yield return new WaitForSeconds(2.5f);
        interact.DOColor(new Color(1, 1, 1, 1), .5f);
        AudioManager.Ins.PlaySound(1,17,2);
        // The scan surface switches to its ready texture at the same moment healthChecker receives
        // its tag and layer index.
        scanMat.SetTexture("_EmissionMap", scanReady);
        healthChecker.tag = "HealthCheck";
        healthChecker.layer = 8;
        yield return new WaitForSeconds(4f);
        interact.DOColor(new Color(1, 1, 1, 0), .5f).OnComplete((() =>
        {
            Destroy(interact);
        }));
    }
    
    /// <summary>
    /// Marks the scan as complete and plays two captions. Four seconds later it sends entryDoor to
    /// Tweener.Ins.OneWay with an upward 2.5 offset over 1.4 seconds. PuzzleRoom later passes the
    /// opposite offset.
    /// </summary>
    private IEnumerator EntryPuzzle()
    {
        scanMat.SetTexture("_EmissionMap", scanComplete);
        yield return new WaitForSeconds(1f);
        AudioManager.Ins.PlaySound(1,8,2);
        StartCoroutine(TutorialCC("Excellent.",2));
        yield return new WaitForSeconds(3f);
        AudioManager.Ins.PlaySound(1,9,2);
        // This caption clears after 2 seconds, one second before the door sound plays.
        StartCoroutine(TutorialCC("Now we need you to perform a simple test before we can move you into the complex.",2));
        yield return new WaitForSeconds(3f);
        AudioManager.Ins.PlaySound(0,10);
        Tweener.Ins.OneWay(entryDoor, new Vector3(0f, 2.5f, 0f), 1.4f);
    }

    /// <summary>
    /// Gives the player 10 seconds. If crouchTrigger is still false after that, it plays a hint
    /// caption and shows and then removes the crouch icon.
    /// </summary>
    private IEnumerator Crouch()
    {
        yield return new WaitForSeconds(10f);
        if (!crouchTrigger)
        {
            AudioManager.Ins.PlaySound(1,11,2);
            StartCoroutine(TutorialCC("[SIGH] .... Crouching might be helpful.",2));
            yield return new WaitForSeconds(1f);
            crouch.DOColor(new Color(1, 1, 1, 1), .5f);
            yield return new WaitForSeconds(4f);
            crouch.DOColor(new Color(1, 1, 1, 0), .5f).OnComplete((() =>
            {
                Destroy(crouch);
            }));
        }
    }
    
    /// <summary>
    /// Reverses the door offset applied in EntryPuzzle, using the same 1.4 second duration, and
    /// points the player to the elevator.
    /// </summary>
    public void PuzzleRoom()
    {
        AudioManager.Ins.PlaySound(0,12);
        Tweener.Ins.OneWay(entryDoor, new Vector3(0f, -2.5f, 0f), 1.4f);
        AudioManager.Ins.PlaySound(1,12,2);
        StartCoroutine(TutorialCC("Please proceed to the elevator panel.",2));
    }

    /// <summary>
    /// Plays the switch-hunt captions at most once per scene load, however many times it is called.
    /// </summary>
    public void TermOn()
    {
        if (!activated)
        {
            AudioManager.Ins.PlaySound(1,10,2);
            AudioManager.Ins.PlaySound(0,16,2);
            StartCoroutine(TutorialCC("Please find the three data switches to activate the elevator panel.",2));
            activated = true;
        }
    }
    
    /// <summary>
    /// Closes the elevator and fixes the camera to CamHelper. It marks the tutorial done in three
    /// places and saves. The ride animation starts at 9 seconds, the screen fades at 18 seconds,
    /// and the scene changes at 21 seconds.
    /// </summary>
    private IEnumerator EnterGame()
    {
        elevatorBlocker.GetComponent<Collider>().enabled = true;        
        mainCam.transform.parent = CamHelper.transform;
        // StaticDataManager is written here and again in LevelJump, so the flag is set whichever
        // way the scene is left.
        StaticDataManager.Ins.tutorialComplete = true;
        yield return new WaitForSeconds(2);
        AudioManager.Ins.PlaySound(0,7);
        TutorialPuzzleManager.Ins.InteractRunner(6);
        yield return new WaitForSeconds(5);
        AudioManager.Ins.PlaySound(1,14,2);
        StartCoroutine(TutorialCC("Onboarding Complete.",2));
        DataManager.Ins.TutorialDone = true;
        yield return new WaitForSeconds(2);
        TutorialSaveSystem.Ins.TutorialComplete();
        AudioManager.Ins.PlaySound(0,15,2);
        CamSequencer.GetComponent<Animator>().Play("EndRide");
        yield return new WaitForSeconds(9);
        InGameUiHandler.Ins.CamFade(true);
        yield return new WaitForSeconds(3);
        LevelJump();
    }

    /// <summary>
    /// Shows the arrival dialogue on the caption text by itself, alternating lines and blanks. The
    /// last line clears at 66.7 seconds after Start. Update stops this coroutine if the intro is
    /// skipped.
    /// </summary>
    private IEnumerator IntroCC()
    {
        yield return new WaitForSeconds(6f);
        cc.text = "This is cargo transport Ahdah on approach...";
        yield return new WaitForSeconds(3f);
        cc.text = null;
        yield return new WaitForSeconds(1f);
        cc.text = "Transport Ahdah this is Kohate complex receiving.";
        yield return new WaitForSeconds(3f);
        cc.text = null;
        yield return new WaitForSeconds(1f);
        cc.text = "We’re seeking a temporary docking pass for the Kohate complex. We have the next subject for facility Bravo.";
        yield return new WaitForSeconds(5f);
        cc.text = null;
        yield return new WaitForSeconds(1f);
        cc.text = "Copy.";
        yield return new WaitForSeconds(1f);
        cc.text = null;
        yield return new WaitForSeconds(4f);
        cc.text = "Temporary docking pass approved. Uploading access codes.";
        yield return new WaitForSeconds(3.5f);
        cc.text = null;
        yield return new WaitForSeconds(.2f);
        cc.text = "You are clear for docking procedure.";
        yield return new WaitForSeconds(1.5f);
        cc.text = null;
        yield return new WaitForSeconds(.5f);
        cc.text = "Copy that.";
        yield return new WaitForSeconds(1f);
        cc.text = null;
        yield return new WaitForSeconds(8.5f);
        cc.text = "We're docked.";
        yield return new WaitForSeconds(1.5f);
        cc.text = null;
        yield return new WaitForSeconds(.5f);
        cc.text = "We're docked?";
        yield return new WaitForSeconds(1.5f);
        cc.text = null;
        yield return new WaitForSeconds(2.5f);
        cc.text = "This is officer 198 finalizing release orders to BioMass Labs.";
        yield return new WaitForSeconds(4f);
        AudioManager.Ins.PlaySound(0,3);
        cc.text = null;
        yield return new WaitForSeconds(1f);
        cc.text = "Shipment 2099";
        yield return new WaitForSeconds(1.5f);
        cc.text = null;
        yield return new WaitForSeconds(2f);
        cc.text = "Copy. Releasing the prisoner now.";
        yield return new WaitForSeconds(3f);
        cc.text = null;
        yield return new WaitForSeconds(3f);
        cc.text = "Alright trash. Get up.";
        yield return new WaitForSeconds(2f);
        cc.text = null;
        yield return new WaitForSeconds(2f);
        cc.text = "You aren’t our problem anymore.";
        yield return new WaitForSeconds(2f);
        cc.text = null;
    }

    /// <summary>
    /// Shows one caption and clears it after the given seconds. The clear does not check what is
    /// displayed, so if a newer caption starts before an older one expires, the older call blanks
    /// the newer text early.
    /// </summary>
    private IEnumerator TutorialCC(string content, float time)
    {
        cc.text = content;
        yield return new WaitForSeconds(time);
        cc.text = null;
    }

    /// <summary>
    /// Re-opens the elevator collider 4 seconds after HallEnter starts this.
    /// </summary>
    private IEnumerator ElevatorDespawn()
    {
        yield return new WaitForSeconds(4f);
        elevatorBlocker.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Moves the player onto the pod spot and locks input, crouch and camera. It then starts the
    /// collar sequence. AllBoundCollar releases all of these locks at its end.
    /// </summary>
    public void PodEnter()
    {
        DataManager.Ins.noCrouch = true;
        Player.GetComponent<MFPP.Player>().pauseChar = true;
        DataManager.Ins.camIsLocked = true;
        mainCam.transform.DOLocalRotate(new Vector3(0f,0f,0f),1f,RotateMode.Fast);
        // Only x and z are taken from PodSeqHolder, so the player keeps their current height.
        Player.transform.DOMove(new Vector3(PodSeqHolder.position.x,Player.transform.position.y,PodSeqHolder.position.z),1f);
        // While crouching, the camera is also moved 2 units above the player's height at the pod
        // spot over the same second.
        if (Player.GetComponent<MFPP.Player>().IsCrouching)
        {
            mainCam.transform.DOMove(new Vector3(PodSeqHolder.position.x,Player.transform.position.y + 2,PodSeqHolder.position.z),1f);
        }
        // The camera is handed to CamHelper only after the one-second turn to yaw 180 completes,
        // and the settled position is recorded then.
        Player.transform.DORotate(new Vector3(0f,180f,0f),1f, RotateMode.Fast).OnComplete((() =>
        {
            mainCam.transform.parent = CamHelper.transform;
            oldPlayerPos = Player.transform.position;
        }));
        // Destroying the trigger object keeps PodEnter from starting the collar sequence a second
        // time through it.
        Destroy(podTrigger);
        StartCoroutine("AllBoundCollar");
    }

    private void BagDestroy()
    {
        Destroy(wipe);
    }

    /// <summary>
    /// As an iterator, this does nothing unless the caller runs it with StartCoroutine. It then
    /// waits 2 seconds before the elevator caption.
    /// </summary>
    public IEnumerator ElevatorInteract()
    {
        yield return new WaitForSeconds(2f);
        AudioManager.Ins.PlaySound(1,13,2);
        StartCoroutine(TutorialCC("Please enter the elevator to begin testing.",3));
    }

    public void HallEnter()
    {
        StartCoroutine("ElevatorDespawn");
    }

    /// <summary>
    /// Loads the scene by name. Unity requires the scene to be included in the build's scene list.
    /// </summary>
    public void LevelJump()
    {
        StaticDataManager.Ins.tutorialComplete = true;
        SceneManager.LoadScene("LoadMain");
    }


    /// <summary>
    /// Watches for any key or mouse button only while noSkip is false. The first press stops both
    /// intro coroutines and starts TutorialSkip once. Setting noSkip first keeps the skip from
    /// starting again on later frames.
    /// </summary>
    private void Update()
    {
        if (!noSkip)
        {
            if (Input.anyKeyDown)
            {
                noSkip = true;
                StopCoroutine("TutorialStart");
                StopCoroutine("IntroCC");
                StartCoroutine("TutorialSkip");
            }
        }
    }
}
