/// <summary>
/// Names each game button with an explicit, consecutive integer from 0 to 24, so any stored or
/// compared integer keeps meaning the same button.
/// </summary>
public enum ButtonEnum
{
    help0 = 0,
    help1 = 1,
    pause0 = 2,
    pause1 = 3,
    startSingle = 4,
    startDouble = 5,
    end0 = 6,
    end1 = 7,
    continue0 = 8,
    continue1 = 9,
    confirm0 = 10,
    confirm1 = 11,
    unconfirm0 = 12,
    unconfirm1 = 13,
    difficulty0 = 14,
    difficulty1 = 15,
    difficulty2 = 16,
    retry0 = 17,
    skip0 = 18,
    difficultyOther = 19,
    settings = 20,
    clearRecords = 21,
    about = 22,
    backFromSettings = 23,
    backFromChallenge = 24
}
