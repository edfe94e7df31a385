/// <summary>
/// Preview command bytes of cmdSequence.
/// </summary>
public enum CMD
{
    CMD_UWA_CONTROLER_FLY = 1,
    CMD_UWA_CONTROLER_LANDING = 2,
    CMD_UWA_CONTROLER_HANG = 3,
    CMD_UWA_CONTROLER_BACK = 5,
    CMD_UWA_CONTROLER_POINT = 10,
    CMD_UWA_CONTROLER_CIRCLE = 12,
    CMD_UWA_CONTROLER_SPIRALUP = 13,
}
