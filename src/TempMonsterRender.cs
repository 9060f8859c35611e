/*
 * Swaps the monster's renderer material. Each ChangeMat call flips on, so odd calls apply overDraw
 * and even calls restore normal. Ins is set in Start.
 */
using UnityEngine;

public class TempMonsterRender : MonoBehaviour {

    public static TempMonsterRender Ins;

    public GameObject monster;

    public Material normal;
    public Material overDraw;

    private bool on;

	// Use this for initialization
	void Start () {
        Ins = this;		
	}

    public void ChangeMat()
    {
        on = !on;

        if(!on)
        {
            monster.GetComponent<Renderer>().material = normal;
        }
        else if(on)
        {
            monster.GetComponent<Renderer>().material = overDraw;
        }
    }
}
