/*
 * Runs the menus and rounds of a one- or two-player poem game. Start caches text components,
 * builds the poem list and loads saved settings and clears. Update turns keys into pause,
 * continue, help and confirm actions, and the public handlers move play from menu to round to
 * finish to end. GameReady fades the music and runs HideGameTitleThenNextGame, which calls
 * NextGame (two players) or NextGameSingle; both clear the floor, reset the UI, pick poems and
 * after 0.5 s start the floor and the players. FinishGame turns finishes into times, records and
 * challenge progress, and picks the two-player winner. The flags gameIsPaused, hasWinner,
 * isEndingGame and isClearingRecords decide which branch Escape, ContinueGame and the confirm
 * buttons take.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Side numbers 0 and 1 index every per-player array here (player, score, win, finish, finishTime,
/// scoreObject, controllButtonsCanvas). Most arrays that hold text components are filled in Start
/// from the GameObject arrays, so any method that writes text must run after Start.
/// </summary>
public class GameManager2 : MonoBehaviour
{
    public CubeSpawner cubeSpawner;
    public PoemController poemController;
    public FloorManager2 floorManager;
    public GameSL gameSL;
    /// <summary>
    /// Start replaces whatever the Inspector holds with two new PlayerController instances built in
    /// code, one per side.
    /// </summary>
    public PlayerController[] player;
    public GameObject gameTitle;
    public GameObject[] gameTitleCubes;
    public GameObject cutoff;
    public AudioSource background2pA;
    public AudioSource background2pB;
    public AudioSource backgroundMenu;
    public AudioSource background1p;
    /// <summary>
    /// Not an Inspector field: Start looks it up by the scene object name "Audio Manager", so the
    /// scene must contain an object with that exact name and an AudioManager component.
    /// </summary>
    AudioManager audioManager;
    /// <summary>
    /// Its signature matches floorManager.InitiateFloor, so InvokeInitatieInSeconds can call it
    /// after a delay with both players' poem numbers.
    /// </summary>
    delegate void FloorInitiatorHandler(int i, int j); //当需要开始生成单词的时候，这个事件运作
    /// <summary>
    /// Single-player counterpart with one poem number, matching floorManager.InitiateSingleFloor as
    /// used by NextGameSingle and Retry.
    /// </summary>
    delegate void FloorInitiatorSingleHandler(int i); //当需要开始生成单词的时候，这个事件运作

    /// <summary>
    /// isTesting turns on the score slider in Start and makes EJi use sliderValue in place of the
    /// real total; isCheating turns on the S, D and four-tap solve shortcuts in Update.
    /// </summary>
    public bool isTesting;
    public bool isCheating;
    /// <summary>
    /// HideGameTitleThenNextGame sets isSingle just before the first round, so until then it keeps
    /// its Inspector value.
    /// </summary>
    public bool isSingle;
    public bool isSelectingSingleDifficulty;
    /// <summary>
    /// PauseGame sets gameIsPaused; ContinueGame clears it on resume; NextGame and NextGameSingle
    /// clear it too. Escape handling in Update branches on it first, after the confirm dialogs.
    /// </summary>
    public bool gameIsPaused;
    /// <summary>
    /// Escape and P act only while this is true; NextGame, NextGameSingle and Retry set it false.
    /// </summary>
    public bool gameIsActive;
    /// <summary>
    /// Set once both sides have a recorded time in two-player mode, cleared by NextGame. While true
    /// and not paused, ContinueGame starts the next round.
    /// </summary>
    bool hasWinner;
    /// <summary>
    /// Set by Retry and read once by InvokeInitatieSingleInSeconds, which resets it and picks the
    /// StartGame argument from player 0's helpLevel.
    /// </summary>
    bool isRetry;
    /// <summary>
    /// isChallenging marks a single-player challenge run; isRepeatingChallenge marks a run begun
    /// when every challenge poem was already cleared, which stops new progress and skips the normal
    /// win panel.
    /// </summary>
    public bool isChallenging;
    public bool isConfirmingEnding;
    public bool isShowingAbout;
    public bool isLoading;
    public bool gameReady;
    public bool isEndingGame;
    public bool isClearingRecords;
    public bool isRepeatingChallenge;
    public bool tutorialOff = false;
    public int difficulty;
    public int difficulty1;
    public int poemNo;
    public int poemNo1;
    public int twoPlayerGrade;
    public int onePlayerGrade;
    /// <summary>
    /// usedPoems collects every poem index handed out this session plus any loaded challenge
    /// clears. clearedPoems holds the current challenge's clears, is saved by gameSL.SaveChallenge,
    /// and its count becomes ChallengeScore when loaded.
    /// </summary>
    public List<int> usedPoems;
    public List<int> clearedPoems;
    public int[] slowMoveCount;
    /// <summary>
    /// Two-player round wins per side; a tie in FinishGame gives both sides a point.
    /// </summary>
    public int[] score;
    public int gameCount;
    /// <summary>
    /// pauseTimePoint holds the Time.time of the current pause; pauseTimeTotal sums paused seconds
    /// for the round and is subtracted in FinishGame.
    /// </summary>
    public float pauseTimePoint;
    public float pauseTimeTotal;

    /// <summary>
    /// One entry per poem cleared in single-player mode without word help, keeping the best time
    /// and when it was set. EJi turns this list into the rank text.
    /// </summary>
    public List<ClearedPoem> totalClearedPoems;
    /// <summary>
    /// Loaded in Start through gameSL, shown in eLing, and saved again on each
    /// TotalGameCountIncrement.
    /// </summary>
    int totalGameCount;
    public int sliderValue;  //test
    /// <summary>
    /// Per-level weights. Start and EJi multiply them by poemController.levelCount to get four rank
    /// bands; levels 1 and 2 share one band, so lvlScore needs at least five entries.
    /// </summary>
    public int[] lvlScore; // 测试模式下的石子得分
    public int shiMode; // 诗魔，诗仙等。1, 2, 3, 4
    public int dynastyMode; // 1, 2, 3
    /// <summary>
    /// totalOfChallenge counts poems player 0 accepts for the current challenge; ChallengeScore
    /// counts cleared ones. Equality means the challenge is complete, which FinishGame,
    /// ContinueGame and SetSingleDifficultyAndStartGame all test.
    /// </summary>
    public int totalOfChallenge;
    public int ChallengeScore;
    
    public ChallengeMode challengeMode;

    public List<Poem> poems;
    public StyleEnum testStyle;//test
    public YanEnum testYan;
    public StyleEnum testStyle1;//test
    public YanEnum testYan1;

    /// <summary>
    /// The first six values line up with grades 1 to 6 through the cast (newGrade - 1) in
    /// NewGradeGame, e.g. grade 3 gives g3, so their order must not change. The rest are set by
    /// name in NewShiGame and NewDynastyGame.
    /// </summary>
    public enum ChallengeMode { g1, g2, g3, g4, g5, g6, xian, sheng, jing, tang, han, song, mo}

    /// <summary>
    /// poemNo indexes poems, timeRecord is the best time in seconds, and time is a
    /// DateTime.ToBinary value that FinishGame reads back with DateTime.FromBinary.
    /// </summary>
    public class ClearedPoem
    {
        public int poemNo;
        public float timeRecord;
        public long time;

        public ClearedPoem(int poemNo, float timeRecord, long time)
        {
            this.poemNo = poemNo;
            this.timeRecord = timeRecord;
            this.time = time;
        }
    }


    /// <summary>
    /// Only the difference between the two players' help counts is charged, and only to the player
    /// who asked for more help.
    /// </summary>
    public const float penaltyConst = 9f; //每个词语帮助的惩罚秒数；
    public const int middleOffset = 100; //底层和中层的距离

    //Bottom UI
    public GameObject recordTimeTitle;
    public GameObject recordTime;
    public TextMeshProUGUI recordTimeTMP;
    public GameObject newPoemGet;
    public GameObject newRecordGet;
    public GameObject eLingTitle;
    TextMeshProUGUI eLingTitleTMP;
    public GameObject eLing;
    TextMeshProUGUI eLingTMP;
    public GameObject eJiTitle;
    TextMeshProUGUI eJiTitleTMP;
    public GameObject eJi;
    TextMeshProUGUI eJiTMP;

    /// <summary>
    /// Start captures eLingTitle's x position before any shift. Closing the difficulty menu puts
    /// all four grade labels back at this one x value.
    /// </summary>
    float gradePositionX;
    /// <summary>
    /// ChooseSingleDifficulty sets this to -12 and subtracts it from each label's x, which moves
    /// the labels 12 units right.
    /// </summary>
    public float gradeXOffset;

    // FLOOR UI
    public GameObject[] floorPoemInfo; //bottom
    /// <summary>
    /// Start fills slots 0 and 1. NextGame writes each side's "[dynasty]poet" and title lines here
    /// and copies them into finishPoemInfoText.
    /// </summary>
    TextMeshPro[] floorPoemInfoText;

    //MIDDLE or Top UI
    public GameObject[] win; //winning messages
    public GameObject[] finish; //picked poems for finish
    public GameObject[] finishPoemInfo; //poem messages for finish
    TextMeshProUGUI[] finishPoemInfoText;
    public GameObject[] finalTime;
    public GameObject poemTitleSingleCanvas;
    public GameObject poemTitleSingleObject;
    public TextMeshPro poemTitleSingleText;
    public GameObject addOil;


    //Z轴+2640的时候出现（GameEnding 和 游戏结束后 region）
    public GameObject[] finishTime; //底层显示时间//是通关时间，或者是，还在游戏中的时候显示
    /// <summary>
    /// Start caches their text components in scoreText. PauseGame and EndGame enlarge the text to
    /// 168 for the pause overlay, and ResetUI, ContinueGame and UnConfirmButton set it back to 56.
    /// </summary>
    public GameObject[] scoreObject;

    //pause and ending region
    public GameObject[] continueButtons; // continue-end 2p
    /// <summary>
    /// Shared continue/end buttons for two-player mode; single player uses
    /// p0ContinueEndButtonsCanvas instead.
    /// </summary>
    public GameObject continueEndButtonsCanvas; // continue-end 2p

    //1p button
    public GameObject p0ContinueEndButtonsCanvas;
    public GameObject p0SkipButton;
    public GameObject p0ContinuButton;
    public GameObject p0RetryButton;
    public GameObject p0EndButton;

    //Challenge Region
    public GameObject challengeScoreCanvas;
    public GameObject challengeScoreObject;
    TextMeshProUGUI challengeScoreText;

    public GameObject challengeWinCanvas;
    public GameObject challengeNameObject;
    TextMeshProUGUI challengeNameText;

    public GameObject clearRecordButton;

    public GameObject p0HelpButton;

    public GameObject[] controllButtonsCanvas;
    public GameObject[] gradeGeese;
    public GameObject[] startButton;
    public GameObject[] confirmButtonsCanvas;
    public GameObject difficultyButtonsCanvas;
    TextMeshProUGUI[] finishTimeText;
    TextMeshProUGUI[] finalTimeText;
    TextMeshProUGUI[] scoreText;

    public GameObject pausePanel;
    public GameObject topPausePanel;
    public GameObject settingsCanvas;
    public GameObject aboutCanvas;

    public GameObject challengeCanvas;

    // tester zone
    public GameObject sliderCanvas;
    public Slider poemSlider;
    public GameObject sliderText;
    public Toggle soundToggle;

    public TMP_Dropdown twoPlayerDropdown;
    public TMP_Dropdown[] challengeDropdowns; // 0 - onePlayerDropdown; 1 - shiDropdown; 2 - dynastyDropdown


    // 游戏重新加载
    void ResetUI()
    {
        // Hides every round-end, pause and confirm overlay and resets score text to its normal
        // size; only p0SkipButton is turned on. The first two calls read
        // poems[player[side].currentPoemNo], so ResetUI only works after Start has created the
        // players and loaded the poems.
        SetControllButtonsAndGradeGeese(0, false);
        SetControllButtonsAndGradeGeese(1, false);
        
        win[0].SetActive(false);
        win[1].SetActive(false);
        finish[0].SetActive(false);
        finish[1].SetActive(false);
        startButton[0].SetActive(false);
        startButton[1].SetActive(false);
        startButton[2].SetActive(false);
        floorPoemInfo[0].SetActive(false);
        floorPoemInfo[1].SetActive(false);
        poemTitleSingleCanvas.SetActive(false);

        // 正常模式
        pausePanel.SetActive(false);
        // The normal size that PauseGame and EndGame's 168 is undone to.
        scoreText[0].fontSize = 56f;
        scoreText[1].fontSize = 56f;

        continueEndButtonsCanvas.SetActive(false);
        p0ContinueEndButtonsCanvas.SetActive(false);
        p0SkipButton.SetActive(true);
        addOil.SetActive(false);
        confirmButtonsCanvas[0].SetActive(false);
        confirmButtonsCanvas[1].SetActive(false);
        pausePanel.SetActive(false);
        challengeCanvas.SetActive(false);
        challengeWinCanvas.SetActive(false);
        // Also clears the floor manager's messages, so a new round starts without leftover floor
        // text.
        floorManager.ResetMessages();

        // Record Time
        recordTimeTitle.SetActive(false);
        // Hides the single-player record and rank labels that FinishGame may have shown.
        recordTime.SetActive(false);
        newPoemGet.SetActive(false);
        newRecordGet.SetActive(false);
        eLingTitle.SetActive(false);
        eLing.SetActive(false);
        eJiTitle.SetActive(false);
        eJi.SetActive(false);
    }

    void Start()
    {
        // Order matters below: the poem database is built and cached in poems before anything that
        // indexes poems, and EJi runs only after totalClearedPoems and the level data exist.
        SetTitleCubeMovement();
        poemController.PoemDataBase();
        poems = poemController.poems;
        usedPoems = new List<int>();
        clearedPoems = new List<int>();
        audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();

        // The players are built in code with their side numbers, which replaces the Inspector
        // array.
        player = new PlayerController[2];
        player[0] = new PlayerController(0);
        player[1] = new PlayerController(1);
        slowMoveCount = new int[2];

        // 用时
        finishTimeText = new TextMeshProUGUI[2];
        // Each GameObject array is turned into a parallel text-component array once, so later
        // writes skip GetComponent.
        finishTimeText[0] = finishTime[0].GetComponent<TMPro.TextMeshProUGUI>();
        finishTimeText[1] = finishTime[1].GetComponent<TMPro.TextMeshProUGUI>();

        finishPoemInfoText = new TextMeshProUGUI[2];
        finishPoemInfoText[0] = finishPoemInfo[0].GetComponent<TMPro.TextMeshProUGUI>();
        finishPoemInfoText[1] = finishPoemInfo[1].GetComponent<TMPro.TextMeshProUGUI>();

        challengeScoreText = challengeScoreObject.GetComponent<TMPro.TextMeshProUGUI>();

        finalTimeText = new TextMeshProUGUI[2];
        finalTimeText[0] = finalTime[0].GetComponent<TMPro.TextMeshProUGUI>();
        finalTimeText[1] = finalTime[1].GetComponent<TMPro.TextMeshProUGUI>();

        scoreText = new TextMeshProUGUI[2];
        scoreText[0] = scoreObject[0].GetComponent<TMPro.TextMeshProUGUI>();
        scoreText[1] = scoreObject[1].GetComponent<TMPro.TextMeshProUGUI>();

        // 正常模式
        floorPoemInfoText = new TextMeshPro[3];
        floorPoemInfoText[0] = floorPoemInfo[0].GetComponent<TMPro.TextMeshPro>();
        floorPoemInfoText[1] = floorPoemInfo[1].GetComponent<TMPro.TextMeshPro>();

        challengeNameText = challengeNameObject.GetComponent<TMPro.TextMeshProUGUI>();

        //singlePlayerMode
        poemTitleSingleText = poemTitleSingleObject.GetComponent<TMPro.TextMeshPro>();

        score = new int[2];
        gameIsActive = false;

        // Settings load before the sound toggle is set, so the toggle shows the saved
        // AudioManager.SoundOn state.
        gameSL.LoadSettings();
        soundToggle.GetComponent<Toggle>().isOn = audioManager.SoundOn;

        // A fresh empty list is created just before gameSL.LoadTotalCountAndClear, whose return
        // value becomes the total game count; EJi then scores whatever the list holds.
        totalClearedPoems = new List<ClearedPoem>();
        totalGameCount = gameSL.LoadTotalCountAndClear();

        recordTimeTMP = recordTime.GetComponent<TMPro.TextMeshProUGUI>();

        eLingTMP = eLing.GetComponent<TMPro.TextMeshProUGUI>();
        eLingTMP.text = totalGameCount.ToString();
        eLingTitleTMP = eLingTitle.GetComponent<TMPro.TextMeshProUGUI>();
        eJiTitleTMP = eJiTitle.GetComponent<TMPro.TextMeshProUGUI>();
        eJiTMP = eJi.GetComponent<TMPro.TextMeshProUGUI>();
        // Rank text is computed once at startup; in testing mode OnSliderChange recomputes it.
        eJiTMP.text = EJi();

        // Captured before ChooseSingleDifficulty can shift the labels, so it can be restored
        // later.
        gradePositionX = eLingTitle.transform.localPosition.x;

        backgroundMenu.Play();

        // The slider range runs from 0 to the sum of the four rank bands, so every rank EJi can
        // produce can be previewed.
        if (isTesting)
        {
            sliderCanvas.SetActive(true);
            poemSlider.enabled = true;
            poemSlider.minValue = 0;
            int[] scoreLevel = new int[4];
            // Same band formula as EJi. Example: levelCount {10,20,10,…} and lvlScore {1,2,3,…}
            // give band 0 = 10 and band 1 = 20×2 + 10×3 = 70.
            scoreLevel[0] = poemController.levelCount[0] * lvlScore[0];
            scoreLevel[1] = poemController.levelCount[1] * lvlScore[1] + poemController.levelCount[2] * lvlScore[2];
            scoreLevel[2] = poemController.levelCount[3] * lvlScore[3];
            scoreLevel[3] = poemController.levelCount[4] * lvlScore[4];
            poemSlider.maxValue = scoreLevel[0] + scoreLevel[1] + scoreLevel[2] + scoreLevel[3];
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Escape works only during a round.
        if (Input.GetKeyDown(KeyCode.Escape) && gameIsActive)
        {
            // Order of checks: an open confirm dialog is cancelled first; otherwise a pause is
            // resumed. An unfinished game is paused. A finished one (two-player with a winner, or
            // single player done) goes to ContinueGame, which then advances.
            if (isConfirmingEnding || isClearingRecords)
                UnConfirmButton(0); //0 is just useless here, only used for two players
            else if (gameIsPaused)
                ContinueGame();
            else if (!isSingle && !hasWinner)
                PauseGame(0);
            else if (!isSingle && hasWinner)
                ContinueGame();
            else if (isSingle && !player[0].hasFinished)
                PauseGame(0);
            else if (isSingle && player[0].hasFinished)
                ContinueGame();
        }

        // Debug shortcut: with isCheating set, S marks player 0 finished and asks the floor
        // manager to solve side 0, and D does the same for side 1.
        if (Input.GetKeyDown(KeyCode.S) && isCheating)//********************CHEATING************************
        {
            player[0].hasFinished = true;
            floorManager.Solve(0);
        }

        // Same shortcut by touch: the first touch's tapCount reaching 4 solves side 0.
        if (Input.touchCount > 0 && isCheating)//********************CHEATING*****************super easy to tap four times on an iphone i guess 
        {
            if (Input.GetTouch(0).tapCount >= 4)
            {
                player[0].hasFinished = true;
                floorManager.Solve(0);
            }
        }

        if (Input.GetKeyDown(KeyCode.D) && isCheating)//********************CHEATING************************
        {
            player[1].hasFinished = true;
            floorManager.Solve(1);
        }

        // H and J call Help for side 0 and side 1. This code does not check gameIsActive or pause
        // before the call.
        if (Input.GetKeyDown(KeyCode.H))
        {
            player[0].Help();
        }//help left

        if (Input.GetKeyDown(KeyCode.J))
        {
            player[1].Help();
        }//help right

        // P pauses only during a round.
        if (Input.GetKeyDown(KeyCode.P) && gameIsActive)
        {
            // PauseGame only stores pauseTimePoint when not already paused, so repeated P presses
            // keep the first pause start.
            PauseGame(0);
        }
        // isShowingAbout is set 0.1 s after About opens, so the click that opened the panel does
        // not close it. After that, any touch, click or Escape returns to settings.
        if (isShowingAbout)
        {
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                aboutCanvas.SetActive(false);
                settingsCanvas.SetActive(true);
                isShowingAbout = false;
            }
        }
    }

    /// <summary>
    /// Saves after every increment, so the count survives a scene reload or a quit.
    /// </summary>
    public void TotalGameCountIncrement()
    {
        totalGameCount++;
        gameSL.SaveTotalGameCount(totalGameCount);
    }

    /// <summary>
    /// Builds the rank text. Each cleared poem adds points by level (0→1, 1→2, 2→3, 3→5, higher→7),
    /// and the total falls into one of four bands sized by lvlScore × levelCount. Each band is
    /// split into equal integer steps, and the step picks a suffix.
    /// </summary>
    string EJi()
    {
        string result = "";
        int totalScore = 0;
        int[] scoreLevel = new int[4];
        scoreLevel[0] = poemController.levelCount[0] * lvlScore[0];
        scoreLevel[1] = poemController.levelCount[1] * lvlScore[1] + poemController.levelCount[2] * lvlScore[2];
        scoreLevel[2] = poemController.levelCount[3] * lvlScore[3];
        scoreLevel[3] = poemController.levelCount[4] * lvlScore[4];
        foreach (ClearedPoem cp in totalClearedPoems)
        {
            switch (poems[cp.poemNo].level)
            {
                case 0:
                    totalScore += 1;
                    break;
                case 1:
                    totalScore += 2;
                    break;
                case 2:
                    totalScore += 3;
                    break;
                case 3:
                    totalScore += 5;
                    break;
                default:
                    totalScore += 7;
                    break;
            }
        }
        // In testing mode the slider value replaces the real total, and the band sizes are logged.
        if (isTesting)
        {
            totalScore = sliderValue;
            Debug.Log(totalScore);
            Debug.Log(scoreLevel[0]);
            Debug.Log(scoreLevel[1]);
            Debug.Log(scoreLevel[2]);
            Debug.Log(scoreLevel[3]);
        }
        // Zero points gives the starting rank without a suffix. The later branches check the bands
        // in turn against their cumulative upper bounds.
        if (totalScore == 0) //鹅蛋阶段
        {
            result = "鹅蛋";
        }
        else if (totalScore <= scoreLevel[0])
        {
            result = "幼鹅";
            // Band 0 has 5 steps. Example: scoreLevel[0]=20 gives a step of 20/5=4, and totalScore
            // 9 gives 9/4=2, the third suffix. At the top, 20/4=5 falls to default, which case 4
            // shares.
            switch (totalScore / (scoreLevel[0] / 5))
            {
                case 0:
                    result += "破壳";
                    break;
                case 1:
                    result += "三分熟";
                    break;
                case 2:
                    result += "五分熟";
                    break;
                case 3:
                    result += "七分熟";
                    break;
                case 4:
                default:
                    result += "全熟";
                    break;
            }
        }
        else if (totalScore <= scoreLevel[0] + scoreLevel[1])
        {
            result = "强鹅";
            // The lower band is subtracted first, then the result is split into 15 steps. Example:
            // scoreLevel[0]=20, scoreLevel[1]=60, totalScore 50 gives (50−20)/(60/15)=30/4=7, case
            // 7. Integer division leaves any overflow to the default suffix.
            switch ((totalScore - scoreLevel[0]) / (scoreLevel[1] / 15))
            {
                case 0:
                    result += "入门下";
                    break;
                case 1:
                    result += "入门中";
                    break;
                case 2:
                    result += "入门上";
                    break;
                case 3:
                    result += "见习下";
                    break;
                case 4:
                    result += "见习中";
                    break;
                case 5:
                    result += "见习上";
                    break;
                case 6:
                    result += "初级下";
                    break;
                case 7:
                    result += "初级中";
                    break;
                case 8:
                    result += "初级上";
                    break;
                case 9:
                    result += "中级下";
                    break;
                case 10:
                    result += "中级中";
                    break;
                case 11:
                    result += "中级上";
                    break;
                case 12:
                    result += "高级下";
                    break;
                case 13:
                    result += "高级中";
                    break;
                case 14:
                default:
                    result += "高级上";
                    break;
            }
        }
        else if (totalScore <= scoreLevel[0] + scoreLevel[1] + scoreLevel[2])
        {
            result = "狠鹅";
            // Same pattern with 27 steps over band 2. Example: band size 54 gives a step of 2, so
            // an offset of 11 lands on case 5. The last two suffixes are the top steps, and
            // overflow again falls to default.
            switch ((totalScore - scoreLevel[0] - scoreLevel[1]) / (scoreLevel[2] / 27))
            {
                case 0:
                    result += "五等男";
                    break;
                case 1:
                    result += "四等男";
                    break;
                case 2:
                    result += "三等男";
                    break;
                case 3:
                    result += "二等男";
                    break;
                case 4:
                    result += "一等男";
                    break;
                case 5:
                    result += "五等子";
                    break;
                case 6:
                    result += "四等子";
                    break;
                case 7:
                    result += "三等子";
                    break;
                case 8:
                    result += "二等子";
                    break;
                case 9:
                    result += "一等子";
                    break;
                case 10:
                    result += "五等伯";
                    break;
                case 11:
                    result += "四等伯";
                    break;
                case 12:
                    result += "三等伯";
                    break;
                case 13:
                    result += "二等伯";
                    break;
                case 14:
                    result += "一等伯";
                    break;
                case 15:
                    result += "五等侯";
                    break;
                case 16:
                    result += "四等侯";
                    break;
                case 17:
                    result += "三等侯";
                    break;
                case 18:
                    result += "二等侯";
                    break;
                case 19:
                    result += "一等侯";
                    break;
                case 20:
                    result += "五等公";
                    break;
                case 21:
                    result += "四等公";
                    break;
                case 22:
                    result += "三等公";
                    break;
                case 23:
                    result += "二等公";
                    break;
                case 24:
                    result += "一等公";
                    break;
                case 25:
                    result += "王";
                    break;
                case 26:
                default:
                    result += "皇";
                    break;
            }
        }
        else if (totalScore < scoreLevel[0] + scoreLevel[1] + scoreLevel[2] + scoreLevel[3])
        {
            result = "神鹅";
            // 24 steps over band 3. Example: scoreLevel[3]=48 gives a step of 2, and an offset of
            // 21 gives 10, the first of the amateur grades. Case 23 and beyond use the default
            // suffix.
            switch ((totalScore - scoreLevel[0] - scoreLevel[1] - scoreLevel[2]) / (scoreLevel[3] / 24))
            {
                case 0:
                    result += "10级";
                    break;
                case 1:
                    result += "9级";
                    break;
                case 2:
                    result += "8级";
                    break;
                case 3:
                    result += "7级";
                    break;
                case 4:
                    result += "6级";
                    break;
                case 5:
                    result += "5级";
                    break;
                case 6:
                    result += "4级";
                    break;
                case 7:
                    result += "3级";
                    break;
                case 8:
                    result += "2级";
                    break;
                case 9:
                    result += "1级";
                    break;
                case 10:
                    result += "业余初段";
                    break;
                case 11:
                    result += "业余二段";
                    break;
                case 12:
                    result += "业余三段";
                    break;
                case 13:
                    result += "业余四段";
                    break;
                case 14:
                    result += "业余五段";
                    break;
                case 15:
                    result += "初段";
                    break;
                case 16:
                    result += "二段";
                    break;
                case 17:
                    result += "三段";
                    break;
                case 18:
                    result += "四段";
                    break;
                case 19:
                    result += "五段";
                    break;
                case 20:
                    result += "六段";
                    break;
                case 21:
                    result += "七段";
                    break;
                case 22:
                    result += "八段";
                    break;
                default:
                    result += "九段";
                    break;
            }
        }
        else if (totalScore >= scoreLevel[0] + scoreLevel[1] + scoreLevel[2] + scoreLevel[3])
        {
            // Reached at or above the full sum of all four bands, with no suffix.
            result = "神鹅神";
        }
        return result;
    }

    /// <summary>
    /// side is not used here; one pause covers both players. The pause start time is kept so
    /// ContinueGame can add the paused span to pauseTimeTotal; a second pause keeps the first's.
    /// </summary>
    public void PauseGame(int side)
    {
        // PAUSE
        pausePanel.SetActive(true);
        // Only the first pause sets the start time, so pausing again while paused does not lose
        // the span that ContinueGame will add.
        if (!gameIsPaused) pauseTimePoint = Time.time;
        gameIsPaused = true;

        // Two-player mode shows the shared continue/end canvas and enlarges both scores; single
        // player shows only player 0's buttons.
        if (!isSingle)
        {
            continueEndButtonsCanvas.SetActive(true);
            scoreText[0].fontSize = 168f;
            scoreText[1].fontSize = 168f;
        }
        if (isSingle)
        {
            p0ContinueEndButtonsCanvas.SetActive(true);
        }
    }

    /// <summary>
    /// Handles three cases: advancing after a single-player finish, starting the next two-player
    /// round once a winner exists, or resuming from pause. The single-player finish check comes
    /// first, so once player 0 has finished in single mode this always advances, even while paused.
    /// </summary>
    public void ContinueGame()
    {
        // This is for middle player to continue,
        // this should never be called for the bottum if the middle player haven't pause it.

        if (player[0].hasFinished && isSingle) //单人结束以后，回去magically取 continue。可能只有这种情况
        {
            // When every challenge poem is cleared, Continue opens the end-confirm dialog instead
            // of loading another poem.
            if (isChallenging && ChallengeScore == totalOfChallenge)
            {
                EndGame(0);
            }
            else NextGameSingle();
        }

        else if (hasWinner && !gameIsPaused) // 双人的时候，自动调用以后这两个值都为通过
        {
            NextGame();
        }
        else if (gameIsPaused) //********************PAUSE********************
        {
            // Cleared before the accumulation below. pauseTimePoint stays set but is overwritten
            // by the next PauseGame.
            gameIsPaused = false;

            pausePanel.SetActive(false);

            // Accumulates the round's paused time (StartGame resets it). FinishGame subtracts this
            // total from each player's elapsed time.
            pauseTimeTotal += Time.time - pauseTimePoint;

            // Both button canvases are hidden whichever mode is active, and the score size returns
            // to 56.
            continueEndButtonsCanvas.SetActive(false);
            p0ContinueEndButtonsCanvas.SetActive(false);

            scoreText[0].fontSize = 56f;
            scoreText[1].fontSize = 56f;

        }
        else
        {
            Debug.Log("why me?");
        }
    }

    /// <summary>
    /// Called when a player completes a poem. Elapsed time is measured from the player's own start
    /// time minus the round's paused time.
    /// </summary>
    public void FinishGame(int side)
    {
        // Example: a start at Time.time 100, a finish at 190 and 15 s of pauses give gameTime 75.
        // Because pauseTimeTotal is per round, a pause taken before one player started still
        // counts against that player.
        player[side].gameTime = Time.time - player[side].gameStartTime - pauseTimeTotal;
        player[side].timeRecorded = true;

        // Controls are hidden for the finished side only; in two-player mode the other side keeps
        // playing.
        controllButtonsCanvas[side].SetActive(false);

        // This shows the raw time. In two-player mode a help penalty may be appended later as
        // "+N".
        finishTimeText[side].text = TimeString(player[side].gameTime);

        if (isSingle)
        {
            // Records, new-clear credit and challenge progress happen only when player 0 used no
            // word help. Otherwise the else branch shows the encouragement panel and the
            // continue/end buttons.
            if (player[0].wordHelped < 1)                      // do not help
            {
                bool newPoem = true;
                // Scans every saved clear for this poem. A lower time replaces the record with the
                // current timestamp and saves; otherwise the stored best time is shown. An
                // example: record 80.0 s, this run 75.0 s, so record becomes 75.0 s.
                foreach (ClearedPoem cp in totalClearedPoems)
                {
                    if (cp.poemNo == player[side].currentPoemNo)
                    {
                        newPoem = false;
                        if (cp.timeRecord > player[side].gameTime)
                        {
                            Debug.Log("New record! Previous record was " + cp.timeRecord + " set in " + DateTime.FromBinary(cp.time)); //previous high score
                            newRecordGet.SetActive(true);
                            cp.timeRecord = player[side].gameTime;
                            cp.time = System.DateTime.Now.ToBinary();
                            gameSL.SaveTotalClear();
                        }
                        else
                        {
                            recordTimeTMP.text = TimeString(cp.timeRecord);
                            recordTimeTitle.SetActive(true);
                            recordTime.SetActive(true);
                        }
                    }
                }
                // The first clear of a poem is appended with its time and saved, and this also
                // raises the EJi score for the next computation.
                if (newPoem)
                {
                    Debug.Log("new finish.");
                    newPoemGet.SetActive(true);
                    totalClearedPoems.Add(new ClearedPoem(player[side].currentPoemNo, player[side].gameTime, System.DateTime.Now.ToBinary()));
                    gameSL.SaveTotalClear();
                }
                if (isChallenging)
                {
                    // A poem counts toward the challenge once: only if clearedPoems lacks it and
                    // this is not a repeat run. Then the list is saved and the "score/total" text
                    // is updated.
                    bool newCP = true;
                    foreach (int cp in clearedPoems)
                    {
                        if (cp == player[0].currentPoemNo)
                        {
                            newCP = false;
                            break;
                        }
                    }

                    if (newCP && !isRepeatingChallenge)
                    {
                        clearedPoems.Add(player[0].currentPoemNo);
                        gameSL.SaveChallenge(clearedPoems);
                        ChallengeScore++;
                        challengeScoreText.text = ChallengeScore + "/" + totalOfChallenge;
                    }
                }

                // The normal win panel, final time, poem title and win sound show unless this is a
                // repeat challenge run.
                if (!isChallenging || !isRepeatingChallenge)
                {
                    win[0].SetActive(true);
                    finalTimeText[0].text = TimeString(player[0].gameTime); //底层显示时间

                    poemTitleSingleCanvas.SetActive(true);
                    p0SkipButton.SetActive(false);
                    p0ContinueEndButtonsCanvas.SetActive(true);

                    audioManager.PlayOnePlayerWin();
                }
                // On challenge completion, only the End button is left, moved to anchored position
                // (0, 191) on the single-player canvas.
                if (ChallengeScore == totalOfChallenge && isChallenging)
                {
                    p0ContinuButton.SetActive(false);
                    p0RetryButton.SetActive(false);
                    p0SkipButton.SetActive(false);
                    p0EndButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 191, 0);
                    p0ContinueEndButtonsCanvas.SetActive(true);
                }
                // A repeat run shows the challenge win at once, since no normal win panel was
                // shown. Otherwise a 1 s delay lets the normal win panel show before
                // ChallengeWinCoRoutine hides it.
                if (ChallengeScore == totalOfChallenge && isChallenging)
                {
                    if (isRepeatingChallenge)
                    {
                        StartCoroutine(ChallengeWinCoRoutine(0f));
                        poemTitleSingleCanvas.SetActive(true);
                    }
                    else 
                    {
                        StartCoroutine(ChallengeWinCoRoutine(1f));
                    }
                }
                
            }
            else
            {
                addOil.SetActive(true);
                p0SkipButton.SetActive(false);
                p0ContinueEndButtonsCanvas.SetActive(true);
            }
        }
        else
        {
            // The winner is decided only after both sides have a recorded time. The first finisher
            // takes the else branch, which fades background A into B over 0.5 s, and then shows
            // its finish panel through the !hasWinner block below.
            if (player[0].timeRecorded && player[1].timeRecorded) //only performed when both picked the octagon 
            {

                hasWinner = true;

                // helpDifference > 0 means player 0 used more help. Example: helps 3 and 1 give
                // helpDifference = 2, so player 0 gets 2 × 9 = 18 s added. When helpDifference < 0,
                // subtracting penaltyConst × helpDifference adds the same positive amount to
                // player 1.
                int helpDifference = player[0].wordHelped - player[1].wordHelped;
                if (helpDifference > 0)
                {
                    player[0].gameTime += penaltyConst * helpDifference;
                    // Appends the penalty to this side's shown time, e.g. "01:15" becomes
                    // "01:15+18". The final times below include the penalty.
                    finishTimeText[0].text += "+" + penaltyConst * helpDifference; //加时效果
                }
                if (helpDifference < 0)
                {
                    player[1].gameTime -= penaltyConst * helpDifference;
                    finishTimeText[1].text += "+" + -penaltyConst * helpDifference; //加时效果
                }

                finalTimeText[0].text = TimeString(player[0].gameTime); ; //底层显示时间
                finalTimeText[1].text = TimeString(player[1].gameTime); ; //底层显示时间


                // Lower adjusted time wins: the winner gets the win banner, a point and
                // WinGameDifficulty, and the loser gets LoseGameDifficulty. The three tests are
                // exclusive, so exactly one runs.
                if (player[0].gameTime < player[1].gameTime)
                {
                    player[0].WinGameDifficulty();
                    player[1].LoseGameDifficulty();

                    win[0].SetActive(true);
                    floorPoemInfo[0].SetActive(true);
                    floorPoemInfo[1].SetActive(false);
                    finish[0].SetActive(false);
                    finish[1].SetActive(true);
                    score[0]++; ;
                    scoreText[0].text = score[0].ToString();
                    continueEndButtonsCanvas.SetActive(true);
                }
                if (player[0].gameTime > player[1].gameTime)
                {
                    player[1].WinGameDifficulty();
                    player[0].LoseGameDifficulty();
                    win[1].SetActive(true);
                    floorPoemInfo[1].SetActive(true);
                    floorPoemInfo[0].SetActive(false);
                    finish[0].SetActive(true);
                    finish[1].SetActive(false);
                    score[1]++;
                    scoreText[1].text = score[1].ToString();

                    continueEndButtonsCanvas.SetActive(true);
                }
                // On an exact tie both sides get a win banner, DrawGame and a point.
                if (player[0].gameTime == player[1].gameTime)
                {
                    win[0].SetActive(true);
                    finish[0].SetActive(false);
                    player[0].DrawGame();
                    score[0]++; ;
                    scoreText[0].text = score[0].ToString();
                    win[1].SetActive(true);
                    finish[1].SetActive(false);
                    player[1].DrawGame();
                    score[1] += 1;
                    scoreText[1].text = score[1].ToString();



                    continueEndButtonsCanvas.SetActive(true);
                }
                // Applause and gameCount run once per decided round, not on the first finisher's
                // call.
                audioManager.Applaud();
                gameCount++;
            }
            else
            { //When only one picked the octagon.
                StartCoroutine(FadeoutPlayNext(background2pA, background2pB, 0.5f));
            }
            // True only for the first finisher in two-player mode: its finish banner replaces its
            // floor title while the other player continues.
            if (!hasWinner) //当底层或者中层完成的时候，显示Finish，同时显示pannel，显示底层或者中层完成了的诗
            {
                finish[side].SetActive(true);
                floorPoemInfo[side].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits the given seconds, then swaps player 0's win panel for the challenge-complete panel
    /// with applause.
    /// </summary>
    IEnumerator ChallengeWinCoRoutine(float second)
    {
        yield return new WaitForSeconds(second);

        win[0].SetActive(false);
        challengeWinCanvas.SetActive(true);
        audioManager.Applaud();
    }

    /// <summary>
    /// Both modes set isConfirmingEnding and isEndingGame, so ConfirmButton reloads the scene and
    /// UnConfirmButton or Escape backs out. Two-player mode also covers the board with the pause
    /// panel and enlarged scores.
    /// </summary>
    public void EndGame(int side) //现在暂时只有单人模式会用到这几个button
    {
        // ENDING
        if (!isSingle)
        {
            isConfirmingEnding = true;
            continueEndButtonsCanvas.SetActive(false);
            confirmButtonsCanvas[side].SetActive(true);
            pausePanel.SetActive(true);

            scoreText[0].fontSize = 168f;
            scoreText[1].fontSize = 168f;
        }
        if (isSingle)
        {
            isConfirmingEnding = true;
            p0ContinueEndButtonsCanvas.SetActive(false);
            confirmButtonsCanvas[side].SetActive(true);
        }
        isEndingGame = true;
    }

    /// <summary>
    /// The ending check comes first. Confirming an end reloads the scene, which drops all unsaved
    /// state. Confirming a clear empties and saves the challenge list, resets ChallengeScore to 0
    /// and closes the dialog.
    /// </summary>
    public void ConfirmButton(int side)
    {
        if (isEndingGame)
        {
            isEndingGame = false;
            ReloadGame();
        }
        else if (isClearingRecords)
        {
            clearedPoems.Clear();
            ChallengeScore = 0;
            challengeScoreText.text = ChallengeScore + "/" + totalOfChallenge;
            gameSL.SaveChallenge(clearedPoems);
            confirmButtonsCanvas[0].SetActive(false);
            topPausePanel.SetActive(false);
            isClearingRecords = false;
        }
    }

    /// <summary>
    /// Reuses confirm canvas 0 under the top pause panel; ConfirmButton or UnConfirmButton closes
    /// it, as does Escape while a round is active.
    /// </summary>
    public void ClearRecords()
    {
        isClearingRecords = true;
        topPausePanel.SetActive(true);
        confirmButtonsCanvas[0].SetActive(true);
    }

    /// <summary>
    /// side is not read. Backing out of an end restores the continue/end buttons. If the game was
    /// paused, the pause panel stays for the pause menu; otherwise the pause panel is hidden and,
    /// in two-player mode, the scores return to 56.
    /// </summary>
    public void UnConfirmButton(int side)
    {
        if (isEndingGame)
        {
            if (!isSingle)
            {
                if (gameIsPaused)
                {
                    confirmButtonsCanvas[0].SetActive(false);
                    confirmButtonsCanvas[1].SetActive(false);
                    continueEndButtonsCanvas.SetActive(true);
                    isConfirmingEnding = false;
                }
                else
                {
                    confirmButtonsCanvas[0].SetActive(false);
                    confirmButtonsCanvas[1].SetActive(false);
                    continueEndButtonsCanvas.SetActive(true);

                    scoreText[0].fontSize = 56f;
                    scoreText[1].fontSize = 56f;

                    pausePanel.SetActive(false);
                    isConfirmingEnding = false;
                }
            }
            if (isSingle)
            {
                if (gameIsPaused)
                {
                    confirmButtonsCanvas[0].SetActive(false);
                    p0ContinueEndButtonsCanvas.SetActive(true);
                    isConfirmingEnding = false;
                }
                else
                {
                    confirmButtonsCanvas[0].SetActive(false);
                    p0ContinueEndButtonsCanvas.SetActive(true);

                    pausePanel.SetActive(false);
                    isConfirmingEnding = false;
                }
            }
            isEndingGame = false;
        }
        else if (isClearingRecords)
        {
            confirmButtonsCanvas[0].SetActive(false);
            topPausePanel.SetActive(false);
            isClearingRecords = false; ;
        }
    }

    /// <summary>
    /// Toggles the single-player difficulty menu. Opening hides the other two start buttons, dims
    /// the single-player button to half alpha and moves the four grade labels right and
    /// left-aligned; closing undoes each change.
    /// </summary>
    public void ChooseSingleDifficulty()
    {
        if (!isSelectingSingleDifficulty)                // 点击1P游戏后。（可以理解为详细菜单弹出）
        {
            difficultyButtonsCanvas.SetActive(true);
            isSelectingSingleDifficulty = true;
            startButton[1].SetActive(false);
            startButton[2].SetActive(false);
            startButton[0].GetComponent<RawImage>().color = new Color(1, 1, 1, 0.5f);

            //Grade Game
            gradeXOffset = -12;
            // Subtracting -12 moves each label 12 units right, e.g. x 0 becomes 12. Closing sets x
            // back to gradePositionX, not to each label's own earlier x.
            eLingTitle.transform.localPosition = new Vector3(eLingTitle.transform.localPosition.x - gradeXOffset, eLingTitle.transform.localPosition.y, 0); ;
            eLingTitleTMP.alignment = TextAlignmentOptions.Left;
            eLing.transform.localPosition = new Vector3(eLing.transform.localPosition.x - gradeXOffset, eLing.transform.localPosition.y, 0);
            eLingTMP.alignment = TextAlignmentOptions.Left;

            eJiTitle.transform.localPosition = new Vector3(eJiTitle.transform.localPosition.x - gradeXOffset, eJiTitle.transform.localPosition.y, 0);
            eJiTitleTMP.alignment = TextAlignmentOptions.Left;
            eJi.transform.localPosition = new Vector3(eJi.transform.localPosition.x - gradeXOffset, eJi.transform.localPosition.y, 0);
            eJiTMP.alignment = TextAlignmentOptions.Left;
        }
        else                              // 再次点击1P游戏  （菜单关闭）
        {
            isSelectingSingleDifficulty = false;
            difficultyButtonsCanvas.SetActive(false);
            startButton[1].SetActive(true);
            startButton[2].SetActive(true);
            startButton[0].GetComponent<RawImage>().color = new Color(1, 1, 1, 1f);
            eLingTitle.transform.localPosition = new Vector3(gradePositionX, eLingTitle.transform.localPosition.y, 0); ;
            eLing.transform.localPosition = new Vector3(gradePositionX, eLing.transform.localPosition.y, 0);
            eJiTitle.transform.localPosition = new Vector3(gradePositionX, eJiTitle.transform.localPosition.y, 0);
            eJi.transform.localPosition = new Vector3(gradePositionX, eJi.transform.localPosition.y, 0);
            eLingTitleTMP.alignment = TextAlignmentOptions.Center;
            eLingTMP.alignment = TextAlignmentOptions.Center;
            eJiTitleTMP.alignment = TextAlignmentOptions.Center;
            eJiTMP.alignment = TextAlignmentOptions.Center;
        }
    }

    /// <summary>
    /// difficulty -1 starts the challenge set up by NewGradeGame, NewShiGame or NewDynastyGame. 0,
    /// 1 and 2 set player 0's level range to [0,0], [1,2] or [3,4]. Every path ends in
    /// GameReady(1).
    /// </summary>
    public void SetSingleDifficultyAndStartGame(int difficulty)
    {
        // ***************************UI NOT CLEAR
        difficultyButtonsCanvas.SetActive(false);
        // Also restores full alpha, which ChooseSingleDifficulty had dimmed.
        startButton[0].SetActive(false);
        startButton[0].GetComponent<RawImage>().color = new Color(1, 1, 1, 1f);
        switch (difficulty)               // 难度是否改靠下？
        {
            case -1:
                challengeScoreCanvas.SetActive(true);
                isChallenging = true;
                // Adds one for each poem index that player 0 reports as available for the current
                // challenge.
                for (int i = 0; i < poems.Count; i++)
                    if (player[0].AvailableForChallenge(i)) totalOfChallenge++;
                // When the loaded clears already match the total, the run is marked as a repeat
                // and the last entry of both usedPoems and clearedPoems is removed; both lists
                // must then be non-empty.
                if (ChallengeScore == totalOfChallenge) // reset
                {
                    isRepeatingChallenge = true;
                    usedPoems.RemoveAt(usedPoems.Count - 1);
                    clearedPoems.RemoveAt(clearedPoems.Count - 1);
                }
                challengeScoreText.text = ChallengeScore + "/" + totalOfChallenge; break;
            case 0: player[0].difficultyRange[0] = 0; player[0].difficultyRange[1] = 0; break;
            case 1: player[0].difficultyRange[0] = 1; player[0].difficultyRange[1] = 2; break;
            case 2: player[0].difficultyRange[0] = 3; player[0].difficultyRange[1] = 4; break;
        }
        GameReady(1);
    }

    /// <summary>
    /// mode 1 is single player and mode 2 is two players. The music crossfade and the title
    /// animation run as parallel coroutines; the round itself starts when HideGameTitleThenNextGame
    /// finishes.
    /// </summary>
    public void GameReady(int mode)
    {
        gameReady = true; //提供game正式开始前的一秒停顿，正常game时这里应该可以置直false；现在没置，可能是因为在game中时店家开始按钮会闪

        if (mode == 1)
        {
            StartCoroutine(FadeoutPlayNext(backgroundMenu, background1p, 2f));
        }
        if (mode == 2)
        {
            StartCoroutine(FadeoutPlayNext(backgroundMenu, background2pA, 2f));
        }
        StartCoroutine(HideGameTitleThenNextGame(mode));
    }

    /// <summary>
    /// Reloading the active scene by name resets every field; only what gameSL has saved carries
    /// over.
    /// </summary>
    public void ReloadGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Replays player 0's current poem without picking a new one or adding to usedPoems. isRetry
    /// makes the delayed start use StartGame(1) when helpLevel is above 0.
    /// </summary>
    public void Retry()
    {
        ResetUI();
        floorManager.ClearFloor();

        gameIsPaused = false;
        gameIsActive = false;
        isConfirmingEnding = false;
        floorManager.spawnFinished = false;

        isRetry = true;
        StartCoroutine(InvokeInitatieSingleInSeconds(floorManager.InitiateSingleFloor, player[0].currentPoemNo, 0.5f));

        if (player[0].helpLevel > 0) //这里也要重置之前的help case，现在显示的是底层。
        {
            poemTitleSingleCanvas.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the floor before ResetUI. The argument -1 selects a poem for single player, while
    /// NextGame passes the side number. The title reads "[dynasty]poet" and then the title on the
    /// next line.
    /// </summary>
    public void NextGameSingle()
    {
        floorManager.ClearFloor();
        ResetUI();

        int newPoemNo = player[0].SelectNextPoem(-1);
        usedPoems.Add(newPoemNo);

        poemTitleSingleText.text = "[" + poems[newPoemNo].dynasty + "]" +
                                            poems[newPoemNo].poet + "\n" +
                                            poems[newPoemNo].title;

        gameIsPaused = false;
        gameIsActive = false;
        isConfirmingEnding = false;
        floorManager.spawnFinished = false;
        
        // The floor is built and player 0 started after 0.5 s, by InvokeInitatieSingleInSeconds.
        StartCoroutine(InvokeInitatieSingleInSeconds(floorManager.InitiateSingleFloor, newPoemNo, 0.5f));
    }

    /// <summary>
    /// Starts a two-player round. Each side gets its own poem, both are appended to usedPoems, both
    /// title texts are filled, and after 0.5 s the floor is built and both players start.
    /// </summary>
    public void NextGame()
    {
        int[] newPoemNo = new int[2];
        floorManager.ClearFloor();
        ResetUI();

        //background music
        if (background2pB.isPlaying)
        {
            // Background B plays only after a first finisher in the last round, so this fades back
            // to A over 2 s.
            StartCoroutine(FadeoutPlayNext(background2pB, background2pA, 2f));
        }

        for (int i = 0; i < 2; i++)
        {
            newPoemNo[i] = player[i].SelectNextPoem(i);
            usedPoems.Add(newPoemNo[i]);

            floorPoemInfoText[i].text = "[" + poems[newPoemNo[i]].dynasty + "]" +
                                                    poems[newPoemNo[i]].poet + "\n" +
                                                    poems[newPoemNo[i]].title;

            finishPoemInfoText[i].text = floorPoemInfoText[i].text;
        }

        floorManager.spawnFinished = false;

        StartCoroutine(InvokeInitatieInSeconds(floorManager.InitiateFloor, newPoemNo[0], newPoemNo[1], 0.5f));

        scoreObject[0].SetActive(true);
        scoreObject[1].SetActive(true);
        hasWinner = false;
        gameIsPaused = false;
        gameIsActive = false;
        isConfirmingEnding = false;
    }

    /// <summary>
    /// Fades toFade out in 20 equal steps of wait/20 seconds, pauses it, restores its volume for
    /// later use, then ramps toPlay from 0 to its earlier volume in 20 more steps. Example: wait 2
    /// gives 0.1 s steps and 4 s in total.
    /// </summary>
    IEnumerator FadeoutPlayNext(AudioSource toFade, AudioSource toPlay, float wait)
    {
        float originalVolumeF = toFade.volume;
        float originalVolumeP = toPlay.volume;
        float volumeChangeF = originalVolumeF / 20;
        float volumeChangeP = originalVolumeP / 20;

        for (int i = 0; i < 20; i++)
        {
            toFade.volume -= volumeChangeF;
            yield return new WaitForSeconds(wait / 20);
        }
        toFade.Pause();

        toFade.volume = originalVolumeF;
        toPlay.volume = 0f;
        toPlay.Play();
        for (int i = 0; i < 20; i++)
        {
            toPlay.volume += volumeChangeP;
            yield return new WaitForSeconds(wait / 20);
        }
    }

    /// <summary>
    /// gradeGeese holds 12 slots: 0–5 for side 0 and 6–11 for side 1. Showing turns on the first
    /// bubianGrade slots of that side, e.g. grade 3 on side 1 lights 6, 7 and 8. Hiding turns off
    /// all six, and the grade is read in both cases.
    /// </summary>
    public void SetControllButtonsAndGradeGeese(int side, bool show)
    {
        controllButtonsCanvas[side].SetActive(show);
        int grade = poems[player[side].currentPoemNo].bubianGrade;
        if (show == true)
        {
            if (side == 0)
            {
                for (int i = 0; i < grade; i++)
                {
                    gradeGeese[i].SetActive(true);
                }
            }
            if (side == 1)
            {
                for (int i = 6; i < grade + 6; i++)
                {
                    gradeGeese[i].SetActive(true);
                }
            }
        }
        if (show == false)
        {
            if (side == 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    gradeGeese[i].SetActive(false);
                }
            }
            if (side == 1)
            {
                for (int i = 6; i < 12; i++)
                {
                    gradeGeese[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Gives the five title cubes random movement vectors: a fixed y of 3.5, x bands that run left
    /// to right, and z within ±3. The sixth cube is placed at height 150 above the first cube's x
    /// and z.
    /// </summary>
    public void SetTitleCubeMovement()
    {
        gameTitleCubes[0].GetComponent<CubeControllerGameTitle>().movement = new Vector3(UnityEngine.Random.Range(-22f, -21f), 3.5f, UnityEngine.Random.Range(-3f, 3f));
        gameTitleCubes[1].GetComponent<CubeControllerGameTitle>().movement = new Vector3(UnityEngine.Random.Range(-14.8f, -13.8f), 3.5f, UnityEngine.Random.Range(-3f, 3f));
        gameTitleCubes[2].GetComponent<CubeControllerGameTitle>().movement = new Vector3(UnityEngine.Random.Range(-6.3f, -5f), 3.5f, UnityEngine.Random.Range(-3f, 3f));
        gameTitleCubes[3].GetComponent<CubeControllerGameTitle>().movement = new Vector3(UnityEngine.Random.Range(6.5f, 8.5f), 3.5f, UnityEngine.Random.Range(-3f, 3f));
        gameTitleCubes[4].GetComponent<CubeControllerGameTitle>().movement = new Vector3(UnityEngine.Random.Range(15.5f, 19f), 3.5f, UnityEngine.Random.Range(-3f, 3f));
        gameTitleCubes[5].transform.position = new Vector3(gameTitleCubes[0].GetComponent<CubeControllerGameTitle>().movement.x, 150, gameTitleCubes[0].GetComponent<CubeControllerGameTitle>().movement.z);
    }

    // 开始鹅堡的Corotutine
    IEnumerator InvokeInitatieInSeconds(FloorInitiatorHandler handler, int i, int j, float seconds)
    {
        // The wait lets ClearFloor and ResetUI take effect first. Both players start with argument
        // 0 right after the floor is built.
        yield return new WaitForSeconds(seconds);
        handler(i, j);

        player[0].StartGame(0);
        player[1].StartGame(0);
    }

    // 开始初始化堡的Corotutine（单人）
    IEnumerator InvokeInitatieSingleInSeconds(FloorInitiatorSingleHandler handler, int i, float seconds)
    {
        // isRetry is consumed here, so only the first start after Retry can use StartGame(1).
        yield return new WaitForSeconds(seconds);
        handler(i);
        if (!isRetry)
        {
            player[0].StartGame(0);
        }
        else
        {
            isRetry = false;
            if (player[0].helpLevel > 0)
            {
                player[0].StartGame(1);
            }
            else
            {
                player[0].StartGame(0);
            }
        }
    }

    /// <summary>
    /// Each title cube jumps 0.03 s after the one before, then there is 0.3 s more. With six cubes
    /// the title hides after about 0.48 s. isSingle is set just before the round so the rest of the
    /// code sees the right mode.
    /// </summary>
    IEnumerator HideGameTitleThenNextGame(int mode)
    {
        ResetUI();
        for (int i = 0; i < gameTitleCubes.Length; i++)
        {
            gameTitleCubes[i].GetComponent<CubeControllerGameTitle>().Jump(300f, 800f);
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.3f);
        gameTitle.SetActive(false);
        if (mode == 2)
        {
            isSingle = false;
            NextGame();
        }
        if (mode == 1)
        {
            isSingle = true;
            cutoff.SetActive(false);
            NextGameSingle();
        }
    }

    /// <summary>
    /// Rounds to whole seconds and formats as zero-padded mm:ss. Example: 75.6 gives 76, shown as
    /// "01:16". Minutes above 99 print all their digits.
    /// </summary>
    string TimeString(float time)
    {
        int min = Mathf.RoundToInt(time) / 60;
        int sec = Mathf.RoundToInt(time) % 60;

        string minStr;
        string secStr;

        if (min > 9) minStr = min.ToString();
        else minStr = "0" + min;

        if (sec > 9) secStr = sec.ToString();
        else secStr = "0" + sec;

        return minStr + ":" + secStr;
    }

    /// <summary>
    /// Stores the slider value; in testing mode it also shows the number and recomputes the rank
    /// text, which then uses this value as the score.
    /// </summary>
    public void OnSliderChange()
    {
        sliderValue = (int)poemSlider.value;
        if (isTesting)
        {
            sliderText.GetComponent<Text>().text = sliderValue.ToString();
            eJiTMP.text = EJi();
        }
    }

    public void About()
    {
        settingsCanvas.SetActive(false);
        aboutCanvas.SetActive(true);
        // isShowingAbout is set after a delay so the click or Escape that opened the panel is not
        // caught by Update as a close.
        StartCoroutine(SetShwoingAboutInSeconds(0.1f)); // 防止 escape直接闪过
    }

    IEnumerator SetShwoingAboutInSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        isShowingAbout = true;
    }

    /// <summary>
    /// mode 0 opens settings and shows the clear-records button only during a challenge. mode 1
    /// closes settings and saves them through gameSL.
    /// </summary>
    public void Settings(int mode)
    {
        if (mode == 0)
        {
            if (isChallenging) { clearRecordButton.SetActive(true); }
            else { clearRecordButton.SetActive(false); }
            settingsCanvas.SetActive(true);
        }
        if (mode == 1)
        {
            settingsCanvas.SetActive(false);
            gameSL.SaveSettings();
        }
    }

    /// <summary>
    /// Opens the challenge picker, whose grade, style and period options call the three New…Game
    /// handlers below.
    /// </summary>
    public void DiffcultyOther()
    {
        challengeCanvas.SetActive(true);
    }

    public void TwoPlayerGradeChange(int newGrade)
    {
        twoPlayerGrade = newGrade;
    }

    /// <summary>
    /// A value of 0 does nothing. Grade n selects challengeMode n−1 and clears the other two mode
    /// numbers. challengeMode is set before LoadChallenge runs. A non-null saved list replaces
    /// clearedPoems, is appended to usedPoems and sets ChallengeScore to its count.
    /// </summary>
    public void NewGradeGame(int newGrade)
    {
        if (newGrade != 0)
        {
            onePlayerGrade = newGrade;
            shiMode = 0;
            dynastyMode = 0;
            challengeCanvas.SetActive(false);
            challengeNameText.text = "小学" + newGrade.ToString() + "年级";
            challengeMode = (ChallengeMode)(newGrade - 1);

            List<int> loadClearedPoems = gameSL.LoadChallenge();
            if (loadClearedPoems != null)
            {
                clearedPoems = loadClearedPoems;
                foreach (int i in clearedPoems) usedPoems.Add(i);
                ChallengeScore = clearedPoems.Count;
            }
            SetSingleDifficultyAndStartGame(-1);
        }
    }

    /// <summary>
    /// Same flow as NewGradeGame for style options 1 to 4, each with its own challenge name and
    /// mode. Other non-zero values leave the name and mode unchanged but still start a challenge.
    /// </summary>
    public void NewShiGame(int shiOption)
    {
        if (shiOption != 0)
        {
            shiMode = shiOption;
            onePlayerGrade = 0;
            dynastyMode = 0;
            challengeCanvas.SetActive(false);
            switch (shiOption)
            {
                case 1: challengeNameText.text = "诗仙"; challengeMode = ChallengeMode.xian; break;
                case 2: challengeNameText.text = "诗圣"; challengeMode = ChallengeMode.sheng; break;
                case 3: challengeNameText.text = "诗经"; challengeMode = ChallengeMode.jing; break;
                case 4: challengeNameText.text = "诗魔"; challengeMode = ChallengeMode.mo; break;
            }
            List<int> loadClearedPoems = gameSL.LoadChallenge();
            if (loadClearedPoems != null)
            {
                clearedPoems = loadClearedPoems;
                foreach (int i in clearedPoems) usedPoems.Add(i);
                ChallengeScore = clearedPoems.Count;
            }
            SetSingleDifficultyAndStartGame(-1);
        }
    }

    /// <summary>
    /// Same flow for period options 1 to 3. The loaded clears feed
    /// SetSingleDifficultyAndStartGame(-1), which compares them with the total available.
    /// </summary>
    public void NewDynastyGame(int dynastyOption)
    {
        if (dynastyOption != 0)
        {
            dynastyMode = dynastyOption;
            onePlayerGrade = 0;
            shiMode = 0;
            challengeCanvas.SetActive(false);
            switch (dynastyOption)
            {
                case 1: challengeNameText.text = "唐诗三百首"; challengeMode = ChallengeMode.tang; break;
                case 2: challengeNameText.text = "两汉魏晋南北朝"; challengeMode = ChallengeMode.han; break;
                case 3: challengeNameText.text = "宋诗"; challengeMode = ChallengeMode.song; break;
            }
            List<int> loadClearedPoems = gameSL.LoadChallenge();
            if (loadClearedPoems != null)
            {
                clearedPoems = loadClearedPoems;
                foreach (int i in clearedPoems) usedPoems.Add(i);
                ChallengeScore = clearedPoems.Count;
            }
            SetSingleDifficultyAndStartGame(-1);
        }
    }

}
