/*
 * Drives one flying entity in two modes chosen by the global entity state. In preview, the decode
 * methods bound to actions in Start read this entity's current command and color step, Update
 * moves it in a line, a circle or a rising spiral toward the decoded target, and a snapshot is
 * stored every RecordFixTime seconds. In playback, snapshots are read by index and Update
 * interpolates between them over that same interval. Command parameters are byte lists in which
 * 16-bit values are stored low byte first.
 */
using System.Collections.Generic;
using SolraDor;
using NW.GameFacde;
using UnityEngine;
/// <summary>
/// 每个UWA实体类
/// </summary>
public class UWAEntity:MonoBehaviour
{
    /// <summary>
    /// Indexes this entity's rows in every per-entity preview sequence and in Preview.CurSteps.
    /// </summary>
    public int id;
    public Color CurrentColor;
    public Vector3 CurrentPos;
    public Vector3 TargetPos;
    public Vector3 StartPos;
    public bool LightState=true;
    /// <summary>
    /// Command code that Update acts on in preview, where 0 means no movement but the light is
    /// still refreshed.
    /// </summary>
    public int CurrentOrder;

    public Vector3 TargetPosition {
        get
        {
            return TargetPos;
        }
        set
        {
            TargetPos = value;
        }
    }
    /// <summary>
    /// Snapshots are appended in time order during preview, and playback and scrubbing read them by
    /// index.
    /// </summary>
    public readonly List<UWA_RecordData> UWA_RecordDatas=new List<UWA_RecordData>();
    /// <summary>
    /// Serves as the snapshot interval in preview and as the interpolation time between snapshots
    /// in playback, so replay keeps the recorded pace.
    /// </summary>
    public float RecordFixTime = 0.5f;
    public CollideTimeline CollideTimeline;

    public NWAction UWA_EntityExecuteAction;
    public NWAction UWA_EntityLightExecuteAction;
    public NWAction<float> UWA_PlayBackOnScrollbarAction;
    public NWAction UWA_PlayBackPreviewAction;

    public float CircleNum;

    #region Controller参数
    /// <summary>
    /// Time spent on the current move, which is reset whenever a new target is set; each movement
    /// method stops advancing once it exceeds its duration.
    /// </summary>
    public float durTime = 0;//旋转计时器
    public float Gaptime;//整条指令时间戳间隔
    /// <summary>
    /// 0 rotates by positive angles around world up, and any other value by negative angles.
    /// </summary>
    public int Dir;
    public PreviewProcedure Preview;//预览流程
    public PlayBackProcedure Playback;//回放流程
    public UWA_NetData NetData;//UWA上下文数据
    public Material _material;
    Light _light;
    public float RecordTime = 0;

    public TextMesh IdText;
    public Transform IdTextMesh;
    public float OrginY;
    public float EndY;
    #endregion


    public void Start()
    {
        Preview = Facde.M_Procedure.GetProcedure<PreviewProcedure>();
        Playback = Facde.M_Procedure.GetProcedure<PlayBackProcedure>();

        UWA_EntityExecuteAction =GetUWADataForSelf;
        UWA_EntityLightExecuteAction = GetUWADataColorForSelf;
        UWA_PlayBackOnScrollbarAction = ScrollbarPlayBack;
        UWA_PlayBackPreviewAction = SetPlayBackPreviewData;
        // Relies on a child named "2" with a renderer and a "colorLight" child light, and the
        // material is a per-renderer instance so emission changes affect only this entity.
        Transform tran = transform.Find("2");
        _material = tran.GetComponent<Renderer>().material;
        _light = tran.Find("colorLight").GetComponent<Light>();
    }
    public void Update()
    {
        switch (GlobalVariable.UWA_EntityState)
        {
            case ENUM_UWAEntityState.Preview://预览状态
                // Circle and spiral commands have their own motion, and every other nonzero
                // command moves in a straight line from StartPos.
                if (CurrentOrder==(int)CMD.CMD_UWA_CONTROLER_CIRCLE)
                {
                    RotateObject(TargetPosition, Gaptime);//圆周运动
                }else if(CurrentOrder==(int)CMD.CMD_UWA_CONTROLER_SPIRALUP)
                {
                    UWA_Controller_SpiralUp(TargetPosition, 180, Gaptime,OrginY,EndY);
                }else if (CurrentOrder!=0)
                {
                    MoveLeapObject(StartPos, TargetPosition, Gaptime);//线性飞行器
                }
                ChangeUWALight(this.CurrentColor);//改变颜色状态

                // The timer restarts at zero rather than subtracting the interval, so time beyond
                // RecordFixTime is dropped.
                RecordTime += Time.deltaTime;
                if (RecordTime >= RecordFixTime)
                {
                    RecordTime = 0;
                    RecordDataOnce();
                }
                break;
            case ENUM_UWAEntityState.PLAYBACK:

                // Playback always moves in a straight line between snapshots, whatever command was
                // recorded.
                MoveLeapObject(StartPos, TargetPosition, RecordFixTime);
                ChangeUWALight(this.CurrentColor);
                break;
            default:
                break;
        }
    }

