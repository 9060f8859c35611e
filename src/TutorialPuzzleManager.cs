using UnityEngine;

/// <summary>
/// The tutorial's test room: the panel's power, the medium and hard slider puzzles, the data
/// switches and the doors that InteractControllerTut and TutorialManager run by step.
/// </summary>
public class TutorialPuzzleManager : MonoBehaviour
{
    public static TutorialPuzzleManager Ins;

    public GameObject panelScreen;
    public GameObject[] medSliders;
    public Vector3 medSlide = new Vector3(0f, 0f, 0.5f);
    public GameObject medUnlock;
    public GameObject[] hardSliders;
    public Vector3 hardSlide = new Vector3(0f, 0f, 0.5f);
    public GameObject hardUnlock;
    public GameObject[] dataSwitches;
    /// <summary>
    /// Made usable (layer 8) once every data switch is on.
    /// </summary>
    public GameObject elevatorPanel;

    public GameObject boxAccessDoor;
    public GameObject tunnelAccessDoor;
    public GameObject hallEntryDoor;
    public GameObject elevator;
    public GameObject egDoor;

    bool powered;
    int medCount;
    int hardCount;
    int dataCount;

    void Awake()
    {
        Ins = this;
    }

    public void PowerOn()
    {
        powered = true;
        panelScreen.SetActive(true);
        TutorialManager.Ins.TermOn();
    }

    public void PuzzleMed(GameObject slider)
    {
        if (Slide(slider, medSliders, medSlide) && ++medCount == medSliders.Length)
        {
            medUnlock.layer = 8;
        }
    }

    public void PuzzleHard(GameObject slider)
    {
        if (Slide(slider, hardSliders, hardSlide) && ++hardCount == hardSliders.Length)
        {
            hardUnlock.layer = 8;
        }
    }

    /// <summary>
    /// A slider of the powered panel slides to its other end once and is then off the interact
    /// layer.
    /// </summary>
    bool Slide(GameObject slider, GameObject[] puzzle, Vector3 offset)
    {
        if (!powered || System.Array.IndexOf(puzzle, slider) < 0)
        {
            AudioManager.Ins.PlaySound(0, 0, 0, false);
            return false;
        }
        AudioManager.Ins.PlaySound(0, 23, 0, false);
        Tweener.Ins.OneWay(slider.transform, offset, 0.5f, 0, true);
        slider.layer = 0;
        return true;
    }

    /// <summary>
    /// index is the switch's place in dataSwitches; InteractControllerTut takes the switch off the
    /// interact layer, so each counts once.
    /// </summary>
    public void DataFlip(int index)
    {
        if (index < 0)
        {
            return;
        }
        AudioManager.Ins.PlaySound(0, 15, 0, false);
        dataSwitches[index].GetComponent<Animator>().Play("Play");
        if (++dataCount == dataSwitches.Length)
        {
            elevatorPanel.layer = 8;
            TutorialManager.Ins.StartCoroutine("ElevatorInteract");
        }
    }

    /// <summary>
    /// 2 the box access door, 3 the tunnel access door, 4 the hall entry door, 6 the elevator ride,
    /// 7 the door the two EG switches unlock. Each door opens once.
    /// </summary>
    public void InteractRunner(int step)
    {
        switch (step)
        {
            case 2:
                OpenOnce(boxAccessDoor);
                break;
            case 3:
                OpenOnce(tunnelAccessDoor);
                break;
            case 4:
                OpenOnce(hallEntryDoor);
                break;
            case 6:
                elevator.GetComponent<Animator>().Play("Move");
                break;
            case 7:
                OpenOnce(egDoor);
                break;
        }
    }

    void OpenOnce(GameObject door)
    {
        AudioManager.Ins.PlaySound(8, 5, 0, false);
        door.GetComponent<Animator>().Play("Open");
        door.layer = 0;
    }
}
