/*
 * Calls the sibling InterpolatedTransform's LateFixedUpdate on every physics step. The component
 * is cached once in Awake.
 */
using UnityEngine;

public class InterpolatedTransformUpdater : MonoBehaviour
{
	InterpolatedTransform m_interpolatedTransform;
	
	void Awake()
    {
		m_interpolatedTransform = GetComponent<InterpolatedTransform>();
	}

	void FixedUpdate()
    {
		m_interpolatedTransform.LateFixedUpdate();
	}
}
