/*
 * Tints a grid tile by its occupied flag, using colors from the gameplay singleton.
 */
using UnityEngine;

public class PT_GridItem : MonoBehaviour
{
    [HideInInspector]
    public bool occupied;

    private MeshRenderer meshRenderer;

    private void Awake()
    {
        meshRenderer = GetComponentInChildren<MeshRenderer>();    
    }

    /// <summary>
    /// Call this after changing occupied; the tint is not refreshed automatically.
    /// </summary>
    public void SetState()
    {
        if(occupied)
        {
            meshRenderer.material.color = PT_SampleGameplay.instance.occupiedColor;
        }
        else
        {
            meshRenderer.material.color = PT_SampleGameplay.instance.unoccupiedColor;
        }
    }
}
