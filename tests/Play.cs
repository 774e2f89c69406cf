using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game in a fresh save folder, played through the example's commands.</summary>
public class Play
{
    public readonly string data = Path.Combine(Path.GetTempPath(), "poem-geese-test-" + Guid.NewGuid());

    /// <summary>settings: the save file's bytes (sound, two-player grade, tutorialOff), or none at all.</summary>
    public Play(bool testing = false, bool cheating = false, bool tutorialOff = true, byte[] settings = null)
    {
        Directory.CreateDirectory(data);
        settings ??= tutorialOff ? new byte[] { 1, 0, 0, 0, 0, 1 } : new byte[0];
        if (settings.Length > 0) File.WriteAllBytes(Path.Combine(data, "settings"), settings);
        Scene.Start(data, testing, cheating);
    }

    public GameManager2 gm => GameObject.Find("Game Manager").GetComponent<GameManager2>();
    public FloorManager2 floor => GameObject.Find("Floor Manager").GetComponent<FloorManager2>();

    public string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output += Commands.Run(command);
        return output;
    }

    public string Look => Commands.Run("look");

    /// <summary>Runs the commands, then frames until the floor's cubes have all fallen.</summary>
    public void Spawn(params string[] commands)
    {
        Do(commands);
        for (int frame = 0; frame < 600 && !floor.spawnFinished; frame++) Engine.Frame();
        Assert.True(floor.spawnFinished);
    }

    public bool Shown(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);

    public string Text(GameObject g) => g.GetComponent<TMPro.TMP_Text>().text;

    /// <summary>The example's number of a loose cube of the side and of a blank tape for it (right or wrong).</summary>
    public (int cube, int tape) Move(int side, bool right)
    {
        var cubes = floor.textCubes[0].Concat(floor.textCubes[1]).Select(g => g.GetComponent<CubeController2>()).ToList();
        var tapes = floor.guidanceTapes[0].Concat(floor.guidanceTapes[1]).Select(g => g.GetComponent<TapeController>()).ToList();
        int c = cubes.FindIndex(x => x.side == side && !x.isFixed);
        int t = tapes.FindIndex(x => x.side == side && !x.isTaped && (x.correctChar == cubes[c].charOnCube) == right);
        return (c, t);
    }

    /// <summary>Drags every loose cube of the side onto its tape but the last few.</summary>
    public void Place(int side, int leave = 0)
    {
        while (floor.textCubes[side].Count(g => !g.GetComponent<CubeController2>().isFixed) > leave)
        {
            var (c, t) = Move(side, true);
            Assert.Equal("", Do($"drag {c} {t}"));
            Assert.True(floor.textCubes[0].Concat(floor.textCubes[1]).ElementAt(c).GetComponent<CubeController2>().isFixed, "not placed");
        }
    }
}
