using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The purge buttons: each goes in once; with all of them in the creature is purged and the purge
/// screen shows endSeq, the code FinalDoors' wheels then take.
/// </summary>
public class DpurgePuzzle : MonoBehaviour
{
    public static DpurgePuzzle Ins;

    public GameObject[] buttons;
    public Text purgeScreen;

    public bool haspurged;
    int pushed;

    void Awake()
    {
        Ins = this;
    }

    public void Purge(Transform button)
    {
        if (System.Array.IndexOf(buttons, button.gameObject) < 0)
        {
            return;
        }
        AudioManager.Ins.PlaySound(0, 10, 7, false);
        Tweener.Ins.OneWay(button, new Vector3(0f, 0f, -0.1f), 0.5f, 1, true);
        // With its collider off the button takes no more presses, so each counts once.
        button.GetComponent<Collider>().enabled = false;
        pushed++;
        if (pushed == buttons.Length)
        {
            haspurged = true;
            AudioManager.Ins.PlaySound(4, 16, 0, false);
            PlayerBehavior.Ins.monster.SetActive(false);
            DataManager.Ins.monsterOut = false;
            purgeScreen.text = string.Join("", DataManager.Ins.endSeq);
        }
    }
}
