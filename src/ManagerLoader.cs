/*
 * On Start, creates a copy of steamManager and of dataManager when the referenced object has no
 * valid scene, as is the case for a prefab asset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerLoader : MonoBehaviour
{

    [SerializeField]
    public GameObject steamManager;

    public GameObject dataManager;

    void Start()
    {

        if(!steamManager.scene.IsValid())
        {
            Instantiate(steamManager);
        }

        if (!dataManager.scene.IsValid())
        {
            Instantiate(dataManager);
        }
        else if(dataManager.scene.IsValid())
        {
            print("I'm here");
        }
    }


    void Update()
    {
        
    }
}
