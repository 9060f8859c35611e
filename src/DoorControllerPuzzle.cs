using UnityEngine;

/// <summary>
/// The main door's LED buttons and the four testing rooms' doors. Room n's door button is
/// ObjectHolder.AccessObjects[4 + n]; room n's entry door is roomDoors[n - 1] and its exit doors
/// exitDoors[2n - 2] and exitDoors[2n - 1].
/// </summary>
public class DoorControllerPuzzle : MonoBehaviour
{
    public static DoorControllerPuzzle Ins;

    /// <summary>
    /// The LED buttons in the order they must be powered, and the LED each one lights.
    /// </summary>
    public GameObject[] ledButtons;
    public GameObject[] leds;
    public GameObject mainDoor;

    public GameObject[] roomDoors = new GameObject[4];
    public GameObject[] exitDoors = new GameObject[8];

    /// <summary>
    /// How many LEDs are lit; SaveGame saves it as "ledkey".
    /// </summary>
    public int ledKey;
    public Transform currentbutton;
    /// <summary>
    /// Shared by every room's E button, see InteractController.
    /// </summary>
    public bool Epressed;

    /// <summary>
    /// Names as SteamHandler gives the rooms; FinalDoors' TR buttons are named the same.
    /// </summary>
    string[] roomNames = { "Shurin", "Amada", "Wilrem", "Ark" };

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// currentbutton must be the next button in order: it lights its LED. Any other button darkens
    /// them all and the order starts again.
    /// </summary>
    public void LedPowerOn()
    {
        if (DataManager.Ins.MainDoorPuzzleComplete)
        {
            return;
        }
        if (currentbutton == ledButtons[ledKey].transform)
        {
            leds[ledKey].SetActive(true);
            ledKey++;
            if (ledKey == ledButtons.Length)
            {
                AudioManager.Ins.PlaySound(4, 16, 0, false);
                mainDoor.GetComponent<Animator>().Play("Open");
                DataManager.Ins.MainDoorPuzzleComplete = true;
                // The creature is let out as SaveGame's load does it.
                DataManager.Ins.monsterOut = true;
                PlayerBehavior.Ins.monster.SetActive(true);
                if (DataManager.Ins.casualPlay)
                {
                    ObjectHolder.Ins.AccessObjects[18].GetComponent<MeshRenderer>().enabled = true;
                    PlayerBehavior.Ins.monster.transform.position = new Vector3(110.64f, 61.02f, -28.19f);
                }
            }
        }
        else
        {
            AudioManager.Ins.PlaySound(4, 14, 0, false);
            foreach (GameObject l in leds)
            {
                l.SetActive(false);
            }
            ledKey = 0;
        }
    }

    /// <summary>
    /// After a load: ledKey has been restored; the creature is restored by SaveGame itself.
    /// </summary>
    public void ProgressLoad()
    {
        for (int i = 0; i < ledKey; i++)
        {
            leds[i].SetActive(true);
        }
        if (DataManager.Ins.MainDoorPuzzleComplete)
        {
            mainDoor.GetComponent<Animator>().Play("Open");
        }
    }

    /// <summary>
    /// A room's door button opens that room, one room at a time and only while it is not complete.
    /// </summary>
    public void PuzzleDoorControl(Transform button)
    {
        int room = 0;
        for (int i = 1; i <= 4; i++)
        {
            if (ObjectHolder.Ins.AccessObjects[4 + i].transform == button)
            {
                room = i;
            }
        }
        if (room != 0 && DataManager.Ins.activePuzzle == 0 && !IsComplete(room))
        {
            DataManager.Ins.activePuzzle = room;
            // The same push and layer change SaveGame applies to the button after a load.
            Tweener.Ins.OneWay(button, new Vector3(0f, -0.45f, -0.51f), 0.5f, 1, true);
            button.gameObject.layer = 0;
            AudioManager.Ins.PlaySound(4, 10, 3, false);
            AudioManager.Ins.PlaySound(0, 2, 0, false);
            PuzzleDoorLoad(room);
        }
        else
        {
            AudioManager.Ins.PlaySound(4, 14, 0, false);
        }
    }

    /// <summary>
    /// Reopens the active room; the door is open, so its E button shuts it next. InteractController's
    /// E buttons act for the room in its roomNumber, which nothing else sets.
    /// </summary>
    public void PuzzleDoorLoad(int room)
    {
        OpenDoor(room);
        Epressed = true;
        InteractController.Ins.roomNumber = room;
    }

    public void OpenDoor(int room)
    {
        roomDoors[room - 1].GetComponent<Animator>().Play("Open");
    }

    public void ShutDoor(int room)
    {
        roomDoors[room - 1].GetComponent<Animator>().Play("Close");
    }

    /// <summary>
    /// k is 1 to 8: room n's exit doors are 2n - 1 and 2n.
    /// </summary>
    public void FinishOpen(int k)
    {
        AudioManager.Ins.PlaySound(4, 10, 3, false);
        Loadopen(k);
    }

    public void Loadopen(int k)
    {
        exitDoors[k - 1].GetComponent<Animator>().Play("Open");
    }

    /// <summary>
    /// Called by each room's controller when its puzzle is solved. Shows and destroys what
    /// SaveGame's load does for a completed room.
    /// </summary>
    public void RoomComplete(int room)
    {
        if (IsComplete(room))
        {
            return;
        }
        switch (room)
        {
            case 1:
                DataManager.Ins.PuzzleRoom1Complete = true;
                DataManager.Ins._shurin = true;
                ObjectHolder.Ins.AccessObjects[9].SetActive(true);
                break;
            case 2:
                DataManager.Ins.PuzzleRoom2Complete = true;
                DataManager.Ins._amada = true;
                break;
            case 3:
                DataManager.Ins.PuzzleRoom3Complete = true;
                DataManager.Ins._wilrem = true;
                ObjectHolder.Ins.AccessObjects[10].SetActive(true);
                break;
            case 4:
                DataManager.Ins.PuzzleRoom4Complete = true;
                DataManager.Ins._ark = true;
                ObjectHolder.Ins.AccessObjects[11].SetActive(true);
                break;
        }
        Destroy(ObjectHolder.Ins.AccessObjects[11 + room]);
        // Steam keys 10 to 13 are the rooms' achievements.
        SteamHandler.Ins.ChangeAchievementState(9 + room);
        AudioManager.Ins.PlaySound(4, 16, 0, false);

        // The first free slot, so puzzleComp holds the rooms in the order they were completed.
        int slot = System.Array.IndexOf(DataManager.Ins.puzzleComp, "empty");
        if (slot >= 0)
        {
            DataManager.Ins.puzzleComp[slot] = roomNames[room - 1];
        }
        DataManager.Ins.activePuzzle = 0;
        MasterController.Ins.DoorCheck();
    }

    bool IsComplete(int room)
    {
        return room == 1 ? DataManager.Ins.PuzzleRoom1Complete : room == 2 ? DataManager.Ins.PuzzleRoom2Complete
            : room == 3 ? DataManager.Ins.PuzzleRoom3Complete : DataManager.Ins.PuzzleRoom4Complete;
    }
}
