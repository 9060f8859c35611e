/*
 * Tracks a row of pressable buttons behind a static Ins set in Start. ButtonCount matches the
 * pressed transform against buttons and animates that button. It also locks its collider, marks
 * pressed and increments DataManager.Ins.placeboButton. DataLoad re-locks colliders from pressed.
 */
using DG.Tweening;
using UnityEngine;

public class PbuttonsManager : MonoBehaviour
{

    public static PbuttonsManager Ins;

    public GameObject[] buttons;

    /// <summary>
    /// Parallel to buttons and needs at least the same length, since it is indexed by each button's
    /// position in that array.
    /// </summary>
    public bool[] pressed;
    // Start is called before the first frame update
    void Start()
    {
        Ins = this;
    }


   public void ButtonCount(Transform key)
    {
        AudioManager.Ins.PlaySound(0, 10, 7, false);
        foreach (GameObject o in buttons)
        {
           
            if(key == o.transform)
            {
                 DataManager.Ins.placeboButton++;
                // DOTween moves the button 2.75 units along local x, relative to its current
                // position, over 0.5 s with a bounce.
                o.transform.DOLocalMove(new Vector3(2.75f, 0f, 0f), 0.5f).SetRelative(true).SetEase(Ease.OutBounce);
                // Locking the collider stops a second press on the same button, so the counter
                // reaches buttons.Length only once every button is pressed; with 4 buttons, the
                // fourth press sets PButtons.
                o.GetComponent<Collider>().enabled = false;
                pressed[System.Array.IndexOf(buttons, o)] = true;
               
                if(DataManager.Ins.placeboButton == buttons.Length)
                {
                    DataManager.Ins.PButtons = true;
                }
            }
        }
    }


    public void DataLoad()
    {
        for (int i = 0; i < pressed.Length; i++)
        {
            if (pressed[i])
            {
                // Only colliders are restored here; button positions and the counter are not
                // changed.
                buttons[i].GetComponent<Collider>().enabled = false;
            }
        }
    }

}
