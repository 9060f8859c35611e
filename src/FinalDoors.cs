/*
 * Runs the final-area door puzzles and stores their progress in DataManager. One puzzle is a set
 * of dials: TurnWheel advances a dial one digit, and WheelCheck compares all eleven digits either
 * to the saved end sequence (after a purge) or to nokillseq (no purge, and portCount[9] set) to
 * open the purge door. Another puzzle collects four names through PuzzleDoor and opens the testing
 * door when they match DataManager's order. LoadData replays the open state of doors from a saved
 * key, and EndGameJump switches to the ending loader scene. Ins is assigned in Start, so other
 * scripts must not call it before then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class FinalDoors : MonoBehaviour
{
    public static FinalDoors Ins;

    public GameObject cardDoor;
    public GameObject card;
    public GameObject testingDoor;
    public GameObject purgeDoor;
    public GameObject elevatorDoor;

    /// <summary>
    /// A slot is free only while it holds the exact string "empty"; PuzzleDoor fills the slots from
    /// left to right.
    /// </summary>
    public string[] puzzleDoor = new string[4];

    public GameObject[] pwheel;
    private int curVal;
    /// <summary>
    /// One digit from 0 to 9 per dial, matched to pwheel by array index.
    /// </summary>
    public int[] wheelVal = new int[11];
    private int wheelCount;
    public int[] nokillseq;

    void Start()
    {
        Ins = this;
    }
    public void TurnWheel(Transform target)
    {
        AudioManager.Ins.PlaySound(4, 21, 0);
        // Each click adds 36 degrees, a tenth of a turn, so ten clicks bring the dial back to its
        // start, just as the stored digit goes 9 → 0.
        target.DOLocalRotate(new Vector3(0, 0, 36), 0.4f, RotateMode.LocalAxisAdd).SetRelative(true);
        // The dial is found by name, so the clicked transform must have the same name as its
        // pwheel entry.
        foreach (GameObject g in pwheel)
        {
            if (g.name == target.name)
            {
                if (wheelVal[System.Array.IndexOf(pwheel, g)] < 9)
                {
                    wheelVal[System.Array.IndexOf(pwheel, g)] += 1;
                }
                else
                {
                    wheelVal[System.Array.IndexOf(pwheel, g)] = 0;
                }
            }
        }
        WheelCheck();
    }
    private void WheelCheck()
    {
        wheelCount = 0;
        for (int i = 0; i < 11; i++)
        {
            // The purge branch and the no-kill branch exclude each other, so at most one match
            // counts for each index, and wheelCount can reach 11 only at i = 10.
            if (DpurgePuzzle.Ins.haspurged)
            {
                if (wheelVal[i] == DataManager.Ins.endSeq[i])
                {
                    wheelCount++;
                }
            }
            if (!DpurgePuzzle.Ins.haspurged && DataManager.Ins.portCount[9])
            {
                if (wheelVal[i] == nokillseq[i])
                {
                    wheelCount++;
                }
            }

            // The check sits inside the loop, but it passes only once all eleven digits match.
            // Every later turn that leaves them all matching plays the open animation and sound
            // again.
            if (wheelCount == 11)
            {
                DataManager.Ins.pDoorOpen = true;
                purgeDoor.GetComponent<Animator>().Play("Open");
                AudioManager.Ins.PlaySound(10, 14, 7);
                if (!DpurgePuzzle.Ins.haspurged)
                {
                    // Opening through the no-kill sequence without a purge is recorded as the
                    // no-kill outcome.
                    DataManager.Ins.NoKill = true;
                }
            }
        }
        if (wheelCount < 11)
        {
            wheelCount = 0;
        }
    }
    public void LoadData(int key)
    {
        // Key 1 restores the card door and shows the card, key 2 the testing door, key 3 the purge
        // door; any other key does nothing.
        switch (key)
        {
            case 1:
                card.SetActive(true);
                cardDoor.GetComponent<Animator>().Play("Open");
                break;
            case 2:
                testingDoor.GetComponent<Animator>().Play("Open");
                break;
            case 3:
                purgeDoor.GetComponent<Animator>().Play("Open");
                break;
        }
    }
    public void OpenCardDoor()
    {
        // The saved flag guards against consuming the keycard twice.
        if (!DataManager.Ins.cardDoorOpen)
        {
            AudioManager.Ins.PlaySound(17, 16, 2);
            DataManager.Ins.cardDoorOpen = true;
            KeyCardManager.Ins.RemoveCard();
            card.SetActive(true);
            cardDoor.GetComponent<Animator>().Play("Open");
        }
    }
    public void PuzzleDoor(string name)
    {
        if (puzzleDoor[0] == "empty")
        {
            puzzleDoor[0] = name;
        }
        else if (puzzleDoor[1] == "empty")
        {
            puzzleDoor[1] = name;
        }
        else if (puzzleDoor[2] == "empty")
        {
            puzzleDoor[2] = name;
        }
        else if (puzzleDoor[3] == "empty")
        {
            puzzleDoor[3] = name;
        }
        // The check runs only once all four slots are filled. If the order is wrong,
        // PuzzleDoorCheck empties them all so the player starts over.
        if (puzzleDoor[0] != "empty" && puzzleDoor[1] != "empty" && puzzleDoor[2] != "empty" && puzzleDoor[3] != "empty")
        {
            PuzzleDoorCheck();
        }
    }
    private void PuzzleDoorCheck()
    {
        // Comparison is ordered: the same four names in a different order still fail.
        if (puzzleDoor[0] == DataManager.Ins.puzzleComp[0] && puzzleDoor[1] == DataManager.Ins.puzzleComp[1] && puzzleDoor[2] == DataManager.Ins.puzzleComp[2] && puzzleDoor[3] == DataManager.Ins.puzzleComp[3])
        {
            testingDoor.GetComponent<Animator>().Play("Open");
            AudioManager.Ins.PlaySound(10, 13, 7);
            DataManager.Ins.testDoorOpen = true;
        }
        else
        { 
            for (int i = 0; i < puzzleDoor.Length; i++)
            {
                puzzleDoor[i] = "empty";
            }
            AudioManager.Ins.PlaySound(3, 0, 0);
        }
    }
    public void OpenElevator()
    {
        elevatorDoor.GetComponent<Animator>().Play("Open");
        AudioManager.Ins.PlaySound(10, 24, 0);
    }
    public void EndGameJump()
    {
        // The scene index is stored before loading so the ending loader knows which scene to go
        // to.
        DataManager.Ins.scene = 4;
        SceneManager.LoadScene("LoadEnd");
    }
}
