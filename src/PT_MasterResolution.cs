/*
 * Sets a fixed windowed resolution from inspector values when the object wakes.
 */
using UnityEngine;

public class PT_MasterResolution : MonoBehaviour
{
    [Header("Values")]
    public int appWidth;
    public int appHeight;

    private void Awake()
    {
        Screen.SetResolution(appWidth, appHeight, false);
    }
}
