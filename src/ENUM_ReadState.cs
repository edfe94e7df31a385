/// <summary>
/// Enumerates read states as enum values: NULL, LOCAL and NET.
/// </summary>
public enum ENUM_ReadState
{
    NULL,
    LOCAL,
    NET,
}
