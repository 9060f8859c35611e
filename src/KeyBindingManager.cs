using UnityEngine;

public enum KeyAction
{
    Use,
    Flashlight,
    NavHelper
}

public enum AxisAction
{
    Use
}

/// <summary>
/// The keys and controller axes bound to the player's actions.
/// </summary>
public static class KeyBindingManager
{
    // By KeyAction: Use E, Flashlight F, NavHelper Q.
    static readonly KeyCode[] keys = { KeyCode.E, KeyCode.F, KeyCode.Q };
    // By AxisAction: the controller's use trigger.
    static readonly string[] axes = { "Use" };

    static int axisFrame = -1;
    static bool axisPassed;
    static float lastAxis;

    public static bool GetKeyDown(KeyAction action)
    {
        return Input.GetKeyDown(keys[(int)action]);
    }

    /// <summary>
    /// True on the frame the axis goes past 0.5. Worked out once per frame, so every caller in
    /// that frame gets the same answer however many ask.
    /// </summary>
    public static bool GetAxisKey(AxisAction action)
    {
        if (axisFrame != Time.frameCount)
        {
            axisFrame = Time.frameCount;
            float value = Input.GetAxis(axes[(int)action]);
            axisPassed = value > 0.5f && lastAxis <= 0.5f;
            lastAxis = value;
        }
        return axisPassed;
    }
}
