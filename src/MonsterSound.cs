/*
 * Sets one of the clips in sounds on the body or the face AudioSource and plays it, so body and
 * face sounds can overlap.
 */
using UnityEngine;

public class MonsterSound : MonoBehaviour
{

    public AudioSource monsterFace;
    public AudioSource monsterBody;

    public AudioClip[] sounds;
    public void BodySounds(int key)
    {
        // key indexes sounds directly; assigning a new clip and calling Play restarts this source.
        monsterBody.clip = sounds[key];
        monsterBody.Play();
    }
    public void FaceSounds(int key)
    {
        monsterFace.clip = sounds[key];
        monsterFace.Play();
    }
}
