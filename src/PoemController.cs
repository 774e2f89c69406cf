/*
 * Keeps poet names, poems and several counts as public fields on a Unity component, so Unity
 * serializes them and the Inspector can edit them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System;

public partial class PoemController : MonoBehaviour
{
    public List<string> poets;
    public List<Poem> poems;
    public int[] levelCount;
    public int totalCount, juejuCount, lvshiCount, gushiCount, yuefuCount;

    // Start is called before the first frame update
    private void Start()
    {
        
    }
}
