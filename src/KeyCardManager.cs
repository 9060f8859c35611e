/*
 * Tracks the seven pieces of a key card. Each collected piece puts a copy of its prefab under
 * cardHolderUI and adds one to cardTic; reaching seven sets DataManager's CardCollect. LoadData
 * rebuilds the card from DataManager's saved flags and removes the matching world pieces, while
 * AddPart adds one piece at a time during play. Update spins the holder until RemoveCard destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyCardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so code that reads it from Awake finds it unset.
    /// </summary>
    public static KeyCardManager Ins;

    public GameObject cardHolderUI;

    public GameObject keyBase;
    public GameObject keyPartAmada;
    public GameObject keyPartShurin;
    public GameObject keyPartWilrem;
    public GameObject keyPartArk;
    public GameObject keyPartCount;
    public GameObject keyPartEnd;

    /// <summary>
    /// World pieces by slot, as LoadData destroys them: 0 Amada, 1 Shurin, 2 Count, 3 End, 4 Ark, 5
    /// Wilrem.
    /// </summary>
    public GameObject[] inGameParts;
    public GameObject inGameBase;




    public bool cardDestroyed;
    /// <summary>
    /// Number of pieces on the card, from 0 to 7; CheckCard compares it with 7.
    /// </summary>
    public int cardTic;

    void Start()
    {
        Ins = this;
    }

    public void LoadData()
    {
        if (DataManager.Ins.keyBase)
        {
            // The copy is parented to the holder, so it turns with the holder in Update.
            Instantiate(keyBase, cardHolderUI.transform);
            foreach (GameObject part in inGameParts)
            {
                // Every piece except slots 2 and 3 moves to layer 8; the test compares names, so
                // any piece that shares one of those two names is also skipped.
                if (part.name != inGameParts[2].name && part.name != inGameParts[3].name)
                {
                    part.layer = 8;
                }

            }
            Destroy(inGameBase);
            cardTic++;
        }

        if (DataManager.Ins.keyPartAmada)
        {
            Instantiate(keyPartAmada, cardHolderUI.transform);
            Destroy(inGameParts[0]);
            cardTic++;
        }

        if (DataManager.Ins.keyPartShurin)
        {
            Instantiate(keyPartShurin, cardHolderUI.transform);
                        Destroy(inGameParts[1]);
            cardTic++;
        }

        if (DataManager.Ins.keyPartArk)
        {
            Instantiate(keyPartArk, cardHolderUI.transform);
                        Destroy(inGameParts[4]);
            cardTic++;
        }

        if (DataManager.Ins.keyPartWilrem)
        {
            Instantiate(keyPartWilrem, cardHolderUI.transform);
            Destroy(inGameParts[5]);
            cardTic++;
        }

        if (DataManager.Ins.keyPartCount)
        {
            Instantiate(keyPartCount, cardHolderUI.transform);
                        Destroy(inGameParts[2]);
            cardTic++;
        }

        if (DataManager.Ins.keyPartEnd)
        {
            Instantiate(keyPartEnd, cardHolderUI.transform);
                        Destroy(inGameParts[3]);
            cardTic++;
        }

        // Runs after all flags are read, so a save holding all seven pieces sets CardCollect on
        // load.
        CheckCard();

       
    }

    /// <summary>
    /// Removes all six world pieces and the base, and sets CardCollect directly without going
    /// through cardTic.
    /// </summary>
    public void DoneLoad()
    {
        Destroy(inGameParts[0]);
        Destroy(inGameParts[1]);
        Destroy(inGameParts[2]);
        Destroy(inGameParts[3]);
        Destroy(inGameParts[4]);
        Destroy(inGameParts[5]);
        DataManager.Ins.CardCollect = true;
        Destroy(inGameBase);
    }

    /// <summary>
    /// Keys 1 to 7 map to base, Amada, Shurin, Wilrem, Ark, Count and End, an order that differs
    /// from the inGameParts slots; any other key adds nothing but still runs CheckCard.
    /// </summary>
    public void AddPart(int key)
    {


        switch (key)
        {
            case 1:

                Instantiate(keyBase, cardHolderUI.transform);

                foreach (GameObject part in inGameParts)
                {
                    if (part.name != inGameParts[2].name && part.name != inGameParts[3].name)
                    {
                        part.layer = 8;
                    }

                }

                // Unlike LoadData, this path leaves inGameBase in the world.
                cardTic++;


                break;
            case 2:

                Instantiate(keyPartAmada, cardHolderUI.transform);
                cardTic++;

                break;

            case 3:

                Instantiate(keyPartShurin, cardHolderUI.transform);
                cardTic++;

                break;

            case 4:

                Instantiate(keyPartWilrem, cardHolderUI.transform);
                cardTic++;

                break;

            case 5:

                Instantiate(keyPartArk, cardHolderUI.transform);
                cardTic++;

                break;

            case 6:

                Instantiate(keyPartCount, cardHolderUI.transform);
                cardTic++;

                break;

            case 7:

                Instantiate(keyPartEnd, cardHolderUI.transform);
                cardTic++;

                break;

        }

        CheckCard();

    }


    void CheckCard()
    {
        // The count rises by one per piece, so it reaches exactly 7 at the seventh; a repeated key
        // still counts toward it.
        if (cardTic == 7)
        {
            DataManager.Ins.CardCollect = true;
        }

        
    }


    public void RemoveCard()
    {
        // cardDestroyed then stops Update from turning the destroyed holder.
        Destroy(cardHolderUI);
        cardDestroyed = true;

    }

    void Update()
    {

        if (cardDestroyed == false)
        {
            // Half a degree about the x axis per frame, so the spin speed follows the frame rate.
            cardHolderUI.transform.Rotate(Vector3.right * .5f);
        }
    }
}
