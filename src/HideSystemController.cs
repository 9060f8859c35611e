/*
 * Opens and closes hide-spot doors for the player. HideDoorOpen plays the door's open animation
 * and sound, records it as PrevDoor, and may start a death sequence if the monster catches the
 * player hiding. It then starts DoorTimer, which closes the door after 2.5 s and makes it usable
 * again 2 s later. coStart blocks new openings until then. LoadData finds PrevDoor again by its
 * saved name, and OpenForAttack uses it to open the last door fast.
 */
using UnityEngine;
using System.Collections;

public class HideSystemController : MonoBehaviour
{
    public static HideSystemController Ins;
    public bool open;
    public bool closed;
    private Transform door;
    public Transform PrevDoor;
    public string prevDoorName;
    /// <summary>
    /// True while DoorTimer runs; HideDoorOpen refuses all doors during that time.
    /// </summary>
    private bool coStart;
    /// <summary>
    /// Only ever set to true here, so a death from hiding starts at most once for each instance.
    /// </summary>
    private bool hideDie;
    public GameObject[] Doors;
    

    private void Start()
    {
        closed = true;
        Ins = this;
    }
    /// <summary>
    /// The clicked transform stays on layer 0 for the whole 4.5 s. The animator and the sound are
    /// taken from its grandparent.
    /// </summary>
    IEnumerator DoorTimer()
    {
        door.gameObject.layer = 0;
        yield return new WaitForSeconds(2.5f);
        door.parent.parent.GetComponent<Animator>().Play("Closing");
        switch (door.parent.parent.name)
        {
            case "TS_HideDoor1":
                AudioManager.Ins.PlaySound(0, 4, 0);
                break;
            case "TS_AccessHideDoor1":
                AudioManager.Ins.PlaySound(10, 12, 7);
                break;
            case "TS_MZ3_HideDoor1":
                AudioManager.Ins.PlaySound(10, 2, 7);
                break;
            case "TS_MZ2_HideDoor1":
                AudioManager.Ins.PlaySound(10, 0, 7);
                break;
        }
        closed = true;
        yield return new WaitForSeconds(2f);
        door.gameObject.layer = 8;
        coStart = false;
    }
    /// <summary>
    /// If no entry in Doors has the saved name, PrevDoor stays as it was.
    /// </summary>
    public void LoadData()
    {
        foreach (GameObject g in Doors)
        {
            if (prevDoorName == g.name)
            {
                PrevDoor = g.transform;
            }
        }
    }

    public void HideDoorOpen(Transform key)
    {
        if (coStart == false && InteractController.Ins.monsterCanSee == false)
        {
            door = key;
            door.parent.parent.GetComponent<Animator>().Play("Open");
            PrevDoor = key;
            prevDoorName = key.name;
            // Applies only when the monster is out, a hide check is active and the player is
            // marked as hiding.
            if (DataManager.Ins.monsterOut == true && MonsterChase.Ins.canHideCheck == true && DataManager.Ins.isHiding == true)
            {
                if (DataManager.Ins.playerCrouch == true && hideDie == false)
                {
                    CamManager.Ins.PreDeath(3);     // 몬스터 나옴 / 숨기 종료 / 트리거 : 숨기 & 크라우치
                    hideDie = true;
                }
                // Because the crouch branch sets hideDie first, exactly one of the two PreDeath
                // calls runs.
                if (hideDie == false)
                {
                    CamManager.Ins.PreDeath(4);     // 몬스터 나옴 / 숨기 종료 / 트리거 : 숨기
                    hideDie = true;
                }
            }
            // The sound is chosen by the grandparent's name; unknown names play no sound.
            switch (key.parent.parent.name)
            {
                case "TS_HideDoor1":
                    AudioManager.Ins.PlaySound(10, 3, 0);
                    break;
                case "TS_AccessHideDoor1":
                    AudioManager.Ins.PlaySound(10, 11, 7);
                    break;
                case "TS_MZ3_HideDoor1":
                    AudioManager.Ins.PlaySound(10, 1, 7);
                    break;
                case "TS_MZ2_HideDoor1":
                    AudioManager.Ins.PlaySound(10, 0, 7);
                    break;
            }
            open = true;
            StartCoroutine("DoorTimer");
            coStart = true;
        }
    }
    /// <summary>
    /// PrevDoor must already be set, by HideDoorOpen or LoadData. The animator's speed is set to 2
    /// before the Open animation plays.
    /// </summary>
    public void OpenForAttack()
    {
        PrevDoor.parent.parent.GetComponent<Animator>().speed = 2;
        PrevDoor.parent.parent.GetComponent<Animator>().Play("Open");
    }
}
