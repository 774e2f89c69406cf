/// <summary>
/// Three button kinds, valued 0 to 2: normal, long delayed and short delayed.
/// </summary>
public enum ButtonTypeEnum
{
    normal = 0,
    longDelayed = 1,
    shortDelayed = 2
}
