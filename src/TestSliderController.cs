using UnityEngine;

/// <summary>
/// Empty component; it does nothing at runtime.
/// </summary>
public class TestSliderController : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
