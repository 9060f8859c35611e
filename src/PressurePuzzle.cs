using UnityEngine;

/// <summary>
/// Four valves, each turned once, bring the pressure up; then the three switches set to answer
/// (each has positions steps round a full turn) open the pressure door.
/// </summary>
public class PressurePuzzle : MonoBehaviour
{
    public static PressurePuzzle Ins;

    public Transform[] valves = new Transform[4];
    public Transform[] switches = new Transform[3];
    public int[] answer = new int[3];
    public int positions = 4;
    /// <summary>
    /// Shown while the pressure is up.
    /// </summary>
    public GameObject pressureLight;
    public GameObject door;

    int[] switchPos = new int[3];

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// n is 1 to 4; a valve already turned stays as it is.
    /// </summary>
    public void ValveCheck(int n)
    {
        switch (n)
        {
            case 1:
                if (DataManager.Ins.valve1Turn) return;
                DataManager.Ins.valve1Turn = true;
                break;
            case 2:
                if (DataManager.Ins.valve2Turn) return;
                DataManager.Ins.valve2Turn = true;
                break;
            case 3:
                if (DataManager.Ins.valve3Turn) return;
                DataManager.Ins.valve3Turn = true;
                break;
            case 4:
                if (DataManager.Ins.valve4Turn) return;
                DataManager.Ins.valve4Turn = true;
                break;
        }
        Tweener.Ins.RotationRel(valves[n - 1], new Vector3(0f, 0f, 90f), 1f, true, 0);
        if (PressureUp())
        {
            pressureLight.SetActive(true);
            Check();
        }
    }

    /// <summary>
    /// n is 1 to 3 (SwitchLeft, SwitchMid, SwitchRight).
    /// </summary>
    public void SwitchRotate(int n)
    {
        if (DataManager.Ins.pressureSolved)
        {
            AudioManager.Ins.PlaySound(4, 14, 0, false);
            return;
        }
        AudioManager.Ins.PlaySound(0, 2, 0, false);
        switchPos[n - 1] = (switchPos[n - 1] + 1) % positions;
        Tweener.Ins.RotationRel(switches[n - 1], new Vector3(0f, 0f, 360f / positions), 0.4f, true, 0);
        Check();
    }

    void Check()
    {
        if (PressureUp() && switchPos[0] == answer[0] && switchPos[1] == answer[1] && switchPos[2] == answer[2])
        {
            DataManager.Ins.pressureSolved = true;
            AudioManager.Ins.PlaySound(4, 16, 0, false);
            door.GetComponent<Animator>().Play("Open");
        }
    }

    bool PressureUp()
    {
        return DataManager.Ins.valve1Turn && DataManager.Ins.valve2Turn && DataManager.Ins.valve3Turn && DataManager.Ins.valve4Turn;
    }

    /// <summary>
    /// After a load, silently: n 1 to 4 shows that valve turned, 5 the pressure up.
    /// </summary>
    public void LoadValveData(int n)
    {
        if (n == 5)
        {
            pressureLight.SetActive(true);
        }
        else
        {
            valves[n - 1].Rotate(0f, 0f, 90f);
        }
    }

    /// <summary>
    /// After a load: the switches stand at answer and the door is open.
    /// </summary>
    public void LoadData()
    {
        for (int i = 0; i < 3; i++)
        {
            switchPos[i] = answer[i];
            switches[i].Rotate(0f, 0f, 360f / positions * answer[i]);
        }
        door.GetComponent<Animator>().Play("Open");
    }
}
