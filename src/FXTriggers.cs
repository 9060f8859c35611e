/*
 * Randomly plays a vent's particle effect and sound when this object enters an FXJump trigger,
 * then blocks further attempts until a random cooldown coroutine clears both flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FXTriggers : MonoBehaviour
{
    private bool canFire;
    private bool hasRolled;
    private int willFire;

    // Start is called before the first frame update
    void Start()
    {
        canFire = true;
        hasRolled = false;
    }

    IEnumerator TriggerWait()
    {
        // The int overload returns 300 to 899, so the wait is between 300 and 899 seconds.
        yield return new WaitForSeconds(Random.Range(300, 900));       // 5 ~ 15분

        hasRolled = false;
        canFire = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (canFire == true && other.tag == "FXJump")
        {
            canFire = false;

            if (hasRolled == false)
            {
                willFire = Random.Range(0, 100);
                hasRolled = true;
                // A roll of 0–99 fires only at 71–99, roughly a 29% chance; a miss or any other
                // FXJump object still starts the cooldown.
                if (other.name == "Prop_ThinVentJump" && willFire > 70)
                {
                    other.GetComponentInChildren<ParticleSystem>().Play();
                    other.GetComponentInChildren<AudioSource>().Play();
                    StartCoroutine("TriggerWait");
                }
                else
                {
                    StartCoroutine("TriggerWait");
                }
            }
        }
    }
}
