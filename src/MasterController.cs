/*
 * Holds the main level's puzzle-lock references. Start sets the door LED material's emission to
 * red; DoorCheck turns it green, moves finalCard to layer 8 and sets allComplete once all four
 * puzzle-room flags are true. ActionTime calls a method of this class by name after a delay, for
 * example ControlRelease, which turns the player's first-person controller back on.
 */
using UnityEngine;

public class MasterController : MonoBehaviour
{

    public static MasterController Ins;

    public Transform Player;



    public GameObject Puzzle1SpinUp;
    public GameObject Puzzle2SpinUp;
    public GameObject Puzzle3SpinUp;
    public GameObject Puzzle4SpinUp;

    public Material doorPuzzlelockLED;

    public GameObject finalCard;

    /// <summary>
    /// Components above 1 give an HDR emission brighter than plain red or green.
    /// </summary>
    Color red = new Color(2.4335f, 0.0509f, 0f);
    Color green = new Color(0f, 2.4335f, 0.2064f);


    void Start()
    {
        doorPuzzlelockLED.EnableKeyword("_EMISSION");
        doorPuzzlelockLED.SetColor("_EmissionColor", red);
    }

    void Awake()
    {
        Ins = this;
    }

    public void ActionTime(string InvokeKey, float tSec)
    {

        Invoke(InvokeKey, tSec);
    }
    
    public void DoorCheck()
    {
        if(DataManager.Ins.PuzzleRoom1Complete && DataManager.Ins.PuzzleRoom2Complete && DataManager.Ins.PuzzleRoom3Complete && DataManager.Ins.PuzzleRoom4Complete)
        {
            doorPuzzlelockLED.EnableKeyword("_EMISSION");
            doorPuzzlelockLED.SetColor("_EmissionColor", green);

            finalCard.layer = 8;
            DataManager.Ins.allComplete = true;
        }
    }

    void ControlRelease()
    {
        Player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
    }
   
}
