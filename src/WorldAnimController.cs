using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldAnimController : MonoBehaviour
{
    public static WorldAnimController Ins;
    Transform keyObject;
    public float waittime;
    // Start is called before the first frame update
    void Start()
    {
        Ins = this;
    }
    /// <summary>
    /// Moves keyObject to layer 0 for waittime seconds, then sets it to layer 8.
    /// </summary>
    IEnumerator AnimActive(Transform keyObject) {
        keyObject.gameObject.layer = 0;
        yield return new WaitForSeconds(waittime);
        keyObject.gameObject.layer = 8;
    }
    /// <summary>
    /// The trigger goes to the Animator on key's parent. Each run restores its own key.
    /// </summary>
    public void RunAnim(Transform key, float _waittime) {
        waittime = _waittime;
        keyObject = key;
        key.parent.GetComponent<Animator>().SetTrigger("Step");
        StartCoroutine("AnimActive", key);
    }
    public void RunAnimNoParent(Transform key, float _waittime) {
        waittime = _waittime;
        keyObject = key;
        key.GetComponent<Animator>().SetTrigger("Step");
        StartCoroutine("AnimActive", key);
    }

}
