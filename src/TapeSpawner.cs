/*
 * Instantiates the standard or medium tape prefab at a given position, writes the expected
 * character and a serial number into its TapeController, and returns the object. The single-player
 * overloads number tapes from a private counter that both prefab kinds share. The two-player
 * overloads use the caller's number and record the side, rotating the tape 175° about y whichever
 * side is given. The last object and controller spawned stay in fields, overwritten by each call.
 */
using UnityEngine;

public class TapeSpawner : MonoBehaviour
{
    public GameObject tapePrefab;
    public GameObject tapePrefabMedium;

    GameObject guidanceTape;
    char correctChar;
    TapeController tapeController;
    /// <summary>
    /// Starts at 0 and is shared by SpawnTape and SpawnTapeMedium: SpawnTape then SpawnTapeMedium
    /// yields serials 0 then 1.
    /// </summary>
    int tapeNumber;

    void Start()
    {

    }

    void Update()
    {
    }

    public GameObject SpawnTape(char characterAsAnswer, Vector3 spawnPosition)
    {
        guidanceTape = Instantiate(tapePrefab, spawnPosition, Quaternion.Euler(0f, 0f, 0f));
        // The prefab must carry a TapeController, or the next line dereferences null.
        tapeController = guidanceTape.GetComponent<TapeController>();
        tapeController.correctChar = characterAsAnswer;
        tapeController.serialNumber = tapeNumber++;
        return guidanceTape;
    }
    public GameObject SpawnTape(char characterAsAnswer, Vector3 spawnPosition, int side, int tapeNumber2p)
    {
        if (side == 0)
        {
            guidanceTape = Instantiate(tapePrefab, spawnPosition, Quaternion.Euler(0f, 175f, 0f));

        }
        else
        {
            guidanceTape = Instantiate(tapePrefab, spawnPosition, Quaternion.Euler(0f, 175f, 0f));

        }
        tapeController = guidanceTape.GetComponent<TapeController>();
        tapeController.correctChar = characterAsAnswer;
        tapeController.side = side;
        // The two-player overloads leave tapeNumber untouched, so mixing them with single-player
        // calls does not advance the shared count.
        tapeController.serialNumber = tapeNumber2p;
        return guidanceTape;
    }
    public GameObject SpawnTapeMedium(char characterAsAnswer, Vector3 spawnPosition)
    {

        guidanceTape = Instantiate(tapePrefabMedium, spawnPosition, Quaternion.Euler(0f, 0f, 0f));
        tapeController = guidanceTape.GetComponent<TapeController>();
        tapeController.correctChar = characterAsAnswer;
        tapeController.serialNumber = tapeNumber++;
        return guidanceTape;
    }
    public GameObject SpawnTapeMedium(char characterAsAnswer, Vector3 spawnPosition, int side, int tapeNumber2p)
    {
        if (side == 0)
        {
            guidanceTape = Instantiate(tapePrefabMedium, spawnPosition, Quaternion.Euler(0f, 175f, 0f));

        }
        else
        {
            guidanceTape = Instantiate(tapePrefabMedium, spawnPosition, Quaternion.Euler(0f, 175f, 0f));

        }
        tapeController = guidanceTape.GetComponent<TapeController>();
        tapeController.correctChar = characterAsAnswer;
        tapeController.serialNumber = tapeNumber2p;
        tapeController.side = side;
        return guidanceTape;
    }
}
