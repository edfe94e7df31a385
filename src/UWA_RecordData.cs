using SolraDor;
using UnityEngine;
/// <summary>
/// 预览状态时UWA数据记录
/// </summary>
public class UWA_RecordData
{
    //当前时间
    public float RecordTime=0;
    //当前位置
    public Vector3 RecordUWAPos=default;
    //当前执行命令
    public int RecordUWACmd = 0;
    //时间差
    public float RecordTimeDifference=default;
    //记录指令需要移动到的位置
    public Vector3 RecordTargetPos = default;
    //颜色
    public Color RecordUWALight = default;
    //当前第几条指令
    public int RecordCurrentStep = 0;

}
