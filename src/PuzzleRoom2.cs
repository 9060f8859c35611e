using System.Collections;
using UnityEngine;

/// <summary>
/// Room 2, the maze dial: each turn rotates the maze a quarter. The way out is the sequence of
/// turns in solution (1 right, 2 left); a wrong turn drops the ball into a trap until ResetMaze.
/// </summary>
public class PuzzleRoom2 : MonoBehaviour
{
    public static PuzzleRoom2 Ins;

    public Transform maze;
    public Transform ball;
    public int[] solution;
    /// <summary>
    /// Local offset the ball falls by into the trap.
    /// </summary>
    public Vector3 trapDrop = new Vector3(0f, -0.5f, 0f);
    public float turnTime = 1f;

    public bool canRotate = true;
    public bool mustReset;
    /// <summary>
    /// Set once the maze is solved; room 2's E button opens its door only then.
    /// </summary>
    public bool canLeave;

    int progress;
    Quaternion mazeStart;
    Vector3 ballStart;

    void Awake()
    {
        Ins = this;
        mazeStart = maze.localRotation;
        ballStart = ball.localPosition;
    }

    public void TurnDial(int direction)
    {
        StartCoroutine("Turn", direction);
        if (direction == solution[progress])
        {
            progress++;
            if (progress == solution.Length)
            {
                canLeave = true;
                DoorControllerPuzzle.Ins.RoomComplete(2);
            }
        }
        else
        {
            mustReset = true;
            AudioManager.Ins.PlaySound(3, 0, 0, false);
            Tweener.Ins.OneWay(ball, trapDrop, 0.5f, 0, true);
        }
    }

    /// <summary>
    /// No turn is taken while the maze is still turning.
    /// </summary>
    IEnumerator Turn(int direction)
    {
        canRotate = false;
        Tweener.Ins.RotationRel(maze, new Vector3(0f, 0f, direction == 2 ? 90f : -90f), turnTime, true, 0);
        yield return new WaitForSeconds(turnTime);
        canRotate = true;
    }

    public void ResetMaze()
    {
        maze.localRotation = mazeStart;
        ball.localPosition = ballStart;
        progress = 0;
        mustReset = false;
    }
}
