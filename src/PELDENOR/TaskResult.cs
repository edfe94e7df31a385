namespace PELDENOR
{
    /// <summary>
    /// Outcome of a task; Unknown is the default zero value.
    /// </summary>
    public enum TaskResult
    {
        Unknown = 0,

        /// <summary>
        /// 正在执行;
        /// </summary>
        Unfinished = 1,

        /// <summary>
        /// 执行成功;
        /// </summary>
        Success = 2,

        /// <summary>
        /// 执行失败;
        /// </summary>
        Failed = 3,
    }
}
