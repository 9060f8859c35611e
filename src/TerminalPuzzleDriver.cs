using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AbilityReferences;

public class TerminalPuzzleDriver : MonoBehaviour {

    /// <summary>
    /// Text fields assigned in the inspector; this script does not read or change them.
    /// </summary>
    public Text[] turners;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
