using PELDENOR;
using UnityEngine;
/// <summary>
/// 初始化任务类
/// </summary>
public class TaskInit : Task
{
    /// <summary>
    /// Adds nothing to Task beyond a public parameterless constructor.
    /// </summary>
    public TaskInit() { }
}
