/// <summary>
/// Position of a task within a drone's task list.
/// </summary>
public enum TaskEnum
{
    // 未初始化
    UnInitialized,
    // 任务初始化
    TaskInit,
    // 最后的任务
    TaskLast,
}
