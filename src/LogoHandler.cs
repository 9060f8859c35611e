/*
 * Plays the logo scene and moves on to the title scene after nine seconds or at the first key
 * press.
 */
using Assets.Scripts.Environment.Misc.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoHandler : MonoBehaviour
{
    bool skip;

    void Start()
    {
        skip = false;
        StartCoroutine("ContinueToTitle");
    }

    IEnumerator ContinueToTitle()
    {
        yield return new WaitForSeconds(9);

        SceneManager.LoadScene("title");
    }

    void Update()
    {
        if(Input.anyKey && skip == false)
        {
            // skip stops a held key from loading the title again on later frames before the switch
            // happens.
            skip = true;
            GetComponent<AudioSource>().Stop();
            // Stopping by string only works for a coroutine started by string, as Start does.
            StopCoroutine("ContinueToTitle");
            SceneManager.LoadScene("title");
        }
    }
}