    private void LateUpdate()
    {
        IdTextMesh.transform.LookAt(Camera.main.transform.position);
    }

    /// <summary>
    /// Starts the next playback leg from wherever the entity is now toward the snapshot at
    /// Playback.index, taking that snapshot's color.
    /// </summary>
    public void SetPlayBackPreviewData()
    {
        //时间
        durTime = 0;
        //起始点位置
        StartPos = this.transform.position;
        //与目标点位置
        TargetPosition =UWA_RecordDatas[Playback.index].RecordUWAPos;
        //颜色
        CurrentColor = UWA_RecordDatas[Playback.index].RecordUWALight;
    }

    /// <summary>
    /// 解析控制命令1~13预览
    /// </summary>
    public void GetUWADataForSelf()
    {
        // Step timestamps are in tenths of a second, so Gaptime is the time left until the step
        // plus 0.1 s; a stamp of 35 at CurTime 3.0 gives 3.5 - 3.0 + 0.1 = 0.6 s.
        NetData = Preview.UWA_Data;//获取上下文

        #region 预览相关
        //时间
        durTime = 0;
        //时间差 时间*10 XX-0=XX 时间让下一个
        Gaptime = NetData.timeSequence[id][Preview.CurSteps[id]] / 10f - Preview.CurTime + 0.1f;
        //起始点位置
        StartPos = this.transform.position;
        #endregion

        CurrentOrder=NetData.cmdSequence[id][Preview.CurSteps[id]];
        AnalysisOrder(CurrentOrder);
        
    }
    public void GetUWADataColorForSelf()
    {
        CurrentColor=AnalysisColor();
    }

    private void MoveLeapObject(Vector3 startPos,Vector3 endPos,float time){
      
        // The guard admits one frame past the duration, but Lerp clamps its fraction to 1, so the
        // entity settles exactly on endPos, and a zero duration snaps straight to it.
        if (durTime <= time)
        {
            durTime += Time.deltaTime;
            transform.position=Vector3.Lerp(startPos, endPos, durTime / time);
        }

    }

    /// <summary>
    /// 圆圈飞行器
    /// </summary>
    /// <param name="Point">圆心</param>
    /// <param name="time">周期</param>
    public void RotateObject(Vector3 Point,float time) {
        
        // Spreads CircleNum * 180 degrees over time seconds, so CircleNum 2 and time 4 give 90
        // degrees per second and 360 in total, plus at most one extra frame.
        if (durTime <= time)
        {   
            //一齐，时间累计
            durTime += Time.deltaTime;
            //一轮，时间加在旋转角度上
            float circle = CircleNum * 180 / time * Time.deltaTime;
            //一段，绕旋转轴(y轴)绕旋转点旋转
            if (Dir==0)
            {
                transform.RotateAround(Point, Vector3.up, circle);
            }
            else
            {
                transform.RotateAround(Point, Vector3.up, -circle);
            }
        }
    }

