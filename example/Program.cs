/*
 * Runs the game as a text console. Main reads the command-line options, starts the scene once,
 * prints the first screen, and then passes each input line to Commands.Run until input ends or a
 * line is quit. Run checks each command against what the scene shows at that moment. It then acts
 * on the engine through key presses, pointer events or control values, and steps frames. Look
 * builds a text picture of the canvas, both floor sides, on-screen messages and audio. The heard
 * dictionary is the one piece of state kept between calls, so each look reports only the sounds
 * played since the previous look.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The console game: each command does what the engine would do for a tap, a key or a drag, then
/// runs a frame. A command that can't be done says so and changes nothing.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Main prints this at start, and Run adds it to every reply for an unknown command or a wrong
    /// word count.
    /// </summary>
    public const string Help = "commands: click NAME, key NAME, drag CUBE TAPE, pick twoPlayer|grade|shi|dynasty N, sound on|off, slide N, wait SECONDS, look, quit";
    /// <summary>
    /// Maps each AudioSource to how many entries of its played list Look has already reported. With
    /// 3 entries played and 1 recorded here, the next look shows the last 2 and then stores 3.
    /// </summary>
    static readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();

    public static string Run(string line)
    {
        // Runs of spaces give no empty words, so "click  x" still has two words. A blank line
        // returns an empty reply and runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // The manager is found again on every call, by the name Scene.Build gives its object.
        GameManager2 gm = GameObject.Find("Game Manager").GetComponent<GameManager2>();
        // Only pick, sound and slide set this. Keys go through Engine.PressKey before the frame,
        // so input stays null for them.
        Action input = null;
        switch (words[0])
        {
            // Each guard also checks the word count. A known verb with the wrong number of words
            // falls through to the default reply.
            case "click" when words.Length == 2: return Click(words[1]);
            case "key" when words.Length == 2:
                // A string is checked against member names only and is case-sensitive, so a number
                // string such as "32" is rejected here even though Enum.Parse would accept it.
                if (!Enum.IsDefined(typeof(KeyCode), words[1])) return "no key " + words[1];
                Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "drag" when words.Length == 3: return Drag(words[1], words[2]);
            case "pick" when words.Length == 3:
                // An unknown name gives null, which the next check reports in the same way as a
                // hidden dropdown.
                TMP_Dropdown dropdown = words[1] switch
                {
                    "twoPlayer" => gm.twoPlayerDropdown,
                    "grade" => gm.challengeDropdowns[0],
                    "shi" => gm.challengeDropdowns[1],
                    "dynasty" => gm.challengeDropdowns[2],
                    _ => null
                };
                if (dropdown == null || !dropdown.gameObject.activeInHierarchy) return "no dropdown " + words[1] + " is shown";
                // The option must be an index into the dropdown's list. The two-player dropdown
                // gets 7 options in Scene.Build, so 0 to 6 pass and 7 is refused.
                if (!int.TryParse(words[2], out int option) || option < 0 || option >= dropdown.options.Count) return "no option " + words[2];
                // The lambda captures the dropdown and the option. The assignment happens inside
                // the frame stepped at the end of Run, not here.
                input = () => dropdown.value = option;
                break;
            case "sound" when words.Length == 2 && (words[1] == "on" || words[1] == "off"):
                if (!gm.soundToggle.gameObject.activeInHierarchy) return "the sound toggle is not shown";
                input = () => gm.soundToggle.isOn = words[1] == "on";
                break;
            case "slide" when words.Length == 2:
                if (!gm.poemSlider.gameObject.activeInHierarchy) return "the slider is not shown";
                // Only the number format is checked. Unlike pick, no range test is made here.
                if (!int.TryParse(words[1], out int value)) return "not a number: " + words[1];
                input = () => gm.poemSlider.value = value;
                break;
            case "wait" when words.Length == 2:
                // The number is parsed with the current culture's format. A negative count of
                // seconds is refused.
                if (!float.TryParse(words[1], out float seconds) || seconds < 0) return "not a number of seconds: " + words[1];
                // Wait returns straight away, so the single Engine.Frame at the end of Run is not
                // stepped as well.
                Engine.Run(seconds);
                return "";
            case "look" when words.Length == 1: return Look(gm);
            default: return "unknown command; " + Help;
        }
        // Reached only by key, pick, sound and slide. Each of these runs exactly one frame.
        Engine.Frame(input);
        return "";
    }

    /// <summary>
    /// The name must first be a ButtonEnum member. The first active Button with that number is then
    /// used. Scene.Build makes continue0 and end0 under two different canvases, so whichever shown
    /// copy comes first in Engine.Objects receives the press.
    /// </summary>
    static string Click(string name)
    {
        if (!Enum.IsDefined(typeof(ButtonEnum), name)) return "no button " + name;
        Button button = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                              .FirstOrDefault(b => b != null && b.buttonNumber.ToString() == name);
        if (button == null) return "button " + name + " is not shown";
        // Engine.Press is called before the frame, and both pointer down and pointer up happen
        // inside that one frame.
        Engine.Press();
        Engine.Frame(() =>
        {
            button.OnPointerDown(new PointerEventData());
            button.OnPointerUp(new PointerEventData());
        });
        return "";
    }

    /// <summary>Pointer down on the cube, dragged to the tape's point on the screen, and up.</summary>
    static string Drag(string cubeNumber, string tapeNumber)
    {
        FloorManager2 floor = GameObject.Find("Floor Manager").GetComponent<FloorManager2>();
        // Numbers run across both sides: side 0's cubes come first, then side 1's. With 10 cubes
        // on side 0, the number 10 is side 1's first cube. Look numbers them in the same way.
        List<GameObject> cubes = floor.textCubes[0].Concat(floor.textCubes[1]).ToList();
        List<GameObject> tapes = floor.guidanceTapes[0].Concat(floor.guidanceTapes[1]).ToList();
        if (!int.TryParse(cubeNumber, out int c) || c < 0 || c >= cubes.Count) return "no cube " + cubeNumber;
        if (!int.TryParse(tapeNumber, out int t) || t < 0 || t >= tapes.Count) return "no tape " + tapeNumber;
        CubeController2 cube = cubes[c].GetComponent<CubeController2>();
        // Fixed cubes are refused. Look still counts them, so the numbers it shows can have gaps.
        if (cube.isFixed) return "cube " + c + " is not loose";
        Camera cam = Camera.main;
        Engine.Frame(() =>
        {
            // Screen points are worked out inside the frame from the main camera's current view.
            // The drag is a single OnDrag that jumps straight to the tape's point and then
            // releases there.
            PointerEventData pointer = new PointerEventData { position = cam.WorldToScreenPoint(cubes[c].transform.position) };
            cube.OnPointerDown(pointer);
            pointer.position = cam.WorldToScreenPoint(tapes[t].transform.position);
            cube.OnDrag(pointer);
            cube.OnPointerUp(pointer);
        });
        return "";
    }

    /// <summary>What the screen shows: panels, texts, buttons, each side's tapes and loose cubes, and sound.</summary>
    public static string Look(GameManager2 gm)
    {
        List<string> panels = new List<string>(), texts = new List<string>(), buttons = new List<string>();
        // The walk starts at the children of the Canvas object, so the canvas itself is not
        // listed.
        Walk(GameObject.Find("Canvas").transform, panels, texts, buttons);
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("panels: " + string.Join(", ", panels));
        foreach (string text in texts) screen.AppendLine("  " + text);
        screen.AppendLine("buttons: " + string.Join(", ", buttons));

        FloorManager2 floor = GameObject.Find("Floor Manager").GetComponent<FloorManager2>();
        // These counters are not reset between the two sides, which keeps each number equal to its
        // index in Drag's joined lists.
        int tapeNumber = 0, cubeNumber = 0;
        for (int side = 0; side < 2; side++)
        {
            // A side with no tapes and no cubes is left out. Its counters would not move anyway.
            if (floor.guidanceTapes[side].Count == 0 && floor.textCubes[side].Count == 0) continue;
            screen.Append("side " + side + " tapes:");
            // Starting at -1 makes the first tape open a new line. After that, each change of
            // sentenceNumber starts another indented line: sentence numbers 0, 0, 1 print "0:_
            // 1:_" and then "2:_" on the next line.
            int sentence = -1;
            foreach (GameObject tape in floor.guidanceTapes[side])
            {
                TapeController t = tape.GetComponent<TapeController>();
                if (t.sentenceNumber != sentence) screen.Append("\n  ");
                sentence = t.sentenceNumber;
                // An unused tape shows an underscore and a used one shows its correct character. A
                // star marks a shining tape.
                screen.Append(tapeNumber++ + ":" + (t.isUsed ? t.correctChar : '_') + (t.isShining ? "* " : " "));
            }
            screen.Append("\nside " + side + " loose cubes:");
            foreach (GameObject cube in floor.textCubes[side])
            {
                CubeController2 c = cube.GetComponent<CubeController2>();
                // cubeNumber goes up for fixed cubes too, even though only loose cubes are
                // printed.
                if (!c.isFixed) screen.Append(" " + cubeNumber + ":" + c.charOnCube + (c.isShining ? "*" : ""));
                cubeNumber++;
            }
            screen.AppendLine();
        }

        foreach (FloorManager2.OnScreenMessage message in floor.messages.Where(m => m.messageCubes.Count > 0))
        {
            // The message is the child texts of its cubes joined in list order with no separator.
            // Messages with no cubes are skipped above.
            screen.AppendLine("message: " + string.Concat(message.messageCubes.Select(m => m.GetComponentInChildren<TextMeshPro>().text)));
        }

        List<string> sounds = new List<string>(), music = new List<string>();
        foreach (AudioSource source in Engine.Objects.Select(g => g.GetComponent<AudioSource>()).Where(s => s != null))
        {
            // For a source not seen before, seen stays 0, so its whole played list is reported
            // once.
            heard.TryGetValue(source, out int seen);
            sounds.AddRange(source.played.Skip(seen));
            heard[source] = source.played.Count;
            // The volume is printed with at most two decimals, so 0.5 prints as "0.5" and 0.333 as
            // "0.33".
            if (source.isPlaying) music.Add(source.clip.name + " " + source.volume.ToString("0.##"));
        }
        screen.AppendLine("heard: " + string.Join(", ", sounds));
        screen.Append("music: " + string.Join(", ", music) + "; sound volume " + AudioListener.volume.ToString("0.##"));
        return screen.ToString();
    }

    /// <summary>
    /// Walks depth first, each parent before its children. An object that is not active itself, or
    /// whose transform is not a RectTransform, is skipped together with everything under it. Each
    /// object goes into one list only: a button wins over text, then toggle, slider and dropdown,
    /// and anything else counts as a panel.
    /// </summary>
    static void Walk(Transform parent, List<string> panels, List<string> texts, List<string> buttons)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject g = parent.GetChild(i).gameObject;
            if (!g.activeSelf || !(g.transform is RectTransform)) continue;
            if (g.GetComponent<Button>() != null) buttons.Add(g.name);
            else if (g.GetComponent<TMP_Text>() != null) AddText(texts, g.name, g.GetComponent<TMP_Text>().text);
            else if (g.GetComponent<Text>() != null) AddText(texts, g.name, g.GetComponent<Text>().text);
            else if (g.GetComponent<Toggle>() != null) texts.Add(g.name + ": " + (g.GetComponent<Toggle>().isOn ? "on" : "off"));
            else if (g.GetComponent<Slider>() != null) texts.Add(g.name + ": " + g.GetComponent<Slider>().value + " of " + g.GetComponent<Slider>().maxValue);
            else if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
                texts.Add(g.name + ": " + string.Join(" | ", d.options.Select((o, n) => (n == d.value ? "*" : "") + n + " " + o.text)));
            else panels.Add(g.name);
            // The walk goes down into every kind of object, so texts and buttons nested under a
            // button or a label are still found.
            Walk(g.transform, panels, texts, buttons);
        }
    }

    static void AddText(List<string> texts, string name, string text)
    {
        // Empty texts are dropped, and line breaks become spaces so that each text stays on one
        // output line.
        if (text != "") texts.Add(name + ": " + text.Replace("\n", " "));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The default folder sits under the user's application-data folder.
        // SpecialFolderOption.Create makes that base folder if it is missing.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "poem-geese");
        // The flags count wherever they appear among the arguments.
        bool testing = args.Contains("--testing"), cheating = args.Contains("--cheat");
        int dataIndex = Array.IndexOf(args, "--data");
        // The argument after --data replaces the default folder. A --data with nothing after it is
        // ignored.
        if (dataIndex >= 0 && dataIndex + 1 < args.Length) data = args[dataIndex + 1];
        Scene.Start(data, testing, cheating);
        Console.WriteLine(Commands.Help);
        // Shows the starting screen before reading any input.
        Console.WriteLine(Commands.Run("look"));
        string line;
        // Ends at end of input or at a line that trims to quit. Quit itself never reaches Run.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Commands.Run(line);
            if (output != "") Console.WriteLine(output);
        }
    }
}
