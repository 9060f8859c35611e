using UnityEngine;
using UnityEngine.AI;

public class TeleportController : MonoBehaviour {

    public Collider[] Triggers;
    /// <summary>
    /// Bounds overlap is tested on axis-aligned boxes, not the exact collider shapes.
    /// </summary>
    public Collider Player;

    public GameObject Monster;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame checks the player's bounds against every trigger; a hit currently triggers
        // nothing.
        for (int x = 0; x < Triggers.Length; x++)
        {
            if(Player.bounds.Intersects(Triggers[x].bounds))
            {
               
            }
        }
	}
}
