using TMPro;
using UnityEngine;

public class CubeSpawner : MonoBehaviour
{
    public GameObject cubePrefab;
    public GameObject cubePrefabMedium;

    /// <summary>
    /// size 0 takes the small cube and size 1 the medium one.
    /// </summary>
    public GameObject SpawnCubeSingle(char characterOnCube, Vector3 spawnPosition, int side, YanEnum yan, int size)
    {
        if (size == 0)
        {
            return SpawnCube(cubePrefab, characterOnCube, spawnPosition, side);
        }
        return SpawnCube(cubePrefabMedium, characterOnCube, spawnPosition, side);
    }

    public GameObject SpawnCubeMediumFor2(char characterOnCube, Vector3 spawnPosition, int side, YanEnum yan)
    {
        return SpawnCube(cubePrefabMedium, characterOnCube, spawnPosition, side);
    }

    /// <summary>
    /// Side 1 sits across the table, so its cubes are turned round to face that player.
    /// </summary>
    GameObject SpawnCube(GameObject prefab, char characterOnCube, Vector3 spawnPosition, int side)
    {
        GameObject cube = Instantiate(prefab, spawnPosition, Quaternion.Euler(0f, side * 180f, 0f));
        CubeController2 cubeController = cube.GetComponent<CubeController2>();
        cubeController.charOnCube = characterOnCube;
        cubeController.side = side;
        cube.GetComponentInChildren<TextMeshPro>().text = characterOnCube.ToString();
        return cube;
    }
}
