using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One sample of a drone's recorded playback state.
/// </summary>
public struct UWA_RecordData
{
    //记录时间
    public float RecordTime;
    //记录时间差
    public float RecordTimeDifference;
    //记录当前指令
    public int RecordUWACmd;
    //记录目的点
    public Vector3 RecordTargetPos;
    //记录当前UWA位置
    public Vector3 RecordUWAPos;
    //记录当前UWA灯光
    public Color RecordUWALight;
    //记录当前指令步数
    public int RecordCurrentStep;
}
