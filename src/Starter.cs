/*
 * Sets up the scene opening. With a save under "Elog", LoadStart calls CamFade(false) and moves
 * the tutorial door up at once. Without one, PlayerEntry calls CamFade(false) and, unless the main
 * door puzzle is done, waits, tweens the door up and plays two sounds. Twitch chat is then enabled
 * when connected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using JsonFx.Json;
using AbilityReferences;
using CI.QuickSave;

public class Starter : MonoBehaviour {

    public GameObject TutDoor;

	// Use this for initialization
	void Start () {
        if (QuickSaveRoot.Exists("Elog"))
        {
            LoadStart();
        }
        else
        {
            // The coroutine is started by its name string, so renaming PlayerEntry breaks this
            // call.
            StartCoroutine("PlayerEntry");
        }

        if(StaticDataManager.Ins.twitchConnected)
        {
            GetComponent<UniTwitchEngine.PT_TwitchChat>().enabled = true;
            GetComponent<UniTwitchEngine.PT_TwitchChat>().ManualCheck();
        }
	}

    IEnumerator PlayerEntry()
    {
        InGameUiHandler.Ins.CamFade(false);
        if (!DataManager.Ins.MainDoorPuzzleComplete)
        {
            yield return new WaitForSeconds(3.0f);
            Tweener.Ins.OneWay(TutDoor.transform, new Vector3(0.0f, 2.5f, 0.0f), 2.0f, 0, true);
            AudioManager.Ins.PlaySound(10, 9, 0, false);
            yield return new WaitForSeconds(5.0f);
            AudioManager.Ins.PlaySound(10, 9, 2, false);
        }
    }

    void LoadStart()
    {
        InGameUiHandler.Ins.CamFade(false);
        // Moves the door instantly by the same 2.5-unit vector that PlayerEntry passes to the
        // tween.
        TutDoor.transform.Translate(new Vector3(0.0f, 2.5f, 0.0f));
    }
}
