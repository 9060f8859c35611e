using UnityEngine;

/// <summary>
/// The player's camera at a death: PreDeath locks the player and hands on to the creature's kill.
/// </summary>
public class CamManager : MonoBehaviour
{
    public static CamManager Ins;
    public GameObject gameCam;
    // Moved by the kill animation; MonsterChase parents the camera to it for a hiding-spot kill.
    public Transform CamHelper;
    public bool hideKill;
    // Set by TwitchInGame's scare while it turns the player round.
    public bool jumpturn;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 1 seen while facing the creature, 2 caught from behind, 3 leaving a hiding spot crouched,
    /// 4 leaving it standing.
    /// </summary>
    public void PreDeath(int key)
    {
        PlayerBehavior.Ins.Lock();
        switch (key)
        {
            case 1:
                MonsterChase.Ins.Attack(1);
                break;
            case 2:
                MonsterChase.Ins.JumpScare(1);
                break;
            case 3:
                MonsterChase.Ins.HideAttack(1);
                break;
            case 4:
                MonsterChase.Ins.HideAttack(2);
                break;
        }
    }

    private void Update()
    {
        // The turn is over once the scare gives the player back control.
        if (jumpturn && !PlayerBehavior.Ins.GetComponent<MFPP.Player>().pauseChar)
        {
            jumpturn = false;
        }
    }

    private void LateUpdate()
    {
        // Once parented to CamHelper the camera settles onto it and rides the kill animation.
        if (hideKill)
        {
            gameCam.transform.localPosition = Vector3.Lerp(gameCam.transform.localPosition, Vector3.zero, 10 * Time.deltaTime);
            gameCam.transform.localRotation = Quaternion.Slerp(gameCam.transform.localRotation, Quaternion.identity, 10 * Time.deltaTime);
        }
    }
}
