/// <summary>
/// Lists Chinese, English and Russian; Count equals 3, their number.
/// </summary>
public enum Language
{
    Chinese,
    English,
    Russian,
    Count
}
