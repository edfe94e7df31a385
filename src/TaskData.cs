/*
 * Describes one task for JSON deserialization: its ID and state, which task IDs follow on failure
 * or success and whether they run automatically, parallel task IDs, whether it starts first,
 * whether its time is measured, score and messages. The setters are private, so values come from
 * Json.NET through the [JsonProperty] attributes.
 */
using Newtonsoft.Json;

[JsonObject]
public class TaskData
{
    //任务ID
    [JsonProperty]
    public int ID { get; private set; }
    //任务执行状态
    [JsonProperty]
    public TaskEnum PresentState { get; private set; }
    //执行失败以后的任务状态
    [JsonProperty]
    public int NextTaskID_OnFailed { get; private set; }
    //执行成功以后的任务状态
    [JsonProperty]
    public int NextTaskID_OnSucceed { get; private set; }
    //并行任务的ID
    [JsonProperty]
    public int[] ParallelTaskID { get; private set; }
    //是否是第一个任务，第一个任务会自动执行
    [JsonProperty]
    public bool IsFirstTask { get; private set; }
    //是否计算该值任务的花费时间
    [JsonProperty]
    public bool IsCalculateCostTime { get; private set; }
    //失败以后是否自动执行下一个任务
    [JsonProperty]
    public bool IsAutoRunNextTask_OnFailed { get; private set; }
    //成功以后是否自动执行下一个任务
    [JsonProperty]
    public bool IsAutoRunNextTask_OnSucceed { get; private set; }
    //失败原因
    [JsonProperty]
    public string ErrorReason { get; private set; }
    //成功原因
    [JsonProperty]
    public string RightReason { get; private set; }
    //分数
    [JsonProperty]
    public int Score { get; private set; }
    //备注
    [JsonProperty]
    public string Comments { get; private set; }
}
