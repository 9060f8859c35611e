using UnityEngine;

/// <summary>
/// Room 4: five wheels of ten steps (0 to 9, 36 degrees each, wrapping as FinalDoors' wheels do);
/// the room is complete when they show answer.
/// </summary>
public class Puzzle4Controller : MonoBehaviour
{
    public static Puzzle4Controller Ins;

    public Transform[] wheels = new Transform[5];
    public int[] answer = new int[5];

    int[] wheelVal = new int[5];

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// wheel is 1 to 5.
    /// </summary>
    public void WheelRotation(int wheel)
    {
        Tweener.Ins.RotationRel(wheels[wheel - 1], new Vector3(0f, 0f, 36f), 0.4f, true, 0);
        wheelVal[wheel - 1] = (wheelVal[wheel - 1] + 1) % 10;

        for (int i = 0; i < 5; i++)
        {
            if (wheelVal[i] != answer[i])
            {
                return;
            }
        }
        DoorControllerPuzzle.Ins.RoomComplete(4);
    }
}
