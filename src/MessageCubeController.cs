/*
 * Makes an object bob up and down around the position it had at Start, using a coroutine that
 * moves it in small random steps. It rises until 0.5 units above the start, then sinks until 0.5
 * below, and repeats while isFloating stays true.
 */
using UnityEngine;

public class MessageCubeController : MonoBehaviour
{
    public bool isFloating;
    Vector3 originalPosition;

    // Start is called before the first frame update
    void Start()
    {
        originalPosition = transform.position;
        isFloating = true;
        // The start position is captured before the coroutine begins, because all the bounds are
        // measured from it.
        StartCoroutine(Float());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each step moves y by 0.02 to 0.024 toward the current bound and nudges x and z by random
    /// amounts, so x and z drift freely while only y is kept within bounds. A step that reaches a
    /// bound only flips moveForwardFlag and does not move the object. Setting isFloating to false
    /// ends the loop after the current wait.
    /// </summary>
    System.Collections.IEnumerator Float()
    {
        float interval = 0.01f;
        float xPosition = originalPosition.x;
        float yPosition = originalPosition.y;
        float zPosition = originalPosition.z;
        float max = 0.5f;
        float speedY = 0.02f;
        bool moveForwardFlag = true;
        while (isFloating)
        {
            if (transform.position.y - originalPosition.y < max && moveForwardFlag)
            {
                xPosition += speedY / 6f * UnityEngine.Random.Range(-1f, 1f);
                yPosition += speedY * UnityEngine.Random.Range(1f, 1.2f);
                zPosition += speedY / 10f * UnityEngine.Random.Range(-1f, 1f);
                transform.position = new Vector3(xPosition, yPosition, zPosition);
            }
            else if (transform.position.y - originalPosition.y >= max && moveForwardFlag)
            {
                moveForwardFlag = false;
            }
            else if (originalPosition.y - transform.position.y < max && moveForwardFlag == false)
            {
                xPosition += speedY / 6f * UnityEngine.Random.Range(-1f, 1f);
                yPosition -= speedY * UnityEngine.Random.Range(1f, 1.2f);
                zPosition += speedY / 10f * UnityEngine.Random.Range(-1f, 1f);
                transform.position = new Vector3(xPosition, yPosition, zPosition);
            }
            else if (originalPosition.y - transform.position.y >= max && moveForwardFlag == false)
            {
                moveForwardFlag = true;
            }
            yield return new WaitForSeconds(interval + UnityEngine.Random.Range(-0.05f, 0.05f));
        }
    }

}
