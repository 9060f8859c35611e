using UnityEngine;

/// <summary>
/// Room 1: each block slides between its two places; the room is complete when every block stands
/// where pattern says (true: moved by slide from its start, false: at its start).
/// </summary>
public class PuzzleOneManager : MonoBehaviour
{
    public static PuzzleOneManager Ins;

    public GameObject[] blocks;
    public bool[] pattern;
    /// <summary>
    /// Local offset from a block's start to its other place.
    /// </summary>
    public Vector3 slide = new Vector3(0f, 0f, 1f);

    bool[] moved;

    void Awake()
    {
        Ins = this;
        moved = new bool[blocks.Length];
    }

    public void Interact(Transform block)
    {
        int i = System.Array.IndexOf(blocks, block.gameObject);
        if (i < 0 || DataManager.Ins.PuzzleRoom1Complete)
        {
            AudioManager.Ins.PlaySound(0, 0, 0, false);
            return;
        }
        AudioManager.Ins.PlaySound(0, 23, 0, false);
        Tweener.Ins.OneWay(block, moved[i] ? -slide : slide, 0.5f, 0, true);
        moved[i] = !moved[i];

        for (int b = 0; b < blocks.Length; b++)
        {
            if (moved[b] != pattern[b])
            {
                return;
            }
        }
        DoorControllerPuzzle.Ins.RoomComplete(1);
    }
}
