/*
 * Tweens navDoor to world Y 15.383 over two seconds; OpenDoor also plays a sound, while OpenDoorNS
 * is silent.
 */
using DG.Tweening;
using UnityEngine;

public class NavPuzzle : MonoBehaviour
{
    public static NavPuzzle Ins;
    private void Start()
    {
        // Ins is set in Start, so other scripts cannot use it during their Awake.
        Ins = this;
    }
    public GameObject navDoor;
    public void OpenDoor()
    {
        AudioManager.Ins.PlaySound(4, 16, 0, false);
        navDoor.transform.DOMoveY(15.383f, 2);
    }
    public void OpenDoorNS()
    {
        navDoor.transform.DOMoveY(15.383f, 2);
    }
}
