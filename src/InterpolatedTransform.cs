using UnityEngine;

/// <summary>
/// Smooths an object moved in fixed steps: it is drawn between its poses after the last two fixed
/// steps. InterpolatedTransformUpdater records each pose; it comes after this component and after
/// whatever moves the object, as Unity's script order ran it last.
/// </summary>
public class InterpolatedTransform : MonoBehaviour
{
    Vector3[] positions = new Vector3[2];
    Quaternion[] rotations = new Quaternion[2];
    int newest;

    private void OnEnable()
    {
        positions[0] = positions[1] = transform.position;
        rotations[0] = rotations[1] = transform.rotation;
    }

    /// <summary>
    /// Puts the object back on its last recorded pose, so the fixed step moves it from there and not
    /// from the drawn one.
    /// </summary>
    private void FixedUpdate()
    {
        transform.position = positions[newest];
        transform.rotation = rotations[newest];
    }

    public void LateFixedUpdate()
    {
        newest = 1 - newest;
        positions[newest] = transform.position;
        rotations[newest] = transform.rotation;
    }

    private void Update()
    {
        // The share of the current fixed step that has passed.
        float share = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
        transform.position = Vector3.Lerp(positions[1 - newest], positions[newest], share);
        transform.rotation = Quaternion.Slerp(rotations[1 - newest], rotations[newest], share);
    }
}
