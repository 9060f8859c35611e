/*
 * Each press on a listed wheel turns it a tenth of a circle and steps its value; when every
 * wheel's value equals code at the same index, the achievement flag and Steam key 20 are set and
 * the secret door opens, after which turns are ignored.
 */
using UnityEngine;

/// <summary>
/// The easter egg: wheels of ten steps (0 to 9, wrapping); set to code they open the secret.
/// </summary>
public class EasterEggManager : MonoBehaviour
{
    public static EasterEggManager Ins;

    public GameObject[] wheels;
    public int[] code;
    public GameObject secretDoor;

    int[] wheelVal;

    void Awake()
    {
        Ins = this;
        // All wheels start at 0, and code needs at least as many entries as wheels.
        wheelVal = new int[wheels.Length];
    }

    public void TurnWheel(Transform wheel)
    {
        int i = System.Array.IndexOf(wheels, wheel.gameObject);
        if (i < 0 || DataManager.Ins._EEdev)
        {
            return;
        }
        AudioManager.Ins.PlaySound(4, 21, 0, false);
        Tweener.Ins.RotationRel(wheel, new Vector3(0f, 0f, 36f), 0.4f, true, 0);
        // Wraps the value, so 9 steps to 0, matching 36 degrees times ten making a full turn.
        wheelVal[i] = (wheelVal[i] + 1) % 10;
        for (int w = 0; w < wheels.Length; w++)
        {
            if (wheelVal[w] != code[w])
            {
                return;
            }
        }
        DataManager.Ins._EEdev = true;
        SteamHandler.Ins.ChangeAchievementState(20);
        AudioManager.Ins.PlaySound(4, 16, 0, false);
        secretDoor.GetComponent<Animator>().Play("Open");
    }

    public void DataLoad()
    {
        secretDoor.GetComponent<Animator>().Play("Open");
    }
}
