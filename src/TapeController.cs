/*
 * Holds one tape's expected character and its position data, and drives a pulsing highlight.
 * StartShining runs a coroutine that, every 0.03 s, steps the renderer's colour and the x/z scale
 * up toward upper bounds and back down toward lower bounds. StopShining stops that coroutine and
 * restores originalColor and the original x/z scale. Those resting values must be set before
 * StartShining, because the pulse starts from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TapeController : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    public char correctChar;
    public bool isTaped;
    public int serialNumber;
    public bool isText = false;
    public bool isUsed = false;
    /// <summary>
    /// These start at -1 until something assigns them; the spawner's two-player overloads set only
    /// side.
    /// </summary>
    public int collum = -1;
    public int row = -1;
    public int sentenceNumber = -1;
    public int side = -1;

    public bool foundMatchInShowSentence = false;

    public Color originalColor;
    public bool isShining = false;
    public MeshRenderer tapeRenderer; //白色长方体渲染器对象



    public float originalScaleX;
    public float originalScaleZ; //原始的xz方向scale
    /// <summary>
    /// Keeps the running coroutine so that StopShining can stop this exact instance.
    /// </summary>
    IEnumerator shine;
    void Start()
    {
        foundMatchInShowSentence = false;
    }
    // Update is called once per frame
    void Update()
    {
    }
    public void StartShining()
    {
        isShining = true;
        StartCoroutine(shine = Shine());
    }
    public void StopShining()
    {
        // Stopping alone would leave the tape at a mid-pulse colour and size, so the resting
        // values are written back.
        StopCoroutine(shine);
        isShining = false;
        tapeRenderer.material.color = originalColor;
        transform.localScale = new Vector3(originalScaleX, transform.localScale.y, originalScaleZ);
    }
    IEnumerator Shine()
    {
        // The pulse works on local copies that start from the resting state; the fields themselves
        // never change.
        float r = originalColor.r;
        float g = originalColor.g;
        float b = originalColor.b;
        float a = originalColor.a;
        float x = originalScaleX;
        float z = originalScaleZ;
        float maxG = 1f;
        float minG = 0.7f;
        float maxA = 0.7f;
        float minA = 0.2f;
        float maxX = 0.9f;
        float maxZ = 4.0f;
        float minX = 0.6f;
        float minZ = 3f;

        float interval = 0.03f;
        float colorSpeed = 0.03f;
        float scaleSpeed = 0.06f;
        bool forwardFlag = true;
        while (isShining)
        {
            // Rising phase: alpha gains 0.03 each tick. For example, from alpha 0.2 it reaches
            // about 0.68 after 16 ticks. Then 0.71 is at least 0.7, so the next tick only flips
            // the direction, and each turnaround costs one idle tick.
            if ((a + colorSpeed < maxA) & forwardFlag)
            {
                if (g + colorSpeed < maxG)
                {
                    // Red and blue rise at 90% of green's rate, so green gains most; all three
                    // stop once green would reach 1.
                    r += colorSpeed * 0.9f;
                    g += colorSpeed;
                    b += colorSpeed * 0.9f;
                }
                // Growth stops just below the cap. For example, x from 0.6 climbs to 0.84, and 0.9
                // is not below 0.9, so it stays there.
                if (x + scaleSpeed < maxX)
                {
                    x += scaleSpeed;
                }

                if (z + scaleSpeed < maxZ)
                {
                    z += scaleSpeed;
                }
                a += colorSpeed;
                tapeRenderer.material.color = new Color(r, g, b, a);
                // The y scale is carried over unchanged; only x and z pulse.
                transform.localScale = new Vector3(x, transform.localScale.y, z);
            }
            else if ((a + colorSpeed >= maxA) & forwardFlag)
            {
                forwardFlag = false;
            }
            else if ((a - colorSpeed > minA) && !forwardFlag)
            {
                // Falling phase mirrors the rising one, staying just above the floors of green
                // 0.7, x 0.6, z 3 and alpha 0.2.
                if (g - colorSpeed > minG)
                {
                    r -= colorSpeed * 0.9f;
                    g -= colorSpeed;
                    b -= colorSpeed * 0.9f;
                }
                if (x - scaleSpeed > minX)
                {
                    x -= scaleSpeed;
                }

                if (z - scaleSpeed > minZ)
                {
                    z -= scaleSpeed;
                }
                a -= colorSpeed;
                tapeRenderer.material.color = new Color(r, g, b, a);
                transform.localScale = new Vector3(x, transform.localScale.y, z);
            }
            else if ((a - colorSpeed <= minA) && !forwardFlag)
            {
                forwardFlag = true;
            }
            // Ticks are 0.03 s apart, so one sweep from alpha 0.2 to 0.7 takes about 17 ticks,
            // roughly half a second.
            yield return new WaitForSeconds(interval);
        }
    }


}
