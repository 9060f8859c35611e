/*
 * Caps the frame rate at 60 on wake, survives scene loads, and reapplies the cap whenever the
 * limit flag is on and the rate has drifted.
 */
using UnityEngine;

public class FPSlimiter : MonoBehaviour
{
    int target = 60;

    void Awake()
    {
        Application.targetFrameRate = target;
        DontDestroyOnLoad(this);
    }
    private void Update()
    {
        if (DataManager.Ins.limitFPS && Application.targetFrameRate != target)
        {
            Application.targetFrameRate = target;
        }
    }
}
