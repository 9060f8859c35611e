// Stands in for Unity's Standard Assets first-person controller: MasterController only switches it
// on, so it is an empty behaviour.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour { }
}
