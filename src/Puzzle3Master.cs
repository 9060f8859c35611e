using UnityEngine;

/// <summary>
/// Room 3: pieces step across a board of size by size cells (cell = local position / step); the
/// room is complete when every piece stands on its target cell while the core spins.
/// </summary>
public class Puzzle3Master : MonoBehaviour
{
    public static Puzzle3Master Ins;

    public Transform core;
    public float coreSpeed = 90f;
    public Transform[] pieces;
    public Vector2[] targets;
    public int size = 5;
    public float step = 1f;

    public bool _rotateCore;

    int[] cellX;
    int[] cellY;

    void Awake()
    {
        Ins = this;
        cellX = new int[pieces.Length];
        cellY = new int[pieces.Length];
        for (int i = 0; i < pieces.Length; i++)
        {
            cellX[i] = Mathf.RoundToInt(pieces[i].localPosition.x / step);
            cellY[i] = Mathf.RoundToInt(pieces[i].localPosition.y / step);
        }
    }

    public void RotateCore(bool on)
    {
        _rotateCore = on;
        Check();
    }

    /// <summary>
    /// direction: 1 left, 2 right, 3 up, 4 down. A step off the board is refused.
    /// </summary>
    public void MovePiece(Transform piece, int direction)
    {
        int i = System.Array.IndexOf(pieces, piece);
        int dx = direction == 1 ? -1 : direction == 2 ? 1 : 0;
        int dy = direction == 3 ? 1 : direction == 4 ? -1 : 0;
        if (i < 0 || cellX[i] + dx < 0 || cellX[i] + dx >= size || cellY[i] + dy < 0 || cellY[i] + dy >= size)
        {
            AudioManager.Ins.PlaySound(0, 0, 0, false);
            return;
        }
        AudioManager.Ins.PlaySound(0, 23, 0, false);
        cellX[i] += dx;
        cellY[i] += dy;
        Tweener.Ins.OneWay(piece, new Vector3(dx * step, dy * step, 0f), 0.3f, 0, true);
        Check();
    }

    void Check()
    {
        if (!_rotateCore)
        {
            return;
        }
        for (int i = 0; i < pieces.Length; i++)
        {
            if (cellX[i] != (int)targets[i].x || cellY[i] != (int)targets[i].y)
            {
                return;
            }
        }
        DoorControllerPuzzle.Ins.RoomComplete(3);
    }

    void Update()
    {
        if (_rotateCore)
        {
            core.Rotate(0f, coreSpeed * Time.deltaTime, 0f);
        }
    }
}
