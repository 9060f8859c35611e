/*
 * Drives this NavMesh agent toward a fixed point at speed 7 and opens the nav puzzle door once it
 * passes three checkpoint triggers in order.
 */
using UnityEngine;
using UnityEngine.AI;

public class Helper : MonoBehaviour
{
    private bool enter1;
    private bool enter2;

    private void Update()
    {
        // The component is looked up and the destination and speed are set again on every frame.
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.destination = new Vector3(0.457f, 1.697f, -4.07f);
        agent.speed = 7f;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Once the door's open state is saved, checkpoints are ignored, so the door is never
        // opened twice.
        if (!DataManager.Ins.navDoorOpen)
        {
            if (other.name == "NavCheck1")
            {
                enter1 = true;
                AudioManager.Ins.PlaySound(6, 8, 2);
            }
            // Checkpoint 2 counts only after 1, and checkpoint 3 only after both. The flags are
            // never cleared, so the order needs to be met only once.
            if (other.name == "NavCheck2" && enter1 == true)
            {
                enter2 = true;
                AudioManager.Ins.PlaySound(6, 8, 2);
            }
            if (other.name == "NavCheck3" && enter1 == true && enter2 == true)
            {
                AudioManager.Ins.PlaySound(6, 8, 2);
                NavPuzzle.Ins.OpenDoor();
                DataManager.Ins.navDoorOpen = true ;
            }
        }
    }
}
