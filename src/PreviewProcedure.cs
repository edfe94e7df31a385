/*
 * Live preview: drones are built from UWA_Data, and each fixed step moves their command and light
 * steps forward against elapsed time. Data is read locally on enter, or taken from a network
 * message and built in OnUpdateSecond. Once per second, CheckGameOver sets PreviewLock when every
 * drone is on its last command and at or below its final height. The next fixed step then records
 * a final sample for each drone, closes the panels and moves to the next procedure.
 */
using System.Linq;
using PELDENOR;
using NW.GameFacde;
using UnityEngine;

public class PreviewProcedure : ProcedureBase
{
    public UWA_NetData UWA_Data;
    public ENUM_ReadState ReadState = ENUM_ReadState.LOCAL;

    public UWA_RecordData _RecordData;

    private bool _isPlay = false;
    //时间信息
    private float _curTime = 0;
    //时间序列
    private int _sequenceCount = 0;
    /// <summary>
    /// Per-drone index into cmdSequence/timeSequence and into colorTime; both are reset when the
    /// data is rebuilt.
    /// </summary>
    private int[] _curSteps;
    private int[] _curColorSteps;
    //数据更新器
    public bool IsPlay { get => _isPlay; set => _isPlay = value; }
    public float CurTime { get => _curTime; set => _curTime = value; }
    public int[] CurSteps => _curSteps;
    public int[] CurColorSteps => _curColorSteps;

    private ProcedureState _procedureState = ProcedureState.None;

    #region 流程执行

    //当前流程状态
    public override void OnEnter(ProcedureBase lastProcedure)
    {
        // Clears the lock, so a true left from an earlier run does not end this preview at once.
        GlobalVariable.PreviewLock = false;
        _isPlay = false;
        Facde.M_UI.PushPanel(UIPanelType.PreviewPanel);
        switch (ReadState)
        {
            case ENUM_ReadState.LOCAL:
                InitNetData();
                break;
            case ENUM_ReadState.NET:
                _procedureState = ProcedureState.Wait;
                break;
        }
    }

    public override void OnFixedUpdate()
    {
        if (!_isPlay)
            return;
        FixedUpdateData();
    }

    public override void OnInit()
    {
        Facde.M_Network.ReceiveMessageEvent += UpdateNetInfo;
    }

    public override void OnLeave(ProcedureBase nextProcedure)
    {
        _procedureState = ProcedureState.None;
        _isPlay = false;
    }

    public override void OnUpdate()
    {

    }

    public override void OnUpdateSecond()
    {
        if (_isPlay)
            GlobalVariable.PreviewLock = CheckGameOver();
        if (_procedureState == ProcedureState.Received)
        {
            InitNetData();
            // Unlike replay, the state goes to None, so only one message is taken per entry.
            _procedureState = ProcedureState.None;
        }
    }

    #endregion

    #region 自定义方法
    private void InitNetData()
    {
        //重置实体集合
        Facde.M_ObjectPool.DespawnPools("uwa", GlobalVariable.UWA_EntityArray);
        //重置预览按钮
        _curTime = 0;
        // Preview must be pressed again before anything moves.
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.NULL;
        //统计无人机数量
        // Empty sequences are left out of all five lists, so entity i reads sequence i.
        var data = UWA_Data;
        var drones = Enumerable.Range(0, data.cmdSequence.Count).Where(i => data.cmdSequence[i].Count > 0).ToList();
        // Example: three sequences with the middle one empty keep indices 0 and 2, which become 0
        // and 1 in every list.
        UWA_Data = new UWA_NetData { cmdSequence = drones.ConvertAll(i => data.cmdSequence[i]), dataSequence = drones.ConvertAll(i => data.dataSequence[i]),
            timeSequence = drones.ConvertAll(i => data.timeSequence[i]), color = drones.ConvertAll(i => data.color[i]), colorTime = drones.ConvertAll(i => data.colorTime[i]) };
        _sequenceCount = drones.Count;
        GlobalVariable.UWA_EntityArray = new GameObject[_sequenceCount];

        for (int i = 0; i < _sequenceCount; i++)
        {
            GlobalVariable.UWA_EntityArray[i] = Facde.M_ObjectPool.Spawn("uwa");

            UWAEntity UWA_Entity = GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>();
            UWA_Entity.id = i;
            UWA_Entity.IdText.text = (i + 1).ToString();
            UWA_Entity.UWA_RecordDatas.Clear();
            // Drones start 20 units apart along x.
            UWA_Entity.transform.position = new Vector3(i * 20, 0, 0);

            //记录初始化
            UWA_Entity.TargetPosition = UWA_Entity.transform.position;
            UWA_Entity.StartPos = UWA_Entity.transform.position;
        }

        // Both step arrays are sized only after the filtered count is known; FixedUpdateData and
        // CheckGameOver index them by drone.
        _curSteps = new int[_sequenceCount];
        _curColorSteps = new int[_sequenceCount];
    }

