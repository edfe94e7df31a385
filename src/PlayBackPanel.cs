/*
 * Playback control panel: its buttons start, pause, reset and leave the replay, and a scrollbar
 * seeks through the recorded samples of every drone. A scrollbar value from 0 to 1 maps to a
 * sample index as value times drone 0's record count, so drone 0's count is used for all drones.
 * While playing, the seek listener is taken off, so the procedure's periodic OnScrollbarPlay can
 * move the bar without causing a seek; pausing puts the listener back. InfoArray rows are matched
 * to drones by array index.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Singleton;
using NW.GameFacde;
using UnityEngine;
using UnityEngine.UI;

public class PlayBackPanel : BasePanel
{
    public Button ResetButton;
    public Button PlayBackButton;
    public Button StopButton;
    public Button BackButton;
    public Button SetButton;
    public Scrollbar ScrollbarInput;

    public GameObject InfoView;//创建战术界面
    public Transform InfoViewContent;
    /// <summary>
    /// One InfoGroup row per drone, in the same order as GlobalVariable.UWA_EntityArray;
    /// OnScrollbarInput and OnScrollbarPlay index both arrays with the same i.
    /// </summary>
    public GameObject[] InfoArray;

    public PlayBackProcedure playback;
    public Text TimeShow;//时间显示
    /// <summary>
    /// Last record time of drone 0 in whole seconds, shown after the slash as the total.
    /// </summary>
    public string TimeCount;

    //滑条值监听 
    public NWAction<float> ScrollbarValueAction;

    //info静态文本
    private Text _timeTxt;
    private Text _idTxt;
    private Text _stepTxt;
    private Text _orderTxt;
    private Text _colorTxt;
    private Text _collideTxt;

    #region 继承方法
    public override void OnEnter()
    {
        base.OnEnter();
        // Moves the bar back to the start without firing OnScrollbarInput.
        ScrollbarInput.SetValueWithoutNotify(0);
        // Reads the last record of drone 0, so at least one drone with at least one record must
        // exist before this panel is entered.
        TimeCount = GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Last().RecordTime.ToString(CultureInfo.InvariantCulture).Split('.')[0];

        TimeShow.text = "0/" + TimeCount;
    }

    public override void OnInit()
    {
        base.OnInit();
       
        //按钮添加监听
        ResetButton.onClick.AddListener(OnResetButton);
        StopButton.onClick.AddListener(OnStopButton);
        PlayBackButton.onClick.AddListener(OnPlayBackButton);
        BackButton.onClick.AddListener(OnBackButton);
        SetButton.onClick.AddListener(OnSetButton);
        ScrollbarInput.onValueChanged.AddListener(OnScrollbarInput);

        playback = Facde.M_Procedure.GetProcedure<PlayBackProcedure>();
        // The header labels are found by path under the panel; the GetComponent calls below depend
        // on these paths matching the hierarchy.
        var infoTitle = transform.Find("InfoView/Image/Tatle/GameObject");
        _timeTxt = infoTitle.Find("Time/Text").GetComponent<Text>();
        _idTxt = infoTitle.Find("id/Text").GetComponent<Text>();
        _stepTxt = infoTitle.Find("Step/Text").GetComponent<Text>();
        _orderTxt = infoTitle.Find("Order/Text").GetComponent<Text>();
        _colorTxt = infoTitle.Find("Color/Text").GetComponent<Text>();
        _collideTxt = infoTitle.Find("Collide/Text").GetComponent<Text>();
    }
    #endregion

    #region 切换语言
    /// <summary>
    /// 语言切换
    /// </summary>
    public override void SwitchLanguage(Language language)
    {
        ResetButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Reset", language);
        PlayBackButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Play", language);
        StopButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Pause", language);
        SetButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Setting", language);
        BackButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Back", language);
        _timeTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Time", language);
        _idTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Drone ID", language);
        _stepTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Step", language);
        _orderTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Current Cmd", language);
        _colorTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Color", language);
        _collideTxt.text = Singleton<LanguageSingleton>.Instance.GetValue("Collide", language);
        // InfoArray can be null before any rows have been created.
        InfoArray?.ToList().ForEach(info => { info.GetComponent<InfoGroup>().SwitchLanguage(language); });
    }
    #endregion

    #region 自定义方法
    public void OnPlayBackButton()
    {
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.PLAYBACK;
        playback.IsPlay = true;
        //开始播放位置：当前滑条
        int startIndex = (int)(ScrollbarInput.value * GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count);
        // Example: with 200 records, value 0.5 starts at 100; value 1 gives 200, which is moved
        // back to 199, the last valid index.
        playback.index = startIndex < GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count ? startIndex : startIndex - 1;
        // While playing, OnScrollbarPlay sets the bar value; with the listener removed, those
        // changes do not seek and do not set the state to STOP.
        ScrollbarInput.onValueChanged.RemoveListener(OnScrollbarInput);
    }

    public void OnSetButton()
    {
        //弹出设置界面
        Facde.M_UI.PushPanel(UIPanelType.SetPanel);
    }

    public void OnBackButton()
    {
        OnStopButton();
        // If the settings panel is open on top, it is popped first, so the next PopPanel removes
        // this panel.
        if (Facde.M_UI.GetUIPanel(UIPanelType.SetPanel) != null && Facde.M_UI.GetUIPanel(UIPanelType.SetPanel).gameObject.activeInHierarchy)
            Facde.M_UI.PopPanel();
        Facde.M_UI.PopPanel();
        Facde.M_Procedure.SwitchProcedure<StartProcedure>();
    }

    public void OnScrollbarInput(float value)
    {
        //开启允许滑动状态
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.STOP;
        // Any drag sets the state to STOP, so OnUpdateSecond stops syncing the bar from the play
        // index.
        int totalDataCount = GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count;
        //当前时间了及序列点 存储技术值
        int curDataCount = (int)(totalDataCount * value);
        // Example: with 200 records, value 0.999 gives 199; value 1 gives 200, which is clamped to
        // 199.
        if (curDataCount >= totalDataCount)
            curDataCount = totalDataCount - 1;
        // 对每个无人机实体调用滑动操作并更新信息
        for (int i = 0; i < GlobalVariable.UWA_EntityArray.Length; i++)
        {
            GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>().ScrollbarPlayBack(curDataCount);
            //Info更新
            var UWA_Entity = GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>();
            InfoArray[i].GetComponent<InfoGroup>().UpdateInfo(UWA_Entity.UWA_RecordDatas[curDataCount], UWA_Entity.CollideTimeline, i);
        }
        //更新数字显示 数据单位久：0.05 != 10ms 所以应以 数据条数和Time 为准
        TimeShow.text = GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas[curDataCount].RecordTime.ToString(CultureInfo.InvariantCulture).Split('.')[0] + "/" + TimeCount;
    }

    public void OnScrollbarPlay()
    {
        // With the seek listener removed during play, setting value here only moves the bar.
        ScrollbarInput.value = (float)playback.index / GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count;
        for (int i = 0; i < GlobalVariable.UWA_EntityArray.Length; i++)
        {
            //Info更新
            var UWA_Entity = GlobalVariable.UWA_EntityArray[i].GetComponent<UWAEntity>();
            InfoArray[i].GetComponent<InfoGroup>().UpdateInfo(UWA_Entity.UWA_RecordDatas[playback.index], UWA_Entity.CollideTimeline, i);
        }
        var dataList = GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas;
        TimeShow.text = dataList[playback.index].RecordTime.ToString(CultureInfo.InvariantCulture).Split('.')[0] + "/" + TimeCount;
    }

    public void OnResetButton()
    {
        //停止外部工作
        OnStopButton();
        playback.ResetInfo();
        // The drones go back to the start even when the bar already shows 0.
        ScrollbarInput.SetValueWithoutNotify(0);
        // Also refreshes every info row and the time label for sample 0.
        OnScrollbarInput(0);
    }

    public void OnStopButton()
    {
        //停止外部工作
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.STOP;
        playback.IsPlay = false;
        // Not clamped: at value 1 this equals the record count, but OnPlayBackButton recomputes
        // and clamps the index before the next play.
        playback.index = (int)(ScrollbarInput.value * GlobalVariable.UWA_EntityArray[0].GetComponent<UWAEntity>().UWA_RecordDatas.Count);
        //赋予回补能力
        ScrollbarInput.onValueChanged.RemoveAllListeners();
        // Removing all listeners before adding this one keeps exactly one seek listener, even
        // after repeated stops or after play removed it.
        ScrollbarInput.onValueChanged.AddListener(OnScrollbarInput);
    }

    #endregion
}
