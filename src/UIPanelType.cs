/// <summary>
/// Panels the interface can show.
/// </summary>
public enum UIPanelType
{
    // 开始界面
    StartPanel,
    // 编程界面
    PreviewPanel,
    // 回放界面
    PlayBackPanel,
    // 设置界面
    SetPanel,
}
