/*
 * Chooses each round's poem for one player and tracks that player's difficulty window, hint stages
 * and per-poem best scores. SelectNextPoem scans for a poem index that passes the mode's filter
 * and is absent from gameManager.usedPoems, then draws random indices until one passes; if the
 * scan fails, it releases entries of that shared list and calls itself. Side 1 matches the yan of
 * player 0's current poem, so it pairs with whatever player 0 last selected. WinGameDifficulty,
 * LoseGameDifficulty and DrawGame move difficultyRange between rounds; StartGame resets round
 * state, Help reveals hints through FloorManager2, and UpdateScore folds results into scores.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// A plain class with no base type: it is created with new and reaches the scene only through the
/// component references its constructor fetches.
/// </summary>
public class PlayerController
{
    public int playerID;
    /// <summary>
    /// 0, 1 - two-player sides; any other value - single player
    /// </summary>
    public int side;

    public bool gameReady;
    public int difficulty;

    /// <summary>
    /// Difficulty window of poem levels as {lower, upper}; both start at 0, WinGameDifficulty caps
    /// the upper bound at 5 and LoseGameDifficulty stops the lower at -2.
    /// </summary>
    public int[] difficultyRange;
    /// <summary>
    /// Window actually used for filtering, recomputed at the start of each SelectNextPoem: the
    /// lower bound is cut to at most 3 and the upper raised to at least 0, so while lower ≤ upper
    /// the window always reaches into 0..3.
    /// </summary>
    public int[] difficultyTestRange;

    /// <summary>
    /// Index into poems of the poem in play; SelectNextPoem sets it, UpdateScore uses it to find
    /// the matching Score, and side 1 reads player 0's value to match yan.
    /// </summary>
    public int currentPoemNo;

    /// <summary>
    /// Sentence count of the current poem; Help levels 1 and 2 stop advancing once their cursor
    /// reaches it.
    /// </summary>
    public int numberOfSentences;

    /// <summary>
    /// Hint counter for the round: StartGame zeroes it, Help adds one when the level-0 hint is
    /// shown, and UpdateScore stores it only when it creates a new Score.
    /// </summary>
    public int wordHelped;

    /// <summary>
    /// Streak flags: only a second consecutive win or loss moves the other end of difficultyRange,
    /// and DrawGame clears both.
    /// </summary>
    bool lastGameWon;
    bool lastGameLost;
    //time raw data
    public float gameStartTime;
    public float gameTime;
    /// <summary>
    /// Round duration that UpdateScore compares with Score.bestTimeUsed, where lower is better.
    /// </summary>
    public float currentTimeUsed;

    /// <summary>
    /// Completion figure for the round; UpdateScore treats higher as better and keeps it when it is
    /// at least the stored best.
    /// </summary>
    public int currentFinishingRate;

    /// <summary>
    /// One Score per poem index this player has finished; UpdateScore finds entries by poemNo with
    /// a linear search.
    /// </summary>
    public List<Score> scores;

    /// <summary>
    /// Poem indices handed to this player, in order; after the shared list is released the same
    /// index can appear twice. SelectNextPoem appends here but checks exclusion against
    /// gameManager.usedPoems.
    /// </summary>
    public List<int> usedPoems;

    public PoemController poemController;

    public FloorManager2 floorManager;

    /// <summary>
    /// The same list object as poemController.poems, assigned once in the constructor; its indices
    /// are the poem numbers used throughout.
    /// </summary>
    public List<Poem> poems;

    public GameManager2 gameManager;

    /// <summary>
    /// Help stage: 0 shows the poem info, 1 reveals words, 2 reveals whole sentences; any other
    /// value makes Help do nothing.
    /// </summary>
    public int helpLevel;

    /// <summary>
    /// Cursor shared by Help levels 1 and 2: at level 1 it is passed to FloorManager2.ShowWord and
    /// replaced by its result, at level 2 it is the index of the next sentence to show.
    /// </summary>
    int currentHelpSentence = 0;

    public bool helpFlag;

    /// <summary>
    /// Per-round flags that StartGame sets back to false.
    /// </summary>
    public bool hasFinished;

    public bool timeRecorded;

    /// <summary>
    /// Needs scene objects named "Floor Manager", "Poems" and "Game Manager" carrying the fetched
    /// components; GameObject.Find returns null for a missing name and the chained GetComponent
    /// then throws. poems is read only after poemController is set, so that order matters.
    /// </summary>
    public PlayerController(int side)
    {
        helpLevel = 0;
        difficulty = 0;
        difficultyRange = new int[2];
        difficultyTestRange = new int[2];

        this.side = side;

        floorManager = GameObject.Find("Floor Manager").GetComponent<FloorManager2>();
        scores = new List<Score>();
        usedPoems = new List<int>();
        poemController = GameObject.Find("Poems").GetComponent<PoemController>();
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager2>();

        poems = poemController.poems;
        wordHelped = 0;
    }

    /// <summary>
    /// Returns the chosen index and stores it in currentPoemNo; the side parameter, not the field,
    /// picks the branch, with 0 and 1 for the two-player sides and anything else for single play.
    /// Every two-player branch also requires a 绝句 or juejuEquivalent poem. Each random draw loop
    /// runs until it hits, so its cost grows as eligible unused poems get scarce, and the scan
    /// before it guards the loop.
    /// </summary>
    public int SelectNextPoem(int side)
    {
        // Example: difficultyRange {4,5} gives a test window of {3,5}, {-2,-1} gives {-2,0}, and
        // {1,2} is copied unchanged.
        if (difficultyRange[0] > 3)
        {
            difficultyTestRange[0] = 3;
        }
        else
        {
            difficultyTestRange[0] = difficultyRange[0];
        }

        if (difficultyRange[1] < 0)
        {
            difficultyTestRange[1] = 0;
        }
        else
        {
            difficultyTestRange[1] = difficultyRange[1];
        }

        // This repair runs after the test window was copied, so it only affects later calls;
        // WinGameDifficulty and LoseGameDifficulty never leave [1] below [0] when they start from
        // a valid window.
        if (difficultyRange[1] < difficultyRange[0])
        {
            difficultyRange[1] = difficultyRange[0];
        }

        if (side == 0)
        {
            // A twoPlayerGrade of 0 filters by the test level window; any other value switches to
            // bubianGrade, where a poem qualifies when its grade is from 1 up to twoPlayerGrade.
            if (gameManager.twoPlayerGrade == 0)
            {
                // The scan proves at least one matching unused poem exists before the random loop
                // below, which would otherwise never end; it applies the loop's five-character
                // filter for the first two games too.
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    if (poems[i].level <= difficultyTestRange[1] && poems[i].level >= difficultyTestRange[0] && (gameManager.gameCount >= 2 || poems[i].yan == YanEnum.五))
                    {
                        if (poems[i].style == StyleEnum.绝句 || poems[i].juejuEquivalent == true)
                        {
                            bool unused = true;
                            for (int j = 0; j < gameManager.usedPoems.Count; j++)
                            {
                                if (i == gameManager.usedPoems[j])
                                {
                                    unused = false;
                                }
                            }

                            if (unused == true)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    // Random.Range with int arguments excludes the maximum, so indices
                    // 0..poems.Count-1 are drawn uniformly; a draw is rejected if it is in
                    // gameManager.usedPoems or fails the same filter the scan used.
                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }

                        // In the first two games only five-character poems are accepted.
                        if (gameManager.gameCount < 2)
                        {
                            if (poems[no].yan != YanEnum.五)
                            {
                                ok = false;
                            }
                        }
                    } while (!ok || poems[no].level > difficultyTestRange[1] || poems[no].level < difficultyTestRange[0] || (poems[no].style != StyleEnum.绝句 && poems[no].juejuEquivalent == false));

                    currentPoemNo = no;
                    // Only this player's list receives the pick; gameManager.usedPoems is read
                    // here but not written.
                    usedPoems.Add(no);
                    return no;
                }
                else
                {
                    // Releases used entries inside the level window, walking backwards so RemoveAt
                    // cannot shift entries not yet visited. Yan and style are not checked here, so
                    // entries outside the filter may be released as well before the recursive call
                    // rescans.
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        if (poems[gameManager.usedPoems[i]].level <= difficultyTestRange[1] && poems[gameManager.usedPoems[i]].level >= difficultyTestRange[0])
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }

                    return SelectNextPoem(side);
                }
            }
            else
            {
                // Same scan as the grade-0 branch with bubianGrade in place of level; e.g.
                // twoPlayerGrade 2 accepts grades 1 and 2 and rejects 0 and 3.
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    if (poems[i].bubianGrade <= gameManager.twoPlayerGrade && poems[i].bubianGrade != 0 && (gameManager.gameCount >= 2 || poems[i].yan == YanEnum.五))
                    {
                        if (poems[i].style == StyleEnum.绝句 || poems[i].juejuEquivalent == true)
                        {
                            bool unused = true;
                            for (int j = 0; j < gameManager.usedPoems.Count; j++)
                            {
                                if (i == gameManager.usedPoems[j])
                                {
                                    unused = false;
                                }
                            }

                            if (unused == true)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }

                        // Same first-two-games five-character rule as the grade-0 branch.
                        if (gameManager.gameCount < 2)
                        {
                            if (poems[no].yan != YanEnum.五)
                            {
                                ok = false;
                            }
                        }
                    } while (!ok || poems[no].bubianGrade == 0 || poems[no].bubianGrade > gameManager.twoPlayerGrade || (poems[no].style != StyleEnum.绝句 && poems[no].juejuEquivalent == false));

                    currentPoemNo = no;
                    usedPoems.Add(no);
                    return no;
                }
                else
                {
                    Debug.Log("Not enough level " + difficulty.ToString() + " poems, i'll reuse poems.");
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        // Releases used entries whose grade is in 1..twoPlayerGrade, ignoring yan
                        // and style, then retries.
                        if (poems[gameManager.usedPoems[i]].bubianGrade != 0 && poems[gameManager.usedPoems[i]].bubianGrade <= gameManager.twoPlayerGrade)
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }

                    return SelectNextPoem(side);
                }
            }
        }
        else if (side == 1)
        {
            if (gameManager.twoPlayerGrade == 0)
            {
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    // Side 1 keeps the level rule but swaps the first-two-games five-character
                    // rule for matching the yan of player 0's current poem, so both sides get
                    // poems of the same yan.
                    if (poems[i].level <= difficultyTestRange[1] && poems[i].level >= difficultyTestRange[0] && poems[i].yan==poems[gameManager.player[0].currentPoemNo].yan)
                    {
                        if (poems[i].style == StyleEnum.绝句 || poems[i].juejuEquivalent == true)
                        {
                            bool unused = true;
                            for (int j = 0; j < gameManager.usedPoems.Count; j++)
                            {
                                if (i == gameManager.usedPoems[j])
                                {
                                    unused = false;
                                }
                            }

                            if (unused == true)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }
                    } while (!ok || poems[no].level > difficultyTestRange[1] || poems[no].level < difficultyTestRange[0] || poems[no].yan != poems[gameManager.player[0].currentPoemNo].yan || (poems[no].style != StyleEnum.绝句 && poems[no].juejuEquivalent == false));

                    currentPoemNo = no;
                    usedPoems.Add(no);
                    return no;
                }
                else
                {
                    Debug.Log("Not enough level " + difficulty.ToString() + " "+ poems[gameManager.player[0].currentPoemNo].yan.ToString() + " Juejus, i'll reuse poems.");
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        // Releases only entries that match both the window and player 0's yan, so
                        // used poems of other yans stay excluded.
                        if (poems[gameManager.usedPoems[i]].level <= difficultyTestRange[1] && poems[gameManager.usedPoems[i]].level >= difficultyTestRange[0] && poems[gameManager.usedPoems[i]].yan == poems[gameManager.player[0].currentPoemNo].yan)
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }

                    return SelectNextPoem(side);
                }
            }
            else
            {
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    // Same grade rule as side 0, combined with the yan match against player 0's
                    // current poem.
                    if (poems[i].bubianGrade != 0 && poems[i].bubianGrade <= gameManager.twoPlayerGrade && poems[i].yan == poems[gameManager.player[0].currentPoemNo].yan)
                    {
                        if (poems[i].style == StyleEnum.绝句 || poems[i].juejuEquivalent == true)
                        {
                            bool unused = true;
                            for (int j = 0; j < gameManager.usedPoems.Count; j++)
                            {
                                if (i == gameManager.usedPoems[j])
                                {
                                    unused = false;
                                }
                            }

                            if (unused == true)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }
                    } while (!ok || poems[no].bubianGrade == 0 || poems[no].bubianGrade > gameManager.twoPlayerGrade || poems[no].yan != poems[gameManager.player[0].currentPoemNo].yan || (poems[no].style != StyleEnum.绝句 && poems[no].juejuEquivalent == false));

                    currentPoemNo = no;
                    usedPoems.Add(no);
                    return no;
                }
                else
                {
                    Debug.Log("Not enough level " + difficulty.ToString() + " "+poems[gameManager.player[0].currentPoemNo].yan.ToString()+ " Juejus, i'll reuse poems.");
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        // Releases entries matching the grade rule and player 0's yan, leaving
                        // other yans excluded.
                        if (poems[gameManager.usedPoems[i]].bubianGrade != 0 && poems[gameManager.usedPoems[i]].bubianGrade <= gameManager.twoPlayerGrade && poems[gameManager.usedPoems[i]].yan == poems[gameManager.player[0].currentPoemNo].yan)
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }

                    return SelectNextPoem(side);
                }
            }
        }
        else //single player!
        {
            // Test mode returns gameManager.poemNo directly, with no filter and without adding it
            // to usedPoems.
            if(gameManager.isTesting)
            {
                Debug.Log("Selected: " + poems[gameManager.poemNo].title);
                currentPoemNo = gameManager.poemNo;
                return gameManager.poemNo;
            }
            if(gameManager.isChallenging)
            {
                // The challenge scan uses AvailableForChallenge alone; no level, yan or style rule
                // applies.
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    if (AvailableForChallenge(i))//一种挑战类型，添加用户可选择的玩法
                    {
                        bool unused = true;
                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (i == gameManager.usedPoems[j])
                            {
                                unused = false;
                            }
                        }

                        if (unused == true)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }
                    } while (!AvailableForChallenge(no) || !ok);

                    currentPoemNo = no;
                    usedPoems.Add(no);
                    Debug.Log("Selected number-" + no.ToString() + ": " + poems[no].title + ", level:" + poems[no].level.ToString());
                    return no;
                }
                else
                {
                    // Only used poems missing from clearedPoems are freed, so cleared poems stay
                    // excluded; once every eligible poem is cleared, nothing is freed that way and
                    // cleared poems are reused too.
                    Debug.Log("Not enough poems, i'll reuse unfinished poems.");
                    // The count before freeing shows whether anything was removed. Freeing ignores
                    // AvailableForChallenge: if every uncleared entry was ineligible, the next
                    // call finds nothing, removes nothing, and so clears the whole list before
                    // retrying.
                    int usedCount = gameManager.usedPoems.Count;
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        bool cleared = false;
                        for (int j = 0; j < gameManager.clearedPoems.Count; j++)
                        {
                            if (gameManager.usedPoems[i] == gameManager.clearedPoems[j])
                            {
                                cleared = true;
                            }
                        }
                        if (!cleared)
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }
                    if (gameManager.usedPoems.Count == usedCount)
                    {
                        gameManager.usedPoems.Clear();
                    }

                    return SelectNextPoem(side);
                }
            }
            else//single mode
            {
                // Plain single play filters only by the test level window; e.g. a test window of
                // {0,2} accepts levels 0, 1 and 2.
                bool found = false;
                for (int i = 0; i < poems.Count; i++)
                {
                    if (poems[i].level <= difficultyTestRange[1] && poems[i].level >= difficultyTestRange[0])
                    {
                        bool unused = true;
                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (i == gameManager.usedPoems[j])
                            {
                                unused = false;
                            }
                        }

                        if (unused == true)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    int no;
                    bool ok;

                    do
                    {
                        no = UnityEngine.Random.Range(0, poems.Count);

                        ok = true;

                        for (int j = 0; j < gameManager.usedPoems.Count; j++)
                        {
                            if (no == gameManager.usedPoems[j])
                            {
                                ok = false;
                            }
                        }
                    } while (!ok||poems[no].level > difficultyTestRange[1]||poems[no].level < difficultyTestRange[0]);

                    currentPoemNo = no;
                    usedPoems.Add(no);
                    Debug.Log("Selected number-" + no.ToString() + ": " + poems[no].title+", level:"+poems[no].level.ToString());
                    return no;
                }
                else
                {
                    Debug.Log("Not enough level " + difficulty.ToString() + " poems, i'll reuse poems.");
                    for (int i = gameManager.usedPoems.Count - 1; i >= 0; i--)
                    {
                        // Releases every used entry inside the level window, then retries.
                        if (poems[gameManager.usedPoems[i]].level <= difficultyTestRange[1] && poems[gameManager.usedPoems[i]].level >= difficultyTestRange[0])
                        {
                            gameManager.usedPoems.RemoveAt(i);
                        }
                    }

                    return SelectNextPoem(side);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether poem index i fits the active challenge. The checks are tiered: a nonzero
    /// onePlayerGrade decides alone, then a nonzero shiMode, then dynastyMode, so a lower tier
    /// counts only when every higher setting is 0. With all three at 0, dynastyMode reaches the
    /// default case, which logs and returns false for every poem.
    /// </summary>
    public bool AvailableForChallenge(int i)
    {
        // Needs an exact grade match, unlike the two-player "up to" rule; a negative
        // onePlayerGrade matches nothing because bubianGrade must also be positive.
        if (gameManager.onePlayerGrade != 0)
        {
            if (poems[i].bubianGrade == gameManager.onePlayerGrade && poems[i].bubianGrade > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if(gameManager.shiMode != 0)
        {
            // Modes 1 to 4 each compare the poem's poet field with one fixed string using ordinal
            // string equality; any other nonzero mode logs and returns false.
            switch(gameManager.shiMode)
            {
                case 1:
                    if(poems[i].poet=="李白")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case 2:
                    if (poems[i].poet == "杜甫")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case 3:
                    if (poems[i].poet == "诗经")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case 4:
                    if(poems[i].poet=="白居易")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    Debug.Log("error challenge mode");
                    return false;
            }
        }

        switch(gameManager.dynastyMode)
        {
            case 1:
                if(poems[i].threeHundred == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case 2:
                if(poems[i].dynasty==DynastyEnum.汉 || poems[i].dynasty == DynastyEnum.三国 || poems[i].dynasty == DynastyEnum.南北朝)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case 3:
                if(poems[i].dynasty==DynastyEnum.宋)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case 4:
                // Mode 4 selects by position, accepting only the first two poems in the list.
                if(i==0 || i == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            default:
                Debug.Log("error challenge mode");
                return false;
        }
    }

    /// <summary>
    /// Reveals one more hint step per call and does nothing until floorManager.spawnFinished is
    /// true. Stages only move forward, 0 to 1 to 2, within a round; StartGame resets the stage and
    /// cursor.
    /// </summary>
    public void Help()
    {
        if(!floorManager.spawnFinished)
        {
            return;
        }
        switch (helpLevel)
        {
            case 0:
                // Shows the per-side info object in two-player play or the single-player title
                // canvas; the else-if is the exact negation, so exactly one branch runs.
                if(!gameManager.isSingle)
                {
                    gameManager.floorPoemInfo[side].SetActive(true);
                    helpLevel++;
                    wordHelped++;
                }
                else if(gameManager.isSingle)
                {
                    gameManager.poemTitleSingleCanvas.SetActive(true);
                    helpLevel++;
                    wordHelped++;
                }
                break;
            case 1:
                // Once the word cursor has reached the sentence count, move to level 2 and show
                // sentence 0 in the same call, leaving the cursor at 1.
                if (currentHelpSentence == numberOfSentences)
                {
                    helpLevel++;
                    currentHelpSentence = 0;
                    floorManager.ShowSentence(side, currentHelpSentence++);
                }
                else
                {
                    // ShowWord's return value becomes the cursor: -1 ends the word stage the same
                    // way as above, -2 is logged, and any other value is advanced by one for the
                    // next call.
                    currentHelpSentence = floorManager.ShowWord(side, currentHelpSentence);
                    if (currentHelpSentence == -1)
                    {
                        helpLevel++;
                        currentHelpSentence = 0;
                        floorManager.ShowSentence(side, currentHelpSentence++);
                    }
                    else if (currentHelpSentence == -2)
                    {
                        Debug.Log("error in show word.");
                    }
                    else
                    {
                        currentHelpSentence++;
                    }
                }
                break;
            case 2:
                // Example with 4 sentences: entering level 2 shows sentence 0, later calls show 1,
                // 2 and 3, and after that the cursor is 4 and calls do nothing.
                if (currentHelpSentence < numberOfSentences)
                {
                    floorManager.ShowSentence(side, currentHelpSentence++);
                }
                break;
        }
    }

    /// <summary>
    /// Starts the clock and resets round state; helpLvl lets a round begin past early hint stages,
    /// e.g. 2 goes straight to whole sentences from sentence 0. It also zeroes
    /// gameManager.slowMoveCount at this player's side field and the gameManager's single
    /// pauseTimeTotal, so either player's call clears the pause total.
    /// </summary>
    public void StartGame(int helpLvl)
    {
        gameStartTime = Time.time;
        currentHelpSentence = 0;
        helpLevel = helpLvl;
        wordHelped = 0;
        hasFinished = false;
        gameManager.slowMoveCount[side] = 0;
        gameManager.pauseTimeTotal = 0;
        timeRecorded = false;
    }

    /// <summary>
    /// Example from {0,0}: one win gives {0,1}, and a second win in a row gives {1,2}. The lower
    /// bound rises only on a repeat win and never past the upper one.
    /// </summary>
    public void WinGameDifficulty()
    {
        if (difficultyRange[1] < 5)
        {
            difficultyRange[1]++;
        }

        if (lastGameWon && difficultyRange[0] < difficultyRange[1])
        {
            difficultyRange[0]++;
        }

        lastGameWon = true;
        lastGameLost = false;
    }

    /// <summary>
    /// Example from {1,2}: one loss gives {0,2}, and a second loss in a row gives {-1,1}. The lower
    /// bound stops at -2, and the upper falls only on a repeat loss while it is still above the
    /// lower one.
    /// </summary>
    public void LoseGameDifficulty()
    {
        if (difficultyRange[0] > -2)
        {
            difficultyRange[0]--;
        }

        if (lastGameLost && difficultyRange[1] > difficultyRange[0])
        {
            difficultyRange[1]--;
        }

        lastGameLost = true;
        lastGameWon = false;
    }

    /// <summary>
    /// Breaks both streaks without touching the window, so the next win or loss counts as the
    /// first.
    /// </summary>
    public void DrawGame()
    {
        lastGameWon = false;
        lastGameLost = false;
    }

    /// <summary>
    /// newPoem stays true when no score for this poem exists yet, so a new record is added.
    /// </summary>
    public void UpdateScore()
    {
        bool newPoem = true;
        foreach (Score s in scores)
        {
            if (s.poemNo == currentPoemNo)
            {
                s.timesPlayed++;

                // A time record counts only when the finishing rate is at least the stored best;
                // e.g. with best rate 80 at time 60, rate 90 at time 70 keeps time 60, and rate 70
                // at time 30 changes nothing but timesPlayed.
                if (currentFinishingRate >= s.bestFinishingRate)//如果最佳完成率这次提高
                {
                    s.bestFinishingRate = currentFinishingRate;

                    if (currentTimeUsed < s.bestTimeUsed)//如果最佳用时这次突破
                    {
                        s.bestTimeUsed = currentTimeUsed;
                        // bestScoreTime changes only together with a new best time.
                        s.bestScoreTime = System.DateTime.Now;
                    }
                }

                newPoem = false;
                break;
            }
        }

        if (newPoem)
        {
            // A first play creates the record with timesPlayed 1; helpUsed is taken from
            // wordHelped only here and is not updated on later plays.
            scores.Add(new Score(currentPoemNo, currentTimeUsed, currentFinishingRate, wordHelped, DateTime.Now));
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}

/// <summary>
/// Best-so-far record for one poem index, created by UpdateScore on the first play and changed in
/// place on later plays.
/// </summary>
public class Score
{
    public int poemNo;

    public int timesPlayed;

    public float bestTimeUsed;

    public int bestFinishingRate;

    public int helpUsed;

    public DateTime firstEncounter;

    public DateTime bestScoreTime;

    /// <summary>
    /// Stores the first play's values as the bests; bestScoreTime is not assigned, so it stays
    /// default(DateTime) until a faster time is recorded.
    /// </summary>
    public Score(int poemNo, float timeUsed, int finishingRate, int helpUsed, DateTime firstEncounter)
    {
        this.poemNo = poemNo;
        bestTimeUsed = timeUsed;
        timesPlayed = 1;
        bestFinishingRate = finishingRate;
        this.helpUsed = helpUsed;
        this.firstEncounter = firstEncounter;
    }
}