    #region 获数据
    public Vector3 GetPos(int index)
    {
        List<int> data = NetData.dataSequence[index][Preview.CurSteps[index]];
        // Each coordinate is two bytes with the low byte first, so data[0]=44 and data[1]=1 give
        // 1*256+44 = 300; the first pair becomes world z and the second world x.
        int x = data[1] * 256 + data[0];
        int z = data[3] * 256 + data[2];
        int y = data[5] * 256 + data[4];
        // Only POINT commands take height from bytes 4 and 5, and all others keep the current
        // height truncated to whole units.
        if (NetData.cmdSequence[index][Preview.CurSteps[index]]!=(int)CMD.CMD_UWA_CONTROLER_POINT)
        {
            y = (int)transform.position.y;//10秒出发高度
        }
        return new Vector3(z, y, x);
    }
    public int GetDir(int index)
    {
        return NetData.dataSequence[index][Preview.CurSteps[index]][8];
    }
    public Vector3 GetHeight(int p_id) {
        //起始位置置为UAV本身
        Vector3 pos = transform.position;
        //解析Y高度
        List<int> data = NetData.dataSequence[p_id][Preview.CurSteps[p_id]];
        // Height comes from bytes 0 and 1, while x and z stay at the current position, which gives
        // a purely vertical target.
        int height = data[1] * 256 + data[0];
        pos = new Vector3(pos.x, height, pos.z);
        return pos;
    }
    /// <summary>
    /// Decodes in the same way as the other overload, but at an explicit step index instead of the
    /// current step.
    /// </summary>
    public Vector3 GetHeight(int p_id, int index)
    {
        //起始位置置为UAV本身
        Vector3 pos = transform.position;
        //解析Y高度
        List<int> data = NetData.dataSequence[p_id][index];
        int height = data[1] * 256 + data[0];
        pos = new Vector3(pos.x, height, pos.z);
        return pos;
    }
    public Vector3 GetCirclePoint(int index)
    {
        return GetPos(index);
    }
    public int GetCircleNum(int index)
    {
        return NetData.dataSequence[index][Preview.CurSteps[index]][6];
    }
    /// <summary>
    /// Target height of a spiral is read from byte 6 as the low byte and byte 7 as the high byte.
    /// </summary>
    public float GetSpiralUpHeight(int index)
    {
        //目标高度
        return NetData.dataSequence[index][Preview.CurSteps[index]][7]*256+ NetData.dataSequence[index][Preview.CurSteps[index]][6];
    }

    /// <summary>
    /// Decodes the spiral centre for this entity's own id, ignoring no parameter since it takes
    /// none, with the same axis layout as GetPos and the current height.
    /// </summary>
    public Vector3 GetSpiralUpCirclePoint()
    {
        float Y = this.transform.position.y;
        float x = NetData.dataSequence[id][Preview.CurSteps[id]][3] * 256 + NetData.dataSequence[id][Preview.CurSteps[id]][2];
        float z = NetData.dataSequence[id][Preview.CurSteps[id]][1] * 256 + NetData.dataSequence[id][Preview.CurSteps[id]][0];
        return new Vector3(x, Y, z);
    }
    #endregion

    #region 根据指令执行不同代码
    /// <summary>
    /// 根据Order指令 解析相应参数
    /// </summary>
    /// <param name="order"></param>
    public void AnalysisOrder(int order)
    {
        
        switch (order)
        {
            //飞上XX米
            case (int)CMD.CMD_UWA_CONTROLER_FLY:
                // Fly, landing and return commands all target a new height above the current x and
                // z.
                TargetPosition = GetHeight(id);
                break;
            //降落XX米
            case (int)CMD.CMD_UWA_CONTROLER_LANDING:
                TargetPosition = GetHeight(id);
                break;
            //悬停
            case (int)CMD.CMD_UWA_CONTROLER_HANG:
                // Hover uses GetPos, which keeps the current height because the command is not
                // POINT.
                TargetPosition = GetPos(id);
                break;
            //回起点
            case (int)CMD.CMD_UWA_CONTROLER_BACK:
                //以当前XZ平面为中心
                TargetPosition = GetHeight(id);
                break;
            //定点
            case (int)CMD.CMD_UWA_CONTROLER_POINT:
                TargetPosition = GetPos(id);
                break;
            //顺时画圆
            case (int)CMD.CMD_UWA_CONTROLER_CIRCLE:
                //圆心
                TargetPosition = GetCirclePoint(id);

                // Direction and lap count are written to the entity at index id in
                // GlobalVariable.UWA_EntityArray.
                UWAEntity ue = GlobalVariable.UWA_EntityArray[id].GetComponent<UWAEntity>();
                //方向
                ue.Dir = GetDir(id);
                //圈数
                ue.CircleNum = GetCircleNum(id);

                break;
            //螺旋上升
            case (int)CMD.CMD_UWA_CONTROLER_SPIRALUP:
                TargetPosition = GetSpiralUpCirclePoint();
                Dir = GetDir(id);
                // The spiral climbs from the height at decode time to the decoded target height.
                OrginY = this.transform.position.y;
                EndY = GetSpiralUpHeight(id);
                break;
            default:
                break;
        }
    }
    #endregion

