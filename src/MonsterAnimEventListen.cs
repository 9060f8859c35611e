/*
 * Enables the collider on camHelper and prints a log line whenever ActivateCamCol is called.
 */
using UnityEngine;

public class MonsterAnimEventListen : MonoBehaviour
{
    public Transform camHelper;
    public void ActivateCamCol()
    {
        camHelper.GetComponent<Collider>().enabled = true;
        print("col turn on");
    }
}
