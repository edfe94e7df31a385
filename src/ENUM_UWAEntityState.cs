/// <summary>
/// Playback modes for the show entity.
/// </summary>
public enum ENUM_UWAEntityState
{

    NULL,
    STOP,  //停止
    Preview,  //预览
    PLAYBACK,  //回放
}