    #region 高级圆圈飞行器
    /// <summary>
    /// Sweeps angle degrees around Point over time seconds while interpolating height from orginY
    /// to endY, so the climb ends together with the rotation.
    /// </summary>
    public void UWA_Controller_SpiralUp(Vector3 Point, float angle, float time, float orginY,float endY)
    {
        if (durTime <= time)
        {//一齐，时间累计
            durTime += Time.deltaTime;
            //绕着y轴旋转角度
            float speed = angle / time * Time.deltaTime;

            if (Dir == 0)
            {
                transform.RotateAround(Point, Vector3.up, speed);
            }
            else
            {
                transform.RotateAround(Point, Vector3.up, -speed);
            }
            // RotateAround about a vertical axis leaves y unchanged, so height is set afterwards
            // from the clamped interpolation.
            Vector3 pos1 = transform.position;
            pos1.y = Mathf.Lerp(orginY, endY, durTime / time);
            transform.position = pos1;
        }
    }
    #endregion
    
    #region 写入中执行命令 实时
    /// <summary>
    /// 解析颜色
    /// </summary>
    public Color AnalysisColor()
    {
        Color color=Color.black;
        
        // The color step applies once its timestamp in tenths of a second has been reached, and
        // before that the result is black; RGB 255, 128, 0 becomes about (1, 0.5, 0).
        if (NetData.colorTime[id][Preview.CurColorSteps[id]] <= Preview.CurTime*10)
        {
            List<int> rgb = NetData.color[id][Preview.CurColorSteps[id] ];
            color = new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f);
            return color;
        }
        return color;
    }
    /// <summary>
    /// 解析完颜色之后交换颜色值,强制更新代码
    /// </summary>
    /// <param name="color"></param>
    public void ChangeUWALight(Color color)
    {
        // Update calls this every frame in both modes, so the emission and the light both follow
        // CurrentColor.
        _material.SetColor("_Emission",color);
        _light.color = color;
    }
    #endregion

    #region 写入中UWA信息 回放
    public void RecordDataOnce()
    {
        // Captures time, target, gap, command, color, position and step so that playback and
        // scrubbing can restore this moment.
        UWA_RecordData rd = new UWA_RecordData();
        rd.RecordTime = Preview.CurTime;
        rd.RecordTargetPos = TargetPosition;
        rd.RecordTimeDifference = Gaptime;
        rd.RecordUWACmd = CurrentOrder;
        rd.RecordUWALight = CurrentColor;
        rd.RecordUWAPos = transform.position;
        rd.RecordCurrentStep = Preview.CurSteps[id];

        UWA_RecordDatas.Add(rd);
    }
    public void RecordData(float time,Vector3 position,int cmd,Color color,int step)
    {
        // Records caller-supplied values, leaving the target and time difference at their
        // defaults.
        UWA_RecordData rd = new UWA_RecordData();
        rd.RecordTime = time;
        rd.RecordUWACmd = cmd;
        rd.RecordUWALight = color;
        rd.RecordUWAPos = position;
        rd.RecordCurrentStep = step;
        UWA_RecordDatas.Add(rd);
    }

    #endregion
    
    #region 回放Scrollbar改变播放进度触发
    public void ScrollbarPlayBack(float _index)
    {
        
        // Truncates the bar value and clamps it to the last record, so 7.8 with 5 records gives
        // index 4; at least one record is needed, and negative values are not clamped.
        int index = (int)_index;
        if (index>= UWA_RecordDatas.Count)
        {
            index = UWA_RecordDatas.Count-1;
        }
        //将快速到达记录的位置改变位置
        this.transform.position =UWA_RecordDatas[index].RecordUWAPos;
        ChangeUWALight(UWA_RecordDatas[index].RecordUWALight); 
    }
    #endregion

    ///检测指令时间是否执行完成，该执行的会继续执行
    public void CheckItOver()
    {
        // Clears the lock first and sets it again only while the entity is on its last command and
        // still at or below the height decoded from its last data entry.
        GlobalVariable.PreviewLock = false;
        //如果不是最后一条指令，直接关闭
        if (Preview.CurSteps[id] != Preview.UWA_Data.cmdSequence[id].Count - 1)
        {
            return;
        }
        //获取最后一条指令
        int index= Preview.UWA_Data.dataSequence[id].Count - 1;
        //解析相应命令的高度
        Vector3 pos=GetHeight(id,index);
        //如果自身高度小于高度，就意味着还要在执行
        if (this.transform.position.y <= pos.y)
        {
            GlobalVariable.PreviewLock = true;
        }

    }
}
