/*
 * Builds in code the object graph that the game scripts expect. It names the objects they look up,
 * wires every cross-reference between components, sets inspector values, and makes prefab
 * templates kept out of the scene. It also hangs buttons under the panels that show them and
 * attaches control listeners. Start must run first: it creates the data folder and stores the two
 * flags before Engine.Start calls Build, and Build copies those flags into the game manager. The
 * helpers stack on each other: Make makes an object, Ui adds a RectTransform, and Label and Press
 * build on Ui. Ui and Label start hidden, so only objects built with shown true appear at launch.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor's scene and prefabs hold: the objects by the names the code finds, every
/// public field the code reads, the inspector values, the buttons under the panels that show them,
/// and the UI events. Art is left out: nothing is drawn.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Handed to Engine.Start as the scene's name.
    /// </summary>
    public const string Name = "Main";
    /// <summary>
    /// Build reads these two flags, so they are set before Engine.Start runs it.
    /// </summary>
    public static bool isTesting;
    public static bool isCheating;

    /// <summary>Sets the save folder, builds the scene as its builder and runs the first frame.</summary>
    public static void Start(string dataPath, bool testing, bool cheating)
    {
        // Makes any missing parent folders too, and does nothing if the folder already exists.
        System.IO.Directory.CreateDirectory(dataPath);
        // The engine's persistent data path is pointed at this folder before the scene is built.
        Application.persistentDataPath = dataPath;
        isTesting = testing;
        isCheating = cheating;
        Engine.Start(Name, Build);
        // The first frame runs straight after building, before the console shows anything.
        Engine.Frame();
    }

    /// <summary>
    /// With no parent the object sits at the top of the scene. Unlike Ui, it is shown by default.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool shown = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(shown);
        return g;
    }

    /// <summary>
    /// Hidden by default, which is how most panels are left closed at launch.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool shown = false)
    {
        GameObject g = Make(name, parent, shown);
        g.AddComponent<RectTransform>();
        return g;
    }

    static GameObject Label(string name, GameObject parent, bool shown = false)
    {
        GameObject g = Ui(name, parent, shown);
        g.AddComponent<TextMeshProUGUI>();
        return g;
    }

    /// <summary>
    /// The object is named after the enum member, and this name is what Look lists and what Click
    /// matches.
    /// </summary>
    static GameObject Press(ButtonEnum number, GameObject parent, bool shown = true)
    {
        GameObject g = Ui(number.ToString(), parent, shown);
        g.AddComponent<Button>().buttonNumber = number;
        return g;
    }

    /// <summary>
    /// The object and its clip share one name, which is what Look prints for playing music.
    /// </summary>
    static AudioSource Music(string name, GameObject parent)
    {
        AudioSource source = Make(name, parent).AddComponent<AudioSource>();
        source.clip = new AudioClip(name);
        return source;
    }

    /// <summary>
    /// The cube is scaled to width on all three axes, and tapedHeight is half the width: 2.6 gives
    /// 1.3. The template is kept out of the scene so that only its copies appear.
    /// </summary>
    static GameObject Cube(string name, float width, Color correct)
    {
        GameObject cube = Make(name);
        cube.transform.localScale = new Vector3(width, width, width);
        CubeController2 controller = cube.AddComponent<CubeController2>();
        controller.width = width;
        controller.tapedHeight = width / 2;
        controller.colorForCorrectCube = correct;
        cube.AddComponent<MeshRenderer>().material.color = new Color(0.95f, 0.9f, 0.8f);
        cube.AddComponent<Rigidbody>();
        cube.AddComponent<BoxCollider>();
        Make("Text", cube).AddComponent<TextMeshPro>();
        Engine.KeepOutOfScene(cube);
        return cube;
    }

    /// <summary>
    /// This template is also kept out of the scene.
    /// </summary>
    static GameObject Tape(string name)
    {
        GameObject tape = Make(name);
        tape.transform.localScale = new Vector3(0.75f, 0.01f, 3.5f);
        tape.AddComponent<TapeController>();
        tape.AddComponent<MeshRenderer>().material.color = new Color(0.7f, 0.7f, 0.7f, 0.2f);
        tape.AddComponent<BoxCollider>();
        Engine.KeepOutOfScene(tape);
        return tape;
    }

    public static void Build()
    {
        // Camera and walls: the walls are put on the screen's edges by FloorManager2.
        GameObject cameraObject = Make("Main Camera");
        // The camera sits 100 units above the origin. An X rotation of 90 points it straight down
        // at the floor.
        cameraObject.transform.position = new Vector3(0, 100, 0);
        cameraObject.transform.rotation = Quaternion.Euler(90, -90, 0);
        cameraObject.AddComponent<Camera>().fieldOfView = 80;
        GameObject[] walls = new GameObject[4];
        // The array order is top, bottom, left, right, and the four wall fields below are assigned
        // in that same order.
        string[] wallNames = { "Top Wall", "Bottom Wall", "Left Wall", "Right Wall" };
        for (int i = 0; i < 4; i++)
        {
            walls[i] = Make(wallNames[i]);
            walls[i].transform.localScale = new Vector3(60, 100, 2);
        }

        // Audio Manager comes before Game Manager, whose Start loads the sound setting into it.
        GameObject audioObject = Make("Audio Manager");
        // This source sits on the manager's own object. The music sources made later are its
        // children.
        audioObject.AddComponent<AudioSource>();
        AudioManager audioManager = audioObject.AddComponent<AudioManager>();
        audioManager.ding = new AudioClip("ding");
        audioManager.onePlayerWin = new AudioClip("onePlayerWin");
        audioManager.gooseClip = new AudioClip("goose");
        audioManager.applaud = new AudioClip("applaud");
        audioManager.buttonDown = new AudioClip("buttonDown");
        audioManager.buttonUp = new AudioClip("buttonUp");

        PoemController poemController = Make("Poems").AddComponent<PoemController>();
        GameSL gameSL = Make("Save").AddComponent<GameSL>();
        // The tape spawner, cube spawner and floor manager share one object, which is found by the
        // name "Floor Manager".
        GameObject floorObject = Make("Floor Manager");
        FloorManager2 floorManager = floorObject.AddComponent<FloorManager2>();
        TapeSpawner tapeSpawner = floorObject.AddComponent<TapeSpawner>();
        CubeSpawner cubeSpawner = floorObject.AddComponent<CubeSpawner>();
        GameObject gameObject = Make("Game Manager");
        GameManager2 gm = gameObject.AddComponent<GameManager2>();

        gameSL.gameManager = gm;
        gameSL.audioManager = audioManager;

        tapeSpawner.tapePrefab = Tape("Tape");
        tapeSpawner.tapePrefabMedium = Tape("Tape Medium");
        // Both cube templates get the same width and the same correct-cube colour.
        cubeSpawner.cubePrefab = Cube("Cube", 2.6f, new Color(0.6f, 0.9f, 0.6f));
        cubeSpawner.cubePrefabMedium = Cube("Cube Medium", 2.6f, new Color(0.6f, 0.9f, 0.6f));

        floorManager.gameManager = gm;
        floorManager.cubeSpawner = cubeSpawner;
        floorManager.tapeSpawner = tapeSpawner;
        floorManager.poemController = poemController;
        floorManager.gameSL = gameSL;
        floorManager.topWall = walls[0];
        floorManager.bottomWall = walls[1];
        floorManager.leftWall = walls[2];
        floorManager.rightWall = walls[3];
        // Starts as an empty list so that the floor manager can add to it straight away.
        floorManager.shiningCubeControllers = new List<CubeController2>();
        floorManager.messageCubeHeight = 20;
        floorManager.messageCubeX = -30;
        floorManager.messageCubeKerning = 2.6f;
        // The "Text" child is the one Look reads through GetComponentInChildren to spell out a
        // message.
        GameObject messageCube = Make("Message Cube");
        messageCube.AddComponent<MessageCubeController>();
        messageCube.AddComponent<Rigidbody>();
        Make("Text", messageCube).AddComponent<TextMeshPro>();
        Engine.KeepOutOfScene(messageCube);
        floorManager.messageCubePrefab = messageCube;

        gm.cubeSpawner = cubeSpawner;
        gm.poemController = poemController;
        gm.floorManager = floorManager;
        gm.gameSL = gameSL;
        gm.isTesting = isTesting;
        gm.isCheating = isCheating;
        // One score value for each of five steps.
        gm.lvlScore = new[] { 1, 2, 3, 5, 7 };
        gm.backgroundMenu = Music("backgroundMenu", audioObject);
        gm.background1p = Music("background1p", audioObject);
        gm.background2pA = Music("background2pA", audioObject);
        gm.background2pB = Music("background2pB", audioObject);
        // Made with Make, so it is shown and lies outside the canvas.
        gm.cutoff = Make("cutoff");

        // The UI, under one canvas. At launch the menu shows the title, the start and settings
        // buttons and the rank texts.
        GameObject canvas = Ui("Canvas", null, true);
        gm.gameTitle = Ui("gameTitle", canvas, true);
        gm.gameTitleCubes = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Made with Make and so given no RectTransform. Look's walk skips these six objects.
            gm.gameTitleCubes[i] = Make("gameTitleCubes" + i, gm.gameTitle);
            gm.gameTitleCubes[i].AddComponent<CubeControllerGameTitle>();
            gm.gameTitleCubes[i].AddComponent<Rigidbody>().isKinematic = true;
        }

        // The order is single, double, difficultyOther. Only the first button gets a RawImage.
        gm.startButton = new[] { Press(ButtonEnum.startSingle, canvas), Press(ButtonEnum.startDouble, canvas), Press(ButtonEnum.difficultyOther, canvas) };
        gm.startButton[0].AddComponent<RawImage>();
        // No field keeps this button. Click finds it through its button number alone.
        Press(ButtonEnum.settings, canvas);
        gm.eLingTitle = Label("eLingTitle", canvas, true);
        gm.eLingTitle.GetComponent<TextMeshProUGUI>().text = "鹅龄";
        gm.eLing = Label("eLing", canvas, true);
        gm.eJiTitle = Label("eJiTitle", canvas, true);
        gm.eJiTitle.GetComponent<TextMeshProUGUI>().text = "鹅级";
        gm.eJi = Label("eJi", canvas, true);
        gm.recordTimeTitle = Label("recordTimeTitle", canvas);
        gm.recordTime = Label("recordTime", canvas);
        gm.newPoemGet = Ui("newPoemGet", canvas);
        gm.newRecordGet = Ui("newRecordGet", canvas);

        // The three difficulty buttons are shown but their canvas is hidden, so Click reports them
        // as not shown until the canvas opens.
        gm.difficultyButtonsCanvas = Ui("difficultyButtonsCanvas", canvas);
        Press(ButtonEnum.difficulty0, gm.difficultyButtonsCanvas);
        Press(ButtonEnum.difficulty1, gm.difficultyButtonsCanvas);
        Press(ButtonEnum.difficulty2, gm.difficultyButtonsCanvas);

        gm.win = new GameObject[2];
        gm.finish = new GameObject[2];
        gm.finishPoemInfo = new GameObject[2];
        gm.finalTime = new GameObject[2];
        gm.finishTime = new GameObject[2];
        gm.scoreObject = new GameObject[2];
        gm.floorPoemInfo = new GameObject[2];
        gm.controllButtonsCanvas = new GameObject[2];
        gm.confirmButtonsCanvas = new GameObject[2];
        // Index 0 and index 1 of each array belong to the two sides.
        for (int side = 0; side < 2; side++)
        {
            gm.win[side] = Ui("win" + side, canvas);
            gm.finish[side] = Ui("finish" + side, canvas);
            // Shown but placed under a hidden finish panel, so it appears only when that panel
            // opens.
            gm.finishPoemInfo[side] = Label("finishPoemInfo" + side, gm.finish[side], true);
            gm.finalTime[side] = Label("finalTime" + side, gm.win[side], true);
            gm.finishTime[side] = Label("finishTime" + side, gm.finish[side], true);
            gm.scoreObject[side] = Label("scoreObject" + side, canvas);
            // Each side's score text starts at "0".
            gm.scoreObject[side].GetComponent<TextMeshProUGUI>().text = "0";
            gm.floorPoemInfo[side] = Ui("floorPoemInfo" + side, canvas);
            // This uses a world TextMeshPro rather than the UI kind. It still derives from
            // TMP_Text, so Look lists it once it is visible.
            gm.floorPoemInfo[side].AddComponent<TextMeshPro>();
            gm.controllButtonsCanvas[side] = Ui("controllButtonsCanvas" + side, canvas);
            gm.confirmButtonsCanvas[side] = Ui("confirmButtonsCanvas" + side, canvas);
        }
        gm.p0HelpButton = Press(ButtonEnum.help0, gm.controllButtonsCanvas[0]);
        Press(ButtonEnum.pause0, gm.controllButtonsCanvas[0]);
        Press(ButtonEnum.help1, gm.controllButtonsCanvas[1]);
        Press(ButtonEnum.pause1, gm.controllButtonsCanvas[1]);
        Press(ButtonEnum.confirm0, gm.confirmButtonsCanvas[0]);
        Press(ButtonEnum.unconfirm0, gm.confirmButtonsCanvas[0]);
        Press(ButtonEnum.confirm1, gm.confirmButtonsCanvas[1]);
        Press(ButtonEnum.unconfirm1, gm.confirmButtonsCanvas[1]);
        gm.gradeGeese = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            gm.gradeGeese[i] = Ui("gradeGeese" + i, canvas);
        }

        gm.poemTitleSingleCanvas = Ui("poemTitleSingleCanvas", canvas);
        // Shown but placed inside a hidden canvas.
        gm.poemTitleSingleObject = Ui("poemTitleSingleObject", gm.poemTitleSingleCanvas, true);
        gm.poemTitleSingleObject.AddComponent<TextMeshPro>();
        gm.addOil = Ui("addOil", canvas);

        gm.continueEndButtonsCanvas = Ui("continueEndButtonsCanvas", canvas);
        // continue0 and end0 are made here and again under the player-0 canvas, so there are two
        // buttons with each number.
        Press(ButtonEnum.continue0, gm.continueEndButtonsCanvas);
        Press(ButtonEnum.end0, gm.continueEndButtonsCanvas);
        Press(ButtonEnum.continue1, gm.continueEndButtonsCanvas);
        Press(ButtonEnum.end1, gm.continueEndButtonsCanvas);
        gm.p0ContinueEndButtonsCanvas = Ui("p0ContinueEndButtonsCanvas", canvas);
        gm.p0ContinuButton = Press(ButtonEnum.continue0, gm.p0ContinueEndButtonsCanvas);
        gm.p0RetryButton = Press(ButtonEnum.retry0, gm.p0ContinueEndButtonsCanvas);
        gm.p0EndButton = Press(ButtonEnum.end0, gm.p0ContinueEndButtonsCanvas);
        // Placed directly under the canvas and hidden, so only the game manager's field can show
        // it.
        gm.p0SkipButton = Press(ButtonEnum.skip0, canvas, false);

        gm.challengeScoreCanvas = Ui("challengeScoreCanvas", canvas);
        gm.challengeScoreObject = Label("challengeScoreObject", gm.challengeScoreCanvas, true);
        gm.challengeWinCanvas = Ui("challengeWinCanvas", canvas);
        gm.challengeNameObject = Label("challengeNameObject", gm.challengeWinCanvas, true);

        gm.pausePanel = Ui("pausePanel", canvas);
        gm.topPausePanel = Ui("topPausePanel", canvas);
        gm.aboutCanvas = Ui("aboutCanvas", canvas);

        gm.settingsCanvas = Ui("settingsCanvas", canvas);
        Press(ButtonEnum.about, gm.settingsCanvas);
        Press(ButtonEnum.backFromSettings, gm.settingsCanvas);
        gm.clearRecordButton = Press(ButtonEnum.clearRecords, gm.settingsCanvas);
        gm.soundToggle = Ui("soundToggle", gm.settingsCanvas, true).AddComponent<Toggle>();
        // A change of the toggle goes to the audio manager, not to the game manager.
        gm.soundToggle.onValueChanged.AddListener(audioManager.AudioSwitch);
        gm.twoPlayerDropdown = Ui("twoPlayerDropdown", gm.settingsCanvas, true).AddComponent<TMP_Dropdown>();
        foreach (string option in new[] { "按等级", "一年级", "二年级", "三年级", "四年级", "五年级", "六年级" })
        {
            // Seven options, numbered 0 to 6, which is the range pick accepts for twoPlayer.
            gm.twoPlayerDropdown.options.Add(new TMP_Dropdown.OptionData(option));
        }
        gm.twoPlayerDropdown.onValueChanged.AddListener(gm.TwoPlayerGradeChange);

        gm.challengeCanvas = Ui("challengeCanvas", canvas);
        gm.challengeDropdowns = new TMP_Dropdown[3];
                for (int i = 0; i < 3; i++)
        {
            // These dropdowns get no options here. Their order, grade then shi then dynasty,
            // matches the names pick uses.
            gm.challengeDropdowns[i] = Ui("challengeDropdowns" + i, gm.challengeCanvas, true).AddComponent<TMP_Dropdown>();
        }
        gm.challengeDropdowns[0].onValueChanged.AddListener(gm.NewGradeGame);
        gm.challengeDropdowns[1].onValueChanged.AddListener(gm.NewShiGame);
        gm.challengeDropdowns[2].onValueChanged.AddListener(gm.NewDynastyGame);
        Press(ButtonEnum.backFromChallenge, gm.challengeCanvas);

        gm.sliderCanvas = Ui("sliderCanvas", canvas);
        gm.poemSlider = Ui("poemSlider", gm.sliderCanvas, true).AddComponent<Slider>();
        // The new value is dropped. The listener only calls OnSliderChange.
        gm.poemSlider.onValueChanged.AddListener(value => gm.OnSliderChange());
        gm.sliderText = Ui("sliderText", gm.sliderCanvas, true);
        // This uses the legacy Text component, which Look's walk also checks.
        gm.sliderText.AddComponent<Text>();
    }
}
