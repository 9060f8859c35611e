/*
 * On Start, tells the SaveGame component on saveLoad to load saved data.
 */
using UnityEngine;

public class LoadData : MonoBehaviour
{
    public GameObject saveLoad;

    void Start()
    { 
        saveLoad.GetComponent<SaveGame>().LoadData();
    }
}
