/*
 * Shows a loading screen for the scene index set in the inspector. Awake records the index in
 * DataManager, picks one of six tip texts at random and starts a coroutine that waits one second,
 * then loads the scene asynchronously. Meanwhile Update spins the Spin image.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScript : MonoBehaviour
{


    [SerializeField]
    private int scene;

    [SerializeField]
    private Image Spin;

    [SerializeField]
    private Text loadMess;

    private int messageChoice;

   

    private void Awake()
    {
        StartCoroutine(LoadNewScene());
        DataManager.Ins.scene = scene;

        // With int arguments Random.Range excludes the upper bound, so this gives 1 to 6, one per
        // case below.
        messageChoice = Random.Range(1, 7);

        switch(messageChoice)
        {
            case 1:

                loadMess.text = "You will lose your sAved progress if you stArt A new game.";

                break;

            case 2:

                loadMess.text = "Listen for your proximity AlArm.";

                break;

            case 3:

                loadMess.text = "Be mindful. PleAse recycle your prisoner.";

                break;

            case 4:

                loadMess.text = "If it sees you, you won't be Able to use A hiding spot.";

                break;

            case 5:

                loadMess.text = "Bio reAd stations also sAve your progress.";

                break;

            case 6:

                loadMess.text = "You cAn re-bind keys At Any time.";

                break;

        }


    }

    void Update()
    {
        // -1 on z, times deltaTime times 60, turns the image 60 degrees clockwise per second
        // whatever the frame rate.
        Spin.transform.Rotate(new Vector3(0f,0f,-1f) * Time.deltaTime * 60f);
        
    }


    private IEnumerator LoadNewScene()
    {

        yield return new WaitForSeconds(1f);

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);

        // Yields once per frame until loading is done; the new scene then replaces this one.
        while (!async.isDone)
        {

            yield return null;

        }

    }


}
