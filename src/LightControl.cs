/*
 * Does nothing while running: both Start and Update have empty bodies.
 */
using UnityEngine;

public class LightControl : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
