using UnityEngine;

/// <summary>
/// On the tutorial player: walking into a volume starts the TutorialManager step of the same name.
/// Each volume is destroyed after use, so it acts once.
/// </summary>
public class TutorialTriggers : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        switch (other.name)
        {
            case "PodEnter":
                TutorialManager.Ins.PodEnter();
                break;
            case "PuzzleRoom":
                TutorialManager.Ins.PuzzleRoom();
                break;
            case "HallEnter":
                TutorialManager.Ins.HallEnter();
                break;
            case "CollarReset":
            case "Crouch":
            case "EnterGame":
                TutorialManager.Ins.StartCoroutine(other.name);
                break;
            default:
                return;
        }
        Destroy(other.gameObject);
    }
}
