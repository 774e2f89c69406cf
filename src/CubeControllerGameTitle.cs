using UnityEngine;

/// <summary>
/// One cube of the game title on the menu; when a game starts it is launched off the floor.
/// </summary>
public class CubeControllerGameTitle : MonoBehaviour
{
    /// <summary>
    /// Set by GameManager2.SetTitleCubeMovement before the first frame.
    /// </summary>
    public Vector3 movement;

    /// <summary>
    /// An impulse along movement, with an upward push between low and high.
    /// </summary>
    public void Jump(float low, float high)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.AddForce(movement + new Vector3(0f, Random.Range(low, high), 0f), ForceMode.Impulse);
    }
}
