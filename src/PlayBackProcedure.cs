/*
 * Replay procedure: it builds the drones and their sampled flight record from CommandData, then
 * steps through that record while playing. On enter it builds at once for LOCAL reads, or waits
 * for a network message for NET reads. UpdateNetInfo only converts the message and sets a flag;
 * OnUpdateSecond then does the build. InitNetData spawns one pooled drone per command sequence,
 * records one sample per 0.5 s of the formation timeline, then shows the panel with one info row
 * per drone. While playing, OnUpdate moves index forward every 0.5 s, and OnUpdateSecond syncs the
 * panel's bar.
 */
using System.Linq;
using SolraDor;
using PELDENOR;
using NW.GameFacde;
using UnityEngine;

public class PlayBackProcedure : ProcedureBase
{
    public SolraDor.CommandData CommandData;
    public ENUM_ReadState ReadState = ENUM_ReadState.LOCAL;

    private ForData _forData;
    private CollideCheckData _collideCheckData;

    public bool IsPlay = false;
    /// <summary>
    /// TimeTag collects seconds since the last step; index is the current record and is shared with
    /// PlayBackPanel.
    /// </summary>
    public float TimeTag = 0;    
    public int index = 0;

    private ProcedureState _procedureState = ProcedureState.None;
    /// <summary>
    /// Set in OnReadDataCompleted; the periodic bar sync and the end-of-play branch use it.
    /// </summary>
    public PlayBackPanel _playbackPanel = null;

    /// <summary>
    /// 进入流程状态
    /// </summary>
    public override void OnEnter(ProcedureBase lastProcedure)
    {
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
    }

    public override void OnInit()
    {
        // Subscribed once at init; messages are accepted only while the state is Wait.
        Facde.M_Network.ReceiveMessageEvent += UpdateNetInfo;
    }

    /// <summary>
    /// 离开流程状态
    /// </summary>
    public override void OnLeave(ProcedureBase nextProcedure)
    {
        _procedureState = ProcedureState.None;
    }

    public override void OnUpdate()
    {
        if (!IsPlay)
            return;
        PlayBackTimeUpdate();
    }

    public override void OnUpdateSecond()
    {
        //间隔滑条同步
        if (GlobalVariable.UWA_EntityState == ENUM_UWAEntityState.PLAYBACK)
            _playbackPanel.OnScrollbarPlay();

        if (_procedureState == ProcedureState.Received)
        {
            InitNetData();
            // Goes back to Wait, so a later message triggers another rebuild.
            _procedureState = ProcedureState.Wait;
        }
    }

    public void PlayBackTimeUpdate()
    {        
        TimeTag += Time.deltaTime;
        // One record per 0.5 s, which matches the 5-tenth spacing used in InitNetData, so replay
        // runs at recorded speed.
        if (TimeTag >= 0.5f)
        {
            //播放结束
            if (index >= GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count - 1)
            {
                // At the last record the state is cleared, index goes back to 0, and the seek
                // listener is restored as in OnStopButton.
                GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.NULL;
                IsPlay = false;

                TimeTag = 0;
                index = 0;

                _playbackPanel.ScrollbarInput.onValueChanged.RemoveAllListeners();
                _playbackPanel.ScrollbarInput.onValueChanged.AddListener(_playbackPanel.OnScrollbarInput);
                return;
            }

            TimeTag = 0;
            index++;

            foreach (var item in GlobalVariable.UWA_EntityArray)
            {
                UWAEntity UWA_Entity = item.GetComponent<UWAEntity>();
                UWA_Entity.SetPlayBackPreviewData();
            }
        }
    }

    public void ResetInfo()
    {
        IsPlay = false;
        TimeTag = 0;
        index = 0;
    }

    #region 初始化数据

