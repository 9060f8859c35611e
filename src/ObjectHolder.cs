/*
 * Holds scene object references behind a static Ins that is assigned in Start. AccessObjects[4]
 * starts hidden; OpenDoors shows it and deactivates every flashDoors object.
 */
using UnityEngine;

public class ObjectHolder : MonoBehaviour
{
    public static ObjectHolder Ins;

    public GameObject[] AccessObjects;
    public GameObject[] flashDoors;
    public GameObject[] cubes;
    public GameObject[] cubeDummy;
    public Material[] LightChanges;
    public Light MazeReady;
    // Start is called before the first frame update
    void Start()
    {
        Ins = this;
        // Requires AccessObjects to hold at least five entries, or this throws.
        AccessObjects[4].SetActive(false);


    }

    public void OpenDoors()
    {
        AccessObjects[4].SetActive(true);
        foreach (GameObject o in flashDoors)
        {
            o.SetActive(false);
        }
    }

}
