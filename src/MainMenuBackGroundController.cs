using UnityEngine;

public class MainMenuBackGroundController : MonoBehaviour
{

    public GameObject ship;

    public int speed = 10;

    // Update is called once per frame
    void Update()
    {
        // speed is degrees per second around the local X axis.
        ship.transform.Rotate(Vector3.right, speed * Time.deltaTime );
    }
}