    public void InitNetData()
    {
        // Returns the previous drones to the pool before the array is replaced.
        Facde.M_ObjectPool.DespawnPools("uwa", GlobalVariable.UWA_EntityArray);

        //目标列表点
        _forData = new ForData(CommandData.ToFormationCommand());
        //碰撞检测
        _collideCheckData = new CollideCheckData(_forData, 0.3f); //半径设置为30cm

        //遍历创建
        int sequenceCount = CommandData.cmdSequence.Length;
        // One drone per command sequence; the drone index is used as the id for every later
        // lookup.
        GlobalVariable.UWA_EntityArray = new GameObject[sequenceCount];

        //id pos 碰撞检测组
        for (int i = 0; i < sequenceCount; i++)
        {
            GlobalVariable.UWA_EntityArray[i] = Facde.M_ObjectPool.Spawn("uwa");

            UWAEntity UWA_Entity = GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>();
            UWA_Entity.id = i;
            UWA_Entity.IdText.text = (i + 1).ToString();
            UWA_Entity.UWA_RecordDatas.Clear();
            //实例化位置 - 从 cmdSequence 和 forData 中获取起飞坐标 
            Vector3 pos = _forData.GetVector3(i, 0) * 100;
            UWA_Entity.transform.position = pos;
            UWA_Entity.TargetPosition = pos;
            UWA_Entity.StartPos = pos;
            //碰撞检测数据赋值
            _collideCheckData.CollideTimelineDic.TryGetValue(i, out CollideTimeline collideTimeline);
            UWA_Entity.CollideTimeline = collideTimeline;
        }

        //绘图界面数据 每0.5s取时间点数据
        UWAEntity[] UWA_Entities = GlobalVariable.UWA_EntityArray.Select(p => p.GetComponent<UWAEntity>()).ToArray();//遍历
        // t counts tenths of a second in steps of 5, inclusive of EndTime; for example, EndTime 23
        // gives t = 0, 5, 10, 15, 20, so five records per drone.
        for (int t = 0; t <= _forData.EndTime; t += 5)
        {
            // The record time in seconds, e.g. t = 15 gives 1.5.
            float time = t * 0.1f;
            for (int id = 0; id < UWA_Entities.Length; id++)
            {   
                // Looks up each drone's task and light data by drone id; the step index found for
                // t is stored with the sample.
                var (forTaskCmdData, forDevCmdData) = _forData.ForItemDic[id];
                var forTaskCmdItemDataIndex = forTaskCmdData.GetForTaskCmdItemDataIndex(t);
                var UWACmd = (int)forTaskCmdData.ForTaskCmdItemDataArray[forTaskCmdItemDataIndex].TaskType;
                var pos = forTaskCmdData.GetVector3(t) * 100;//获取数据组
                var color = forDevCmdData.GetColor32(t);
                UWA_Entities[id].RecordData(time, pos, UWACmd, color, forTaskCmdItemDataIndex);
            }
        }
        OnReadDataCompleted();
    }

    #endregion

    #region 消息接收

    private void OnReadDataCompleted()
    {
        //重置数据
        ResetInfo();

        //设置界面按钮信息
        int droneCount = GlobalVariable.UWA_EntityArray.Length;
        // PushPanel's result is cast to PlayBackPanel and stored for later use.
        _playbackPanel = Facde.M_UI.PushPanel(UIPanelType.PlayBackPanel) as PlayBackPanel;

        //创建信息界面
        Facde.M_ObjectPool.DespawnPools("info", _playbackPanel.InfoArray);
        // The previous rows were returned to the pool on the line above; a fresh array is sized to
        // the drone count.
        _playbackPanel.InfoArray = new GameObject[droneCount];
        //重新调整 content 容器大小
        RectTransform content = _playbackPanel.InfoViewContent.rectTransform();
        // Content height is 35 plus 30 per row; for example, 4 drones give 155.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 35 + droneCount * 30);

        for (int i = 0; i < droneCount; i++)
        {
            GameObject infoGroup = Facde.M_ObjectPool.Spawn("info");

            _playbackPanel.InfoArray[i] = infoGroup;

            infoGroup.transform.SetParent(_playbackPanel.InfoViewContent);
            // Scale is reset after reparenting into the scroll content.
            infoGroup.transform.localScale = Vector3.one;
        }
    }
    #endregion

    private void UpdateNetInfo(string msg)
    {
        if (_procedureState == ProcedureState.Wait)
        {
            var netData = GlobalTools.JsonDeserialize<UWA_NetData>(msg);
            CommandData = GlobalVariable.ConvertTo(netData);
            _procedureState = ProcedureState.Received;
        }
    }

}
