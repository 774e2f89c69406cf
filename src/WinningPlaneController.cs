using UnityEngine;

public class WinningPlaneController : MonoBehaviour
{
    bool isDropping;
    Vector3 originalPosition;
    public Vector3 destination;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
        // Starts off screen at a fixed position and hidden until Set is called.
        transform.position = new Vector3(-80f,40f,-3f);
        destination = new Vector3(-38.5f,53.8f,-6.9f);
    }

    // Update is called once per frame
    void Update()
    {
        if(isDropping){
            // Speed is 0.6 times the remaining distance per second, so motion eases out and never
            // quite arrives on its own.
            transform.Translate((destination - originalPosition).normalized * (transform.position-destination).magnitude *0.6f * Time.deltaTime, Space.World);
            // Snaps within 0.05 units, ending the exponential approach and the drop.
            if((transform.position-destination).magnitude < 0.05){
                transform.position = destination;
                isDropping = false;
            }
        }

    }
    public void Set(){
        GetComponent<MeshRenderer>().enabled = true;
        // Direction is fixed from the position at Set time, so moving the object mid-drop does not
        // change its path.
        originalPosition = transform.position;
        isDropping = true;
    }
}
