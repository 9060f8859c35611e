/*
 * Shows one message in the assigned text when the object starts, then a coroutine replaces it with
 * a second message four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FuckyouCoroutineThing : MonoBehaviour
{

    public Text fuckyou;

    private void Start()
    {
        StartCoroutine("Fuck");
    }

    IEnumerator Fuck()
    {

        fuckyou.text = "fuck this shit";

        yield return new WaitForSeconds(4);

        fuckyou.text = "naw we good";


    }
}
