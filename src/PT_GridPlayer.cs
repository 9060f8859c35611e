/*
 * Displays a chat user's name and image and glides the player toward its current tile each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UniTwitchEngine;

public class PT_GridPlayer : MonoBehaviour
{
    [HideInInspector]
    public Text usernameText;
    [HideInInspector]
    public Image userImage;
    [HideInInspector]
    public User user;

    [HideInInspector]
    public PT_GridItem curTile;

    private void Awake()
    {
        usernameText = GetComponentInChildren<Text>();
        userImage = GetComponentInChildren<Image>();
    }

    private void Update()
    {
        TranslatePlayer();
    }

    private void TranslatePlayer()
    {
        // Steps at most playerSpeed units per second toward curTile, which must be assigned before
        // the first frame runs.
        transform.position = Vector3.MoveTowards(transform.position, curTile.transform.position, Time.deltaTime * PT_SampleGameplay.instance.playerSpeed);
    }
}