    private void FixedUpdateData()
    {
        // _curTime is in seconds; the data times are in tenths, hence the comparisons with
        // _curTime * 10.
        _curTime += Time.fixedDeltaTime;

        for (int i = 0; i < _sequenceCount; i++)
        {
            //飞机执行时间表
            if (_curSteps[i] < UWA_Data.cmdSequence[i].Count - 1 && UWA_Data.timeSequence[i][_curSteps[i]] <= _curTime * 10)
            {
                // At most one command step per drone per fixed step, and the index never passes
                // the last command. Example: at 1.2 s (12 tenths), a step timed 12 or earlier
                // advances.
                _curSteps[i]++;
                GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>().UWA_EntityExecuteAction();
            }

            // Colour steps can run through every entry; the action runs before the index moves.
            if (_curColorSteps[i] < UWA_Data.colorTime[i].Count && UWA_Data.colorTime[i][_curColorSteps[i]] <= _curTime * 10)
            {
                GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>().UWA_EntityLightExecuteAction();
                _curColorSteps[i]++;
            }
        }

        // PreviewLock is set in OnUpdateSecond, so the finish happens on the first fixed step
        // after the check passes.
        if (GlobalVariable.PreviewLock)
        {
            //记录最后一点位置
            foreach (var item in GlobalVariable.UWA_EntityArray)
                item.GetComponent<UWAEntity>().RecordDataOnce();
            if (Facde.M_UI.GetUIPanel(UIPanelType.SetPanel) != null && Facde.M_UI.GetUIPanel(UIPanelType.SetPanel).gameObject.activeInHierarchy)
                Facde.M_UI.PopPanel();
            Facde.M_UI.PopPanel();
            Facde.M_Procedure.SwitchNextProcedure();
            GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.NULL;
        }
    }

    private bool CheckGameOver()
    {
        var entities = GlobalVariable.UWA_EntityArray;
        // With no drones, the preview never counts as finished.
        if (entities.Length == 0)
            return false;
        for (var i = 0; i < entities.Length; i++)
        {
            // A drone counts as done only on its last command step and at or below the height of
            // its last data point; each drone that passes is levelled, even if a later drone makes
            // the result false.
            if (_curSteps[i] != UWA_Data.cmdSequence[i].Count - 1)
                return false;
            var lastIndex = UWA_Data.dataSequence[i].Count - 1;
            var pos = entities[i].GetComponent<UWAEntity>().GetHeight(i, lastIndex);
            if (entities[i].transform.position.y <= pos.y)
                entities[i].transform.rotation = Quaternion.Euler(Vector3.zero);
            else 
                return false;
        }

        return true;
    }
    #endregion

    public void UpdateNetInfo(string msg)
    {
        if (_procedureState == ProcedureState.Wait)
        {
            // Logs the raw message at error level.
            Debug.LogError("获取网络传输数据,message:" + msg);
            SaveMessage(msg);//保存 Message 到本地
            UWA_Data = GlobalTools.JsonDeserialize<UWA_NetData>(msg);
            _procedureState = ProcedureState.Received;
        }
    }

    /// <summary>
    /// 保存json 到本地 此方法仅在 Windows 编辑器中执行
    /// </summary>
    private void SaveMessage(string msg)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Overwrites message.json in the streaming assets folder on each accepted message.
            System.IO.File.WriteAllText(Application.streamingAssetsPath + "/message.json", msg);
            Debug.LogError("json 保存在本地成功");
        }
    }
}
