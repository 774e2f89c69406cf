/*
 * Checks the rules the jobs depend on: when a cube becomes fixed, rank bands, rounding of time,
 * records, two-player scoring and level ranges, challenge sizes, reading old or empty save files,
 * and dialogs closed without acting. Each test builds its own Play with the switches it needs:
 * testing for the set poem 静夜思, cheating for keys S and D. It then checks shown objects, texts and
 * save bytes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Numbers cubes across both sides, side 0's cubes first and then side 1's, so a number at or
    /// past side 0's count picks a cube of side 1.
    /// </summary>
    static CubeController2 Cube(Play play, int number) => play.floor.textCubes[0].Concat(play.floor.textCubes[1]).ElementAt(number).GetComponent<CubeController2>();

    [Fact]
    public void CubeStaysLooseOnAWrongOrTakenTapeWhilePausedOrOnTheOtherSide()
    {
        var play = new Play(testing: true);
        play.Spawn("click startSingle", "click difficulty0");
        var (cube, wrong) = play.Move(0, false);
        play.Do($"drag {cube} {wrong}");
        // A wrong tape leaves the cube loose and the tape untaped.
        Assert.False(Cube(play, cube).isFixed || play.floor.guidanceTapes[0][wrong].GetComponent<TapeController>().isTaped);

        // 静夜思 has 明 twice: the first 明 takes tape 2, the second can't, and fits tape 13.
        var bright = play.floor.textCubes[0].Select((g, n) => (c: g.GetComponent<CubeController2>(), n)).Where(x => x.c.charOnCube == '明').ToList();
        // Tapes count from 0 through the four lines: 床前明月光 puts 明 at 2, and 举头望明月, on tapes 10 to
        // 14, puts it at 13.
        play.Do($"drag {bright[0].n} 2", $"drag {bright[1].n} 2");
        Assert.True(bright[0].c.isFixed && !bright[1].c.isFixed);
        // While paused with key P, the right drop is refused; after Escape, the same drop fixes
        // the cube.
        play.Do("key P", $"drag {bright[1].n} 13");
        Assert.False(bright[1].c.isFixed);
        play.Do("key Escape", $"drag {bright[1].n} 13");
        Assert.True(bright[1].c.isFixed);

        play = new Play();
        play.Spawn("click startDouble");
        (cube, _) = play.Move(0, true);
        // The tape number equals side 0's tape count, one past its last tape, and the cube from
        // Move(0, true) has to stay loose there.
        play.Do($"drag {cube} {play.floor.guidanceTapes[0].Count}");
        Assert.False(Cube(play, cube).isFixed);
    }

    [Fact]
    public void RankTitleBandsFollowThePoemTable()
    {
        var play = new Play(testing: true);
        // The slider tops out at 169, the score of the last band.
        Assert.Equal(169, play.gm.poemSlider.maxValue);
        (int score, string title)[] ranks =
        {
            (1, "幼鹅破壳"), (16, "幼鹅全熟"), (17, "强鹅入门下"), (73, "强鹅高级上"), (74, "狠鹅四等男"),
            (113, "狠鹅皇"), (114, "神鹅10级"), (168, "神鹅九段"), (169, "神鹅神"), (0, "鹅蛋")
        };
        // The pairs sit on band edges: for example, 16 is the last 幼鹅 score and 17 the first 强鹅.
        // Score 0 is tried last, after 169, so moving the slider back down must give 鹅蛋.
        foreach (var (score, title) in ranks)
        {
            play.Do("slide " + score);
            Assert.Equal(title, play.Text(play.gm.eJi));
        }
    }

    [Fact]
    public void TimeRoundsToWholeSecondsAcrossTheMinute()
    {
        var play = new Play(testing: true, cheating: true);
        play.Spawn("click startSingle", "click difficulty0");
        while (Time.time - play.gm.player[0].gameStartTime < 59.38f) Engine.Frame();
        // The loop above runs frames until 59.38 s have passed; solving and waiting then bring
        // gameTime to between 59.5 and 60. That has to read 01:00, so half a second or more rounds
        // up to the next whole second and carries into the minute.
        play.Do("key S", "wait 1");
        Assert.InRange(play.gm.player[0].gameTime, 59.5f, 60f);
        Assert.Equal("01:00", play.Text(play.gm.finalTime[0]));
    }

    [Fact]
    public void NewPoemThenOldRecordThenNewRecord()
    {
        var play = new Play(testing: true);
        play.Spawn("click startSingle", "click difficulty0");
        // The first clear, slowed by a five-second wait, gives newPoemGet.
        play.Do("wait 5");
        play.Place(0);
        play.Do("wait 1");
        Assert.True(play.Shown("newPoemGet"));
        string first = play.Text(play.gm.finalTime[0]);

        // The retry waits 10 seconds and is slower, so the first time stays the record; the third
        // try, with no wait, beats it.
        play.Spawn("click retry0");
        play.Do("wait 10");
        play.Place(0);
        play.Do("wait 1");
        Assert.True(play.Shown("recordTime") && !play.Shown("newRecordGet") && !play.Shown("newPoemGet"));
        Assert.Equal(first, play.Text(play.gm.recordTime));

        play.Spawn("click retry0");
        play.Place(0);
        play.Do("wait 1");
        Assert.True(play.Shown("newRecordGet") && !play.Shown("recordTime"));
        // Bytes 8 to 11 of totalClear hold the best time as a float, equal to the last gameTime;
        // three clears of one poem still leave a single entry.
        float saved = BitConverter.ToSingle(File.ReadAllBytes(Path.Combine(play.data, "totalClear")), 8);
        Assert.Equal(play.gm.player[0].gameTime, saved);
        Assert.Single(play.gm.totalClearedPoems);
    }

    [Fact]
    public void TwoPlayerHelpCostsNineSecondsAWordAndEqualTimesDraw()
    {
        var play = new Play(cheating: true);
        play.Spawn("click startDouble");
        // Two helps on side 0 add 2 × 9 = 18 seconds, shown as +18, so side 0 still loses to side
        // 1 even though key S solves it first.
        play.Do("key H", "key H");
        Assert.True(play.Shown("floorPoemInfo0"));
        play.Do("key S", "wait 1", "key D", "wait 1");
        Assert.EndsWith("+18", play.Text(play.gm.finishTime[0]));
        Assert.True(play.Shown("win1") && play.Shown("finish0") && !play.Shown("win0"));
        Assert.Equal("1", play.Text(play.gm.scoreObject[1]));

        play = new Play(cheating: true);
        play.Spawn("click startDouble");
        // S goes in through Engine and D right after it, so both sides finish with equal times;
        // that counts as a draw, showing win for both and a score of 1 each.
        Engine.PressKey(KeyCode.S);
        play.Do("key D", "wait 1");
        Assert.True(play.Shown("win0") && play.Shown("win1"));
        Assert.Equal("1", play.Text(play.gm.scoreObject[0]));
        Assert.Equal("1", play.Text(play.gm.scoreObject[1]));
    }

    [Fact]
    public void LevelRangesMoveWithWinsLossesAndDraws()
    {
        var play = new Play(cheating: true);
        var players = play.gm.player;
        play.Spawn("click startDouble");
        // Side 0 wins two rounds. Each win lifts both ends of its range by one, giving [0, 1] and
        // then [1, 2], while side 1 falls to [-2, -1].
        play.Do("key S", "wait 1", "key D", "wait 1");
        play.Spawn("click continue0");
        play.Do("key S", "wait 1", "key D", "wait 1");
        Assert.Equal(new[] { 1, 2 }, players[0].difficultyRange);
        Assert.Equal(new[] { -2, -1 }, players[1].difficultyRange);

        play.Spawn("click continue0");
        // A range of [1, 2] draws level 1 or 2, while side 1's range of [-2, -1], wholly below
        // zero, still draws level 0.
        Assert.InRange(play.gm.poems[players[0].currentPoemNo].level, 1, 2);
        Assert.Equal(0, play.gm.poems[players[1].currentPoemNo].level);
        // A draw, with S and D together, is followed by a win for side 1, with D first; after
        // these, side 0's range is [0, 2] and side 1's is [-2, 0].
        Engine.PressKey(KeyCode.S);
        play.Do("key D", "wait 1");
        play.Spawn("click continue0");
        play.Do("key D", "wait 1", "key S", "wait 1");
        Assert.Equal(new[] { 0, 2 }, players[0].difficultyRange);
        Assert.Equal(new[] { -2, 0 }, players[1].difficultyRange);
    }

    [Fact]
    public void EachChallengeCountsItsOwnPoems()
    {
        // Each challenge option is listed with its poem count, shown as 0/total, and a test of
        // whether a poem belongs to it; dynasty option 2 takes 汉, 三国 and 南北朝 together.
        var modes = new (string dropdown, int option, int total, Func<Poem, bool> fits)[]
        {
            ("grade", 1, 11, p => p.bubianGrade == 1), ("grade", 2, 9, p => p.bubianGrade == 2),
            ("grade", 3, 6, p => p.bubianGrade == 3), ("grade", 4, 8, p => p.bubianGrade == 4),
            ("grade", 5, 3, p => p.bubianGrade == 5), ("grade", 6, 3, p => p.bubianGrade == 6),
            ("shi", 1, 8, p => p.poet == "李白"), ("shi", 2, 5, p => p.poet == "杜甫"),
            ("shi", 3, 2, p => p.poet == "诗经"), ("shi", 4, 5, p => p.poet == "白居易"),
            ("dynasty", 1, 21, p => p.threeHundred),
            ("dynasty", 2, 4, p => p.dynasty == DynastyEnum.汉 || p.dynasty == DynastyEnum.三国 || p.dynasty == DynastyEnum.南北朝),
            ("dynasty", 3, 10, p => p.dynasty == DynastyEnum.宋),
        };
        foreach (var mode in modes)
        {
            var play = new Play();
            play.Spawn("click difficultyOther", $"pick {mode.dropdown} {mode.option}");
            Assert.Equal("0/" + mode.total, play.Text(play.gm.challengeScoreObject));
            Assert.True(mode.fits(play.gm.poems[play.gm.player[0].currentPoemNo]));
        }
    }

    [Fact]
    public void SaveFilesReadBackOldNoneAndClearedChallenge()
    {
        // A five-byte settings file: byte 0 set to 0 turns sound off and byte 1 sets
        // twoPlayerGrade to 3, while with no byte 5 the tutorial stays on.
        var play = new Play(settings: new byte[] { 0, 3, 0, 0, 0 });
        Assert.False(play.gm.soundToggle.isOn);
        Assert.Equal(3, play.gm.twoPlayerGrade);
        Assert.False(play.gm.tutorialOff);

        // An empty settings file falls back to defaults: sound on at volume 1, grade 0, tutorial
        // on, and rank 0 with the title 鹅蛋.
        play = new Play(settings: new byte[0]);
        Assert.True(play.gm.soundToggle.isOn);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0, play.gm.twoPlayerGrade);
        Assert.False(play.gm.tutorialOff);
        Assert.Equal("0", play.Text(play.gm.eLing));
        Assert.Equal("鹅蛋", play.Text(play.gm.eJi));

        play = new Play(cheating: true);
        play.Spawn("click difficultyOther", "pick shi 3");
        play.Do("key S", "wait 1");
        play.Spawn("click continue0");
        // Both 诗经 poems are cleared and then the records are cleared; the scene restarts on the
        // same folder to show that the cleared state was saved.
        play.Do("key S", "wait 2", "click settings", "click clearRecords", "click confirm0");
        Scene.Start(play.data, false, true);
        Assert.Equal("经  /0%", play.gm.challengeDropdowns[1].options[3].text);
        play.Spawn("click difficultyOther", "pick shi 3");
        // The challenge is no longer a repeat, so starting it again counts from 0/2.
        Assert.False(play.gm.isRepeatingChallenge);
        Assert.Equal("0/2", play.Text(play.gm.challengeScoreObject));
    }

    [Fact]
    public void EscapeAndUnconfirmCloseDialogsWithoutActing()
    {
        var play = new Play(cheating: true);
        play.Spawn("click difficultyOther", "pick shi 3");
        // The first Escape closes only the confirm dialog and leaves the pause panel; a second
        // Escape closes the panel.
        play.Do("key P", "click end0", "key Escape");
        Assert.True(!play.Shown("confirm0") && play.Shown("pausePanel") && play.Shown("retry0"));
        play.Do("key Escape");
        Assert.False(play.Shown("pausePanel"));

        // After one clear, clearRecords is dismissed first by Escape and then by unconfirm0;
        // neither clears anything, so the score stays 1/2 and byte 0 of jing stays 1.
        play.Do("key S", "wait 1", "click settings", "click clearRecords", "key Escape");
        Assert.False(play.Shown("topPausePanel") || play.Shown("confirm0"));
        play.Do("click clearRecords", "click unconfirm0");
        Assert.False(play.Shown("topPausePanel") || play.Shown("confirm0"));
        Assert.Equal("1/2", play.Text(play.gm.challengeScoreObject));
        Assert.Equal(1, File.ReadAllBytes(Path.Combine(play.data, "jing"))[0]);

        // Choosing unconfirm after end0 keeps the round going: retry0 is back and the menu title
        // stays hidden.
        play.Do("click backFromSettings", "click end0", "click unconfirm0");
        Assert.True(play.Shown("retry0") && !play.Shown("confirm0") && !play.Shown("gameTitle"));
    }
}
