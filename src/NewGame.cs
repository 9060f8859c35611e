/*
 * Starts a new game from the menu, deleting the raw save "Elog.sd" and loading "LoadTut" when
 * StaticDataManager.Ins.tutorialComplete is false or "LoadMain" when it is true. If the QuickSave
 * root "Elog" exists, NewGameCheck and NewGameCheckCas first open a confirmation panel and record
 * the chosen mode in casualcheck. NewWarnGame then acts on that choice, and CancelPanel backs out.
 * Without an existing root, the check methods skip the panel and delete and load directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CI.QuickSave;
public class NewGame: MonoBehaviour
{




    [SerializeField]
    private GameObject panel;
    public Button newWarning;
    public Button NewGameButton;

    /// <summary>
    /// Carries the mode choice across the confirmation panel: NewGameCheck sets it false,
    /// NewGameCheckCas sets it true, NewWarnGame reads it, and CancelPanel clears it.
    /// </summary>
    bool casualcheck;




    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void NewWarnGame()
    {
        if(!StaticDataManager.Ins.tutorialComplete)
        {
            if(casualcheck)
            {
                // casualPlay is only ever raised here; with casualcheck false, the existing
                // DataManager value is left as it was.
                DataManager.Ins.casualPlay = true;
            }
            QuickSaveRaw.Delete("Elog.sd");
            SceneManager.LoadScene("LoadTut");
        }
        else
        {
            if (casualcheck)
            {
                DataManager.Ins.casualPlay = true;
            }
            QuickSaveRaw.Delete("Elog.sd");
            SceneManager.LoadScene("LoadMain");
        }

    }

    public void CancelPanel()
    {
        panel.SetActive(false);
        // Selecting NewGameButton puts UI focus back on the menu once the panel is hidden, so
        // keyboard or controller navigation continues from there.
        NewGameButton.Select();
        casualcheck = false;


    }

    public void NewGameCheck()
    {
        // The root-level check on "Elog" decides whether the confirmation panel appears before
        // anything is deleted.
        if(QuickSaveRoot.Exists("Elog"))
        {
            casualcheck = false;
            panel.SetActive(true);
            // Focus moves onto the panel's button, so the confirm or cancel choice can be made
            // without a pointer.
            newWarning.Select();

        }
        else
        {
            if (!StaticDataManager.Ins.tutorialComplete)
            {
                QuickSaveRaw.Delete("Elog.sd");
                SceneManager.LoadScene("LoadTut");
            }
            else
            {
                QuickSaveRaw.Delete("Elog.sd");
                SceneManager.LoadScene("LoadMain");
            }
        }
    }

    public void NewGameCheckCas()
    {
        if (QuickSaveRoot.Exists("Elog"))
        {
            casualcheck = true;
            panel.SetActive(true);
            newWarning.Select();

        }
        else
        {
            // With no save present, casual mode is set at once rather than deferred through
            // NewWarnGame.
            if (!StaticDataManager.Ins.tutorialComplete)
            {
                casualcheck = true;
                DataManager.Ins.casualPlay = true;
                QuickSaveRaw.Delete("Elog.sd");
                SceneManager.LoadScene("LoadTut");
            }
            else
            {
                casualcheck = true;
                DataManager.Ins.casualPlay = true;
                QuickSaveRaw.Delete("Elog.sd");
                SceneManager.LoadScene("LoadMain");
            }
        }
    }

}
