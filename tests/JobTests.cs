/*
 * Plays whole jobs of the game from start to end. Each test builds a fresh Play and drives it with
 * command strings such as click, wait, key, drag, pick, slide and sound. It then checks which
 * named objects are shown, what labels read, fields of the players, and the bytes of save files
 * under play.data. Spawn is used where a command starts a round, and Place where a side's cubes
 * are to be set. Scene.Start is given the same data folder so the test can check what a run saved.
 * Some tests build a second Play partway through and check only that new one afterwards.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played through the example's commands.</summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsRankGamesPlayedChallengesAndSavedSettings()
    {
        var play = new Play();
        play.Spawn("click startSingle", "click difficulty0");
        // One cleared poem and changed settings are written here, so the restarted scene below has
        // something to read back.
        play.Place(0);
        play.Do("wait 1", "click settings", "sound off", "pick twoPlayer 2", "click backFromSettings");

        // The scene restarts on the same data folder, so each value checked below has to come from
        // files written above: rank 1 after one clear, sound off giving volume 0, the two-player
        // pick of 2, and the tutorial flag.
        Scene.Start(play.data, false, false);
        Assert.Equal("1", play.Text(play.gm.eLing));
        Assert.Equal("幼鹅破壳", play.Text(play.gm.eJi));
        // Each option of the first challenge dropdown ends in the share of it cleared; none of
        // this challenge was played, so it reads 0%.
        Assert.Equal("一  /0%", play.gm.challengeDropdowns[0].options[1].text);
        Assert.False(play.gm.soundToggle.isOn);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(2, play.gm.twoPlayerDropdown.value);
        Assert.True(play.gm.tutorialOff);
    }

    [Fact]
    public void DifficultyMenuOpensClosesAndStartsAPoemOfItsLevels()
    {
        // These are the poem levels allowed for each difficulty: 0 gives level 0, 1 gives 1 or 2,
        // and 2 gives 3 or 4.
        int[][] levels = { new[] { 0 }, new[] { 1, 2 }, new[] { 3, 4 } };
        for (int difficulty = 0; difficulty < 3; difficulty++)
        {
            var play = new Play();
            play.Do("click startSingle");
            Assert.True(play.Shown("difficulty0") && !play.Shown("startDouble"));
            // A second click on startSingle closes the difficulty choice again and brings back
            // startDouble.
            play.Do("click startSingle");
            Assert.True(!play.Shown("difficulty0") && play.Shown("startDouble"));

            play.Spawn("click startSingle", "click difficulty" + difficulty);
            Poem poem = play.gm.poems[play.gm.player[0].currentPoemNo];
            Assert.Contains(poem.level, levels[difficulty]);
            // Full-width commas and stops get no cube, so a poem of four five-character lines has
            // 20 cubes and 20 tapes.
            int characters = poem.text.Count(c => c != '，' && c != '。');
            Assert.Equal(characters, play.floor.guidanceTapes[0].Count);
            Assert.Equal(characters, play.floor.textCubes[0].Count);
            Assert.False(play.Shown("gameTitle"));
        }
    }

    [Fact]
    public void PlacingEveryCubeEndsTheRoundWithTimeBannerAndSavedHistory()
    {
        var play = new Play();
        play.Spawn("click startSingle", "click difficulty0");
        // Place(0, 1) has to leave the round unfinished, so no time may be recorded until the
        // second Place(0).
        play.Place(0, 1);
        Assert.False(play.gm.player[0].timeRecorded);
        play.Place(0);
        play.Do("wait 1");
        Assert.True(play.Shown("win0") && play.Shown("newPoemGet"));
        Assert.Matches(@"^00:\d\d$", play.Text(play.gm.finalTime[0]));
        // One cleared poem makes totalClear 20 bytes long, and the first byte of totalGameCount
        // reads 1 after this single round.
        Assert.Equal(20, new FileInfo(Path.Combine(play.data, "totalClear")).Length);
        Assert.Equal(1, File.ReadAllBytes(Path.Combine(play.data, "totalGameCount"))[0]);
    }

    [Fact]
    public void TutorialShinesEachWordOfTheFirstSentenceThenSavesItself()
    {
        var play = new Play(testing: true, tutorialOff: false);
        play.Spawn("click startSingle", "click difficulty0");
        play.Do("wait 1");
        Assert.False(play.Shown("help0"));
        Assert.Contains("message: 拾起闪烁的字块", play.Look);
        // In testing mode 静夜思 is played, and its first sentence 床前明月光 has five characters, hence
        // five steps in this loop.
        for (int word = 0; word < 5; word++)
        {
            // The cube to drag is the one that shines and is not yet fixed, and the shining tape
            // has to move on by one place for each word, from 0 to 4.
            var cubes = play.floor.textCubes[0].Select(g => g.GetComponent<CubeController2>()).ToList();
            int tape = play.floor.guidanceTapes[0].FindIndex(g => g.GetComponent<TapeController>().isShining);
            Assert.Equal(word, tape);
            play.Do($"drag {cubes.FindIndex(c => c.isShining && !c.isFixed)} {tape}");
            // Right after the first word, the second message is already spawning.
            if (word == 0) Assert.True(play.floor.messages[1].isSpawning);
        }
        // The wait lets the closing message appear; after it no tape shines, the help button is
        // shown, and byte 5 of the settings file has been saved as 1.
        play.Do("wait 2");
        Assert.Contains("message: 恭喜获得新技能！继续完成这首诗吧", play.Look);
        Assert.DoesNotContain(play.floor.guidanceTapes[0], g => g.GetComponent<TapeController>().isShining);
        Assert.True(play.Shown("help0"));
        Assert.Equal(1, File.ReadAllBytes(Path.Combine(play.data, "settings"))[5]);
    }

    [Fact]
    public void HelpGivesTitleThenWordsThenSentencesAndRecordsNoTime()
    {
        var play = new Play(testing: true);
        play.Spawn("click startSingle", "click difficulty0");
        // These are the counts of used tapes after each press of H. The first press uses none,
        // since the title comes first. The next four presses add one word each. The last four add
        // four each, ending with all 20 tapes of 静夜思 used.
        int[] placedAfter = { 0, 1, 2, 3, 4, 8, 12, 16, 20 };
        foreach (int placed in placedAfter)
        {
            play.Do("key H");
            Assert.Equal(placed, play.floor.guidanceTapes[0].Count(g => g.GetComponent<TapeController>().isUsed));
        }
        Assert.True(play.Shown("poemTitleSingleCanvas"));
        play.Do("wait 1");
        // Help still ends the round with the time recorded, but it shows addOil instead of win0
        // and writes no totalClear.
        Assert.True(play.gm.player[0].timeRecorded);
        Assert.True(play.Shown("addOil") && !play.Shown("win0"));
        Assert.False(File.Exists(Path.Combine(play.data, "totalClear")));
    }

    [Fact]
    public void PausedTimeIsNotCounted()
    {
        var play = new Play();
        play.Spawn("click startSingle", "click difficulty0");
        play.Do("key P");
        Assert.True(play.Shown("pausePanel") && play.Shown("retry0"));
        // Sixty seconds pass with the pause panel open, in two spans of 30; continue0 closes the
        // panel and Escape opens it again between them.
        play.Do("wait 30", "click continue0", "key Escape");
        Assert.True(play.Shown("pausePanel"));
        play.Do("wait 30", "key Escape");
        Assert.False(play.Shown("pausePanel"));
        play.Place(0);
        play.Do("wait 1");
        // A gameTime between 2 and 10 seconds shows that none of the 60 paused seconds was
        // counted.
        Assert.InRange(play.gm.player[0].gameTime, 2f, 10f);
        // The next poem's time has to start afresh; with no pause this time, it lands in the same
        // range again.
        play.Spawn("click continue0");
        play.Place(0);
        play.Do("wait 1");
        Assert.InRange(play.gm.player[0].gameTime, 2f, 10f);
    }

    [Fact]
    public void EndAsksToConfirmAndConfirmGoesBackToTheMenu()
    {
        var play = new Play();
        play.Spawn("click startSingle", "click difficulty0");
        play.Do("key P", "click end0");
        // end0 swaps the pause buttons for the confirm dialog, and unconfirm0 swaps them back.
        Assert.True(play.Shown("confirm0") && !play.Shown("retry0"));
        play.Do("click unconfirm0");
        Assert.True(!play.Shown("confirm0") && play.Shown("retry0"));
        // The short wait lets the return to the menu finish; after it the menu and rank are shown,
        // and side 0 has no tapes left.
        play.Do("click end0", "click confirm0", "wait 0.1");
        Assert.True(play.Shown("gameTitle") && play.Shown("startSingle") && play.Shown("eJi"));
        Assert.Empty(play.floor.guidanceTapes[0]);
    }

    [Fact]
    public void SkipGivesAnotherPoemAndRetryTheSameOneAgain()
    {
        var play = new Play();
        play.Spawn("click startSingle", "click difficulty0");
        int first = play.gm.player[0].currentPoemNo;
        // Skipping has to draw a poem other than the first.
        play.Spawn("click skip0");
        int second = play.gm.player[0].currentPoemNo;
        Assert.NotEqual(first, second);
        play.Place(0);
        play.Do("wait 1");
        // retry0 after a win keeps the same poem number and sets every cube loose again.
        play.Spawn("click retry0");
        Assert.Equal(second, play.gm.player[0].currentPoemNo);
        Assert.All(play.floor.textCubes[0], g => Assert.False(g.GetComponent<CubeController2>().isFixed));
        Assert.False(play.Shown("win0"));
    }

    [Fact]
    public void TwoPlayersRaceOnPoemsOfOneLineLength()
    {
        var play = new Play();
        play.Spawn("click startDouble");
        var players = play.gm.player;
        // Both sides get poems of the same yan, so the race is even in line length.
        Assert.Equal(play.gm.poems[players[0].currentPoemNo].yan, play.gm.poems[players[1].currentPoemNo].yan);
        play.Place(0);
        play.Do("wait 1");
        // The first side to finish shows finish0 and starts background2pB, before the other side
        // is done.
        Assert.True(play.Shown("finish0") && play.gm.background2pB.isPlaying);
        play.Place(1);
        play.Do("wait 1");
        Assert.True(play.Shown("win0") && play.Shown("finish1") && !play.Shown("win1"));
        Assert.Equal("1", play.Text(play.gm.scoreObject[0]));
        // After one win, the winner's level range reads [0, 1] and the loser's reads [-1, 0].
        Assert.Equal(new[] { 0, 1 }, players[0].difficultyRange);
        Assert.Equal(new[] { -1, 0 }, players[1].difficultyRange);
        play.Spawn("click continue0");
        Assert.True(play.Shown("help1") && !play.Shown("win0"));
        // Both sides again hold a full set of loose cubes.
        Assert.Equal(2, play.floor.textCubes.Count(cubes => cubes.Count > 0 && cubes.All(g => !g.GetComponent<CubeController2>().isFixed)));

        play = new Play();
        // Choosing two-player grade 1 in settings makes both sides draw poems of bubianGrade 1.
        play.Spawn("click settings", "pick twoPlayer 1", "click backFromSettings", "click startDouble");
        Assert.All(play.gm.player, p => Assert.Equal(1, play.gm.poems[p.currentPoemNo].bubianGrade));

        // In the first two games side 0 takes only five-character poems: with every unused one
        // of the grade (or level 0) of another length, the used ones are drawn again.
        var poems = play.gm.poems;
        foreach (int grade in new[] { 1, 0 })
        {
            play.gm.twoPlayerGrade = grade;
            play.gm.usedPoems.AddRange(Enumerable.Range(0, poems.Count).Where(i => poems[i].yan == YanEnum.五 && (grade == 0 ? poems[i].level == 0 : poems[i].bubianGrade == 1)));
            // The poem is drawn on a task with a five-second limit, so a draw that never returns
            // fails the test instead of hanging it.
            var pick = Task.Run(() => play.gm.player[0].SelectNextPoem(0));
            Assert.True(pick.Wait(5000), "no poem drawn");
            Assert.Equal(YanEnum.五, poems[pick.Result].yan);
        }
    }

    [Fact]
    public void ChallengeCountsSavesWinsAndRepeats()
    {
        var play = new Play(cheating: true);
        play.Do("click difficultyOther");
        Assert.True(play.Shown("challengeCanvas"));
        play.Do("click backFromChallenge");
        Assert.False(play.Shown("challengeCanvas"));
        // Option 3 of the shi dropdown is a challenge of two poems, hence 0/2; with cheating on,
        // key S solves the side.
        play.Spawn("click difficultyOther", "pick shi 3");
        Assert.Equal("0/2", play.Text(play.gm.challengeScoreObject));
        play.Do("key S", "wait 1");
        Assert.Equal("1/2", play.Text(play.gm.challengeScoreObject));
        // Byte 0 of jing counts the first clear.
        Assert.Equal(1, File.ReadAllBytes(Path.Combine(play.data, "jing"))[0]);
        play.Spawn("click continue0");
        play.Do("key S", "wait 2");
        Assert.True(play.Shown("challengeWinCanvas"));
        // Every poem of the challenge is cleared: drawing another reuses a cleared one.
        Assert.True(play.gm.player[0].AvailableForChallenge(play.gm.player[0].SelectNextPoem(-1)));
        Assert.Equal("诗经", play.Text(play.gm.challengeNameObject));

        play.Do("click end0", "click confirm0", "wait 0.1");
        // Back at the menu, option 3 of the shi dropdown shows the challenge as 100% cleared.
        Assert.Equal("经  /100%", play.gm.challengeDropdowns[1].options[3].text);
        // Starting the cleared challenge again ends it at once: hasFinished is set, the challenge
        // win is shown without win0, and a message says it is done.
        play.Spawn("click difficultyOther", "pick shi 3");
        Assert.True(play.gm.player[0].hasFinished);
        play.Do("wait 1");
        Assert.True(play.Shown("challengeWinCanvas") && !play.Shown("win0"));
        Assert.Contains("message: 本挑战已完成", play.Look);
    }

    [Fact]
    public void SettingsSoundAboutAndClearingChallengeRecords()
    {
        var play = new Play();
        play.Do("click settings");
        Assert.True(play.Shown("settingsCanvas") && !play.Shown("clearRecords"));
        // Each sound change is read from AudioListener.volume after a one-second wait: 0 when off
        // and 1 when on.
        play.Do("sound off", "wait 1");
        Assert.Equal(0, AudioListener.volume, 3);
        play.Do("sound on", "wait 1");
        Assert.Equal(1, AudioListener.volume, 3);
        play.Do("click about", "wait 0.2");
        Assert.True(play.Shown("aboutCanvas") && !play.Shown("settingsCanvas"));
        play.Do("key Escape");
        Assert.True(!play.Shown("aboutCanvas") && play.Shown("settingsCanvas"));
        play.Do("click about", "wait 0.2");
        // One tap through Engine, followed by a frame, closes the about page just as Escape does
        // above.
        Engine.Press(1);
        Engine.Frame();
        Assert.False(play.Shown("aboutCanvas"));
        play.Do("sound off", "click backFromSettings");
        Assert.False(play.Shown("settingsCanvas"));
        // Byte 0 of the settings file holds the sound choice, 0 for off.
        Assert.Equal(0, File.ReadAllBytes(Path.Combine(play.data, "settings"))[0]);

        play = new Play(cheating: true);
        play.Spawn("click difficultyOther", "pick shi 3");
        // clearRecords first asks through topPausePanel and confirm0; confirming resets the
        // challenge to 0/2 and byte 0 of jing to 0.
        play.Do("key S", "wait 1", "click settings", "click clearRecords");
        Assert.True(play.Shown("topPausePanel") && play.Shown("confirm0"));
        play.Do("click confirm0");
        Assert.Equal("0/2", play.Text(play.gm.challengeScoreObject));
        Assert.Equal(0, File.ReadAllBytes(Path.Combine(play.data, "jing"))[0]);
    }

    [Fact]
    public void TestModePreviewsRanksAndPlaysTheScenePoem()
    {
        var play = new Play(testing: true);
        // Test mode shows poemSlider, which sets the score the rank title is taken from: 1 gives
        // 幼鹅破壳 and 169 gives 神鹅神.
        Assert.True(play.Shown("poemSlider"));
        play.Do("slide 1");
        Assert.Equal("幼鹅破壳", play.Text(play.gm.eJi));
        play.Do("slide 169");
        Assert.Equal("神鹅神", play.Text(play.gm.eJi));
        play.Spawn("click startSingle", "click difficulty2");
        // In test mode, difficulty 2 still plays 静夜思.
        Assert.Equal("静夜思", play.gm.poems[play.gm.player[0].currentPoemNo].title);
    }

    [Fact]
    public void CheatKeysAndFourTapsSolveASide()
    {
        var play = new Play(cheating: true);
        play.Spawn("click startSingle", "click difficulty0");
        play.Do("wait 0.5");
        // With cheating on, the round opens with an easy-mode message, and key S alone solves side
        // 0.
        Assert.Contains("message: 轻松模式", play.Look);
        play.Do("key S", "wait 1");
        Assert.True(play.Shown("win0"));

        play = new Play(cheating: true);
        play.Spawn("click startDouble");
        // Key D solves only side 1; four taps through Engine.Press(4) then solve side 0, so side
        // 1, having finished first, wins and continue0 appears.
        play.Do("key D", "wait 1");
        Assert.True(play.Shown("finish1") && !play.Shown("finish0"));
        Engine.Press(4);
        play.Do("wait 1");
        Assert.True(play.Shown("win1") && play.Shown("continue0"));
    }

    [Fact]
    public void SoundsForButtonsPlacingWinningAndMusic()
    {
        var play = new Play();
        // Look lists what was heard and which music is playing; the menu music starts at launch
        // and stops once a round begins.
        Assert.Contains("heard: backgroundMenu", play.Look);
        play.Do("click startSingle");
        Assert.Contains("heard: buttonDown, buttonUp", play.Look);
        play.Do("click difficulty0", "wait 5");
        Assert.Contains("music: background1p 1", play.Look);
        Assert.False(play.gm.backgroundMenu.isPlaying);
        // Move(0, false) gives a cube of side 0 and a tape that is wrong for it; dropping the cube
        // there plays the goose sound.
        var (cube, wrong) = play.Move(0, false);
        play.Do($"drag {cube} {wrong}");
        Assert.Contains("heard: goose", play.Look);
        play.Place(0);
        play.Do("wait 1");
        Assert.Contains("ding", play.Look);
        // The win sound is checked on the AudioSource of the object named Audio Manager, found by
        // name.
        Assert.Contains("onePlayerWin", GameObject.Find("Audio Manager").GetComponent<AudioSource>().played);
    }
}
