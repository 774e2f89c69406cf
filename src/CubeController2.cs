using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One character cube. A free cube is dragged over the floor by its own pointer, so two players
/// can drag at once. Dropped on the blank tape of its character it is fixed there. Every slide that
/// ends is counted, and a finished side's round ends once the count covers all its cubes.
/// </summary>
public class CubeController2 : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public char charOnCube;
    public int side;
    public bool isFixed;
    public bool isSolvedCube;
    public bool doNotDrag;
    public bool isShining;
    // -1 means not on a tape yet, as in TapeController.
    public int tapeNumber = -1;
    public int sentenceNumber = -1;
    public float width;
    public float tapedHeight;
    public Color colorForCorrectCube;
    public float slowMoveTime = 0.3f;

    GameManager2 gameManager;
    FloorManager2 floorManager;
    AudioManager audioManager;
    bool isDragging;
    IEnumerator slowMove;
    IEnumerator shine;
    Vector3 originalScale;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager2>();
        floorManager = GameObject.Find("Floor Manager").GetComponent<FloorManager2>();
        audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (doNotDrag || isFixed || gameManager.gameIsPaused)
        {
            return;
        }
        isDragging = true;
        GetComponent<Rigidbody>().isKinematic = true;
        if (isShining && !gameManager.tutorialOff)
        {
            floorManager.ShowMessage(1, -10, 0);
        }
    }

    /// <summary>
    /// The cube follows the point of the floor under the pointer, held one cube width high and kept
    /// inside the walls.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        Camera cam = Camera.main;
        Vector3 floorPoint = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, cam.transform.position.y));
        transform.position = new Vector3(Mathf.Clamp(floorPoint.x, floorManager.xTop, floorManager.xBottom), width,
                                         Mathf.Clamp(floorPoint.z, floorManager.zLeft, floorManager.zRight));
    }

    /// <summary>
    /// Over a blank tape of its side (within half a cube of its centre) the cube is fixed when the
    /// character is right and stays loose with a honk when it is wrong.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;
        GetComponent<Rigidbody>().isKinematic = false;
        foreach (GameObject tape in floorManager.guidanceTapes[side])
        {
            TapeController tapeController = tape.GetComponent<TapeController>();
            Vector3 offset = tape.transform.position - transform.position;
            if (tapeController.isTaped || !tape.GetComponent<BoxCollider>().enabled || new Vector3(offset.x, 0, offset.z).magnitude > width / 2)
            {
                continue;
            }
            if (tapeController.correctChar == charOnCube)
            {
                PlaceOn(tapeController);
            }
            else
            {
                audioManager.Goose();
            }
            return;
        }
    }

    void PlaceOn(TapeController tapeController)
    {
        isFixed = true;
        tapeNumber = tapeController.serialNumber;
        sentenceNumber = tapeController.sentenceNumber;
        tapeController.isTaped = true;
        tapeController.isUsed = true;
        tapeController.GetComponent<BoxCollider>().enabled = false;
        GetComponent<MeshRenderer>().material.color = colorForCorrectCube;
        audioManager.Ding();
        SlowMoveTo(new Vector3(tapeController.transform.position.x, tapedHeight, tapeController.transform.position.z));

        // Tutorial: the shining word is placed, so the shine moves on through the first sentence;
        // after its last word the tutorial is off for good and help comes back.
        if (tapeController.isShining)
        {
            tapeController.StopShining();
            foreach (CubeController2 cubeController in floorManager.shiningCubeControllers)
            {
                cubeController.StopShining();
            }
            floorManager.shiningCubeControllers.Clear();
            if (floorManager.guidanceTapes[0].Exists(g => g.GetComponent<TapeController>().sentenceNumber == 0 && !g.GetComponent<TapeController>().isTaped))
            {
                floorManager.ShowNextTutorialWord();
                floorManager.ShowMessage(0, -10, 0);
            }
            else
            {
                floorManager.ShowMessage(2, -10, 3);
                gameManager.tutorialOff = true;
                floorManager.gameSL.SaveSettings();
                gameManager.p0HelpButton.SetActive(true);
            }
        }

        // The last cube finishes the side the same way help does.
        if (floorManager.WinningTest(side))
        {
            gameManager.player[side].hasFinished = true;
            floorManager.Solve(side);
        }
    }

    /// <summary>
    /// Slides the cube to destination. A new slide replaces one still running, so each cube's
    /// count is one per slide that ends.
    /// </summary>
    public void SlowMoveTo(Vector3 destination)
    {
        if (slowMove != null)
        {
            StopCoroutine(slowMove);
        }
        slowMove = SlowMove(destination);
        StartCoroutine(slowMove);
    }

    IEnumerator SlowMove(Vector3 destination)
    {
        GetComponent<Rigidbody>().isKinematic = true;
        Vector3 start = transform.position;
        for (float t = 0; t < slowMoveTime; t += Time.deltaTime)
        {
            transform.position = start + (destination - start) * (t / slowMoveTime);
            yield return null;
        }
        transform.position = destination;
        slowMove = null;

        // The one road to FinishGame: the side has finished and all its cubes are in place.
        gameManager.slowMoveCount[side]++;
        PlayerController player = gameManager.player[side];
        if (player.hasFinished && !player.timeRecorded && gameManager.slowMoveCount[side] >= floorManager.textCubes[side].Count)
        {
            gameManager.FinishGame(side);
        }
    }

    /// <summary>
    /// Help's jump: an upward impulse between low and high, then the slide onto destination.
    /// </summary>
    public void Jump(float low, float high, Vector3 destination)
    {
        GetComponent<Rigidbody>().AddForce(new Vector3(0f, Random.Range(low, high), 0f), ForceMode.Impulse);
        SlowMoveTo(destination);
    }

    public void StartShining()
    {
        isShining = true;
        originalScale = transform.localScale;
        shine = Shine();
        StartCoroutine(shine);
    }

    public void StopShining()
    {
        StopCoroutine(shine);
        isShining = false;
        transform.localScale = originalScale;
    }

    /// <summary>
    /// Pulses the cube a tenth larger and back every 0.3 s.
    /// </summary>
    IEnumerator Shine()
    {
        while (isShining)
        {
            transform.localScale = originalScale * 1.1f;
            yield return new WaitForSeconds(0.3f);
            transform.localScale = originalScale;
            yield return new WaitForSeconds(0.3f);
        }
    }
}
