/*
 * Persists game progress and settings as small binary files under Application.persistentDataPath,
 * one file per challenge mode plus files for settings, total game count and the total list of
 * cleared poems. Challenge files hold an Int32 count followed by that many Int32 poem numbers, and
 * the summary readers use only that leading count. LoadSettings also builds the three challenge
 * dropdowns by switching the mode fields on gameManager one value at a time, computing a cleared
 * percentage for each, and resetting them to 0. Every method opens its file, writes or reads in a
 * fixed order and closes it, reusing the shared stream fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameSL : MonoBehaviour
{
    /// <summary>
    /// Shared by every save and load method; each method assigns these anew and closes them before
    /// returning, so no file stays open between calls.
    /// </summary>
    FileStream fileStream;
    BinaryWriter fileWriter;
    BinaryReader fileReader;
    
    public GameManager2 gameManager;
    public AudioManager audioManager;

    /// <summary>
    /// Holds the same thirteen names that the mode switches below use as file names.
    /// </summary>
    private List<string> challengeFileNames;

    /// <summary>
    /// Scratch state for CurrentPercentage, which reads these two fields instead of taking
    /// arguments, so both must be set just before each call.
    /// </summary>
    private int currentChallengeScore;
    private int currentTotalOfChallenge;

    // Start is called before the first frame update
    public void Start()
    {
        challengeFileNames = new List<string>()
        {
            "g1",
            "g2",
            "g3",
            "g4",
            "g5",
            "g6",
            "xian",
            "sheng",
            "jing",
            "tang",
            "han",
            "song",
            "mo"
        };
    }

    /// <summary>
    /// Chooses the file from gameManager.challengeMode and writes the list count first, then each
    /// poem number as an Int32; LoadChallenge and LoadChallengeScoreFromSaveFile depend on this
    /// exact layout.
    /// </summary>
    public void SaveChallenge(List<int> clearedPoems)
    {
        switch (gameManager.challengeMode)
        {
            case GameManager2.ChallengeMode.g1:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g1");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.g2:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g2");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.g3:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g3");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.g4:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g4");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.g5:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g5");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.g6:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/g6");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.xian:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/xian");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.sheng:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/sheng");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.jing:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/jing");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.tang:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/tang");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.han:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/han");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.song:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/song");
                fileWriter = new BinaryWriter(fileStream);
                break;
            case GameManager2.ChallengeMode.mo:
                fileStream = File.OpenWrite(Application.persistentDataPath + "/mo");
                fileWriter = new BinaryWriter(fileStream);
                break;
            default:
                break;
        }
        // The leading count lets readers know how many Int32 values follow; an empty list writes
        // only a 0.
        fileWriter.Write(clearedPoems.Count);
        foreach(int poemNo in clearedPoems)
        {
            fileWriter.Write(poemNo);
        }
        // Closing the BinaryWriter also closes the FileStream under it.
        fileWriter.Close();
    }

    /// <summary>
    /// Returns null both when the mode matches no case and when the mode's file does not exist, so
    /// callers must tell null apart from an empty list, which only a stored count of 0 produces.
    /// </summary>
    public List<int> LoadChallenge()
    {
        List<int> clearedPoems = new List<int>();
        string filePath;

        switch (gameManager.challengeMode)
        {
            case GameManager2.ChallengeMode.g1:
                filePath = Application.persistentDataPath + "/g1";
                break;
            case GameManager2.ChallengeMode.g2:
                filePath = Application.persistentDataPath + "/g2";
                break;
            case GameManager2.ChallengeMode.g3:
                filePath = Application.persistentDataPath + "/g3";
                break;
            case GameManager2.ChallengeMode.g4:
                filePath = Application.persistentDataPath + "/g4";
                break;
            case GameManager2.ChallengeMode.g5:
                filePath = Application.persistentDataPath + "/g5";
                break;
            case GameManager2.ChallengeMode.g6:
                filePath = Application.persistentDataPath + "/g6";
                break;
            case GameManager2.ChallengeMode.xian:
                filePath = Application.persistentDataPath + "/xian";
                break;
            case GameManager2.ChallengeMode.sheng:
                filePath = Application.persistentDataPath + "/sheng";
                break;
            case GameManager2.ChallengeMode.jing:
                filePath = Application.persistentDataPath + "/jing";
                break;
            case GameManager2.ChallengeMode.tang:
                filePath = Application.persistentDataPath + "/tang";
                break;
            case GameManager2.ChallengeMode.han:
                filePath = Application.persistentDataPath + "/han";
                break;
            case GameManager2.ChallengeMode.song:
                filePath = Application.persistentDataPath + "/song";
                break;
            case GameManager2.ChallengeMode.mo:
                filePath = Application.persistentDataPath + "/mo";
                break;
            default:
                return null;
        }
        if (File.Exists(filePath))
        {
            fileStream = File.OpenRead(filePath);
            fileReader = new BinaryReader(fileStream);
            // The first Int32 is the entry count written by SaveChallenge and sets how many poem
            // numbers are read after it.
            int count = fileReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                clearedPoems.Add(fileReader.ReadInt32());
            }
            fileReader.Close();
            return clearedPoems;
        }
        else
        {
            return null;
        }
    }

    public void ClearRecords()
    {
    }

    /// <summary>
    /// Layout is bool sound flag, Int32 two-player grade, bool tutorial flag; LoadSettings reads
    /// the values back in this order.
    /// </summary>
    public void SaveSettings()
    {
        fileStream = File.OpenWrite(Application.persistentDataPath + "/settings");
        fileWriter = new BinaryWriter(fileStream);
        fileWriter.Write(audioManager.SoundOn);
        fileWriter.Write(gameManager.twoPlayerGrade);
        fileWriter.Write(gameManager.tutorialOff);
        fileWriter.Close();
    }

    public void SaveTotalGameCount(int count)
    {
        fileStream = File.OpenWrite(Application.persistentDataPath + "/totalGameCount");
        fileWriter = new BinaryWriter(fileStream);
        fileWriter.Write(count);
        fileWriter.Close();
    }

    /// <summary>
    /// Each entry is written as poem number, time record, then time; LoadTotalCountAndClear reads
    /// them back as Int32, Single and Int64, so the field types must match that order.
    /// </summary>
    public void SaveTotalClear()
    {
        fileStream = File.OpenWrite(Application.persistentDataPath + "/totalClear");
        fileWriter = new BinaryWriter(fileStream);
        fileWriter.Write(gameManager.totalClearedPoems.Count);
        foreach(GameManager2.ClearedPoem poem in gameManager.totalClearedPoems)
        {
            fileWriter.Write(poem.poemNo);
            fileWriter.Write(poem.timeRecord);
            fileWriter.Write(poem.time);
        }
        fileWriter.Close();
    }

    /// <summary>
    /// Appends the stored cleared poems to gameManager.totalClearedPoems without emptying it first,
    /// so a second call adds every entry again; it then returns the saved game count, or 0 if that
    /// file is missing.
    /// </summary>
    public int LoadTotalCountAndClear()
    {
        if (File.Exists(Application.persistentDataPath + "/totalClear"))
        {
            fileStream = File.OpenRead(Application.persistentDataPath + "/totalClear");
            fileReader = new BinaryReader(fileStream);
            int count = fileReader.ReadInt32();
            int pNo;
            float time;
            long timeStamp;
            for(int i = 0; i < count; i++)
            {
                pNo = fileReader.ReadInt32();
                time = fileReader.ReadSingle();
                timeStamp = fileReader.ReadInt64();
                gameManager.totalClearedPoems.Add(new GameManager2.ClearedPoem(pNo, time, timeStamp));
            }
            fileReader.Close();
        }
        if (File.Exists(Application.persistentDataPath + "/totalGameCount"))
        {
            // This reader wraps the stream directly, and closing the reader closes it.
            fileReader = new BinaryReader(File.OpenRead(Application.persistentDataPath + "/totalGameCount"));
            int totalGameCount = fileReader.ReadInt32();
            fileReader.Close();
            return totalGameCount;
        }
        return 0;
    }

    /// <summary>
    /// Fills each dropdown with a blank first option, so option index n lines up with mode value n,
    /// then adds one label per mode with its cleared percentage. Before each count the matching
    /// gameManager mode field is set to that mode's value, and it is put back to 0 after the group.
    /// Saved settings are applied last, and only if the settings file exists.
    /// </summary>
    public void LoadSettings()
    {
        List<TMP_Dropdown.OptionData> challengeOptionsG1 = new List<TMP_Dropdown.OptionData>();
        List<TMP_Dropdown.OptionData> challengeOptionsShi = new List<TMP_Dropdown.OptionData>();
        List<TMP_Dropdown.OptionData> challengeOptionsDynasty = new List<TMP_Dropdown.OptionData>();
        
        
        gameManager.challengeDropdowns[0].ClearOptions();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData(""));
        // The grade is set before LoadTotalofChallenge runs, and that assignment is the only input
        // changing between the six counts in this group.
        gameManager.onePlayerGrade = 1;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g1");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("一  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 2;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g2");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("二  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 3;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g3");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("三  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 4;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g4");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("四  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 5;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g5");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("五  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 6;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("g6");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsG1.Add(new TMP_Dropdown.OptionData("六  /" + CurrentPercentage().ToString() + "%"));
        gameManager.onePlayerGrade = 0;


        gameManager.challengeDropdowns[1].ClearOptions();
        challengeOptionsShi.Add(new TMP_Dropdown.OptionData(""));
        gameManager.shiMode = 1;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("xian");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsShi.Add(new TMP_Dropdown.OptionData("仙  /" + CurrentPercentage().ToString() + "%"));
        gameManager.shiMode = 2;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("sheng");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsShi.Add(new TMP_Dropdown.OptionData("圣  /" + CurrentPercentage().ToString() + "%"));
        gameManager.shiMode = 3;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("jing");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsShi.Add(new TMP_Dropdown.OptionData("经  /" + CurrentPercentage().ToString() + "%"));
        gameManager.shiMode = 4;
        // The file "mo" pairs with shiMode 4 and sits last in this dropdown, though it is listed
        // last in challengeFileNames after the dynasty names.
        currentChallengeScore = LoadChallengeScoreFromSaveFile("mo");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsShi.Add(new TMP_Dropdown.OptionData("魔  /" + CurrentPercentage().ToString() + "%"));
        gameManager.shiMode = 0;

        gameManager.challengeDropdowns[2].ClearOptions();
        challengeOptionsDynasty.Add(new TMP_Dropdown.OptionData(""));
        gameManager.dynastyMode = 1;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("tang");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsDynasty.Add(new TMP_Dropdown.OptionData("唐诗三百首  /" + CurrentPercentage().ToString() + "%"));
        gameManager.dynastyMode = 2;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("han");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsDynasty.Add(new TMP_Dropdown.OptionData("两汉魏晋南北朝  /" + CurrentPercentage().ToString() + "%"));
        gameManager.dynastyMode = 3;
        currentChallengeScore = LoadChallengeScoreFromSaveFile("song");
        currentTotalOfChallenge = LoadTotalofChallenge();
        challengeOptionsDynasty.Add(new TMP_Dropdown.OptionData("宋诗  /" + CurrentPercentage().ToString() + "%"));
        gameManager.dynastyMode = 0;

        gameManager.challengeDropdowns[0].AddOptions(challengeOptionsG1);
        gameManager.challengeDropdowns[1].AddOptions(challengeOptionsShi);
        gameManager.challengeDropdowns[2].AddOptions(challengeOptionsDynasty);

        if (File.Exists(Application.persistentDataPath + "/settings"))
        {
            fileStream = File.OpenRead(Application.persistentDataPath + "/settings");
            fileReader = new BinaryReader(fileStream);
            
            bool audioOn = fileReader.ReadBoolean();
            int grade = fileReader.ReadInt32();

            // PeekChar returns -1 at the end of the stream, so a settings file holding only the
            // sound flag and grade leaves tutorialOff unchanged.
            if (fileReader.PeekChar() != -1)
            {
                gameManager.tutorialOff = fileReader.ReadBoolean();
            }

            audioManager.AudioSwitch(audioOn, true);

            gameManager.TwoPlayerGradeChange(grade);
            // The grade is passed to TwoPlayerGradeChange and also set as the dropdown value, so
            // the stored setting and the visible selection agree.
            gameManager.twoPlayerDropdown.value = grade;

            fileReader.Close();
        }
    }

    /// <summary>
    /// Reads only the leading count of a challenge file, the number of cleared poems, without
    /// reading the poem numbers; a missing file counts as 0.
    /// </summary>
    int LoadChallengeScoreFromSaveFile(string fileName)
    {
        if (File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            fileStream = File.OpenRead(Application.persistentDataPath + "/" + fileName);
            fileReader = new BinaryReader(fileStream);
            int count = fileReader.ReadInt32();
            fileReader.Close();
            return count;
        }
        return 0;
    }

    /// <summary>
    /// Counts the indexes into gameManager.poems that player[0] reports as available for a
    /// challenge under the current state of gameManager.
    /// </summary>
    int LoadTotalofChallenge()
    {
        int total = 0;
        for(int i = 0; i < gameManager.poems.Count; i++)
        {
            if (gameManager.player[0].AvailableForChallenge(i))
            {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// Converts the stored score and total to a whole percent, rounding down but lifting any
    /// nonzero result under 1 up to 1. For example, 1 of 300 gives 0.33 and returns 1, while 150 of
    /// 300 returns 50. With both values 0 the float division gives NaN, both comparisons fail, and
    /// the result is 0.
    /// </summary>
    int CurrentPercentage()
    {
        float percent = ((float)currentChallengeScore / currentTotalOfChallenge) * 100f;
        if (percent >= 1)
        {
            return (int)percent;
        }
        else if (percent > 0)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

}
