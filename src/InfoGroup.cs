/*
 * Fills one row of the playback info table for one drone from a recorded sample: time, row number,
 * step, command name and light colour, plus a collide cell that turns green or red. UpdateInfo
 * keeps the sample in _info, so SwitchLanguage can rebuild the command text later without new
 * data. It turns the command code into a label through AnalysisOrder and checks the record time
 * against the drone's collision intervals in CheckCollideValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Singleton;
using SolraDor;
using UnityEngine;
using UnityEngine.UI;

public class InfoGroup : MonoBehaviour
{
    /// <summary>
    /// Colours for the collide cell: green when the current time lies in no collision interval, red
    /// when it lies in one.
    /// </summary>
    public static readonly Color32 NormalColor = new(0, 200, 0, 255);
    public static readonly Color32 AbnormalColor = new(255, 0, 0, 255);
    public Text Time;
    public Text id;
    public Text Step;
    public Text Order;

    public Image Color;
    public Image Collide;

    /// <summary>
    /// Starts as an empty record, so a SwitchLanguage call before any UpdateInfo still has a
    /// command value to map.
    /// </summary>
    UWA_RecordData _info = new UWA_RecordData();

    public void UpdateInfo(UWA_RecordData info,CollideTimeline collideTimeline, int index)
    {
        _info = info;
        // Shows whole seconds only, because invariant culture always uses '.' as the separator;
        // for example 12.5 becomes "12".
        Time.text = info.RecordTime.ToString(CultureInfo.InvariantCulture).Split('.')[0];
        // Row number and step are zero-based in the data and shown from 1; index 0 shows "1".
        id.text = (index + 1).ToString();
        Step.text = (info.RecordCurrentStep + 1).ToString();
        Order.text = AnalysisOrder(info.RecordUWACmd, Singleton<LanguageSingleton>.Instance.CurrentLanguage);
        Color.color = info.RecordUWALight;
        //碰撞检测
        CheckCollideValue(collideTimeline,Mathf.FloorToInt(info.RecordTime * 10));
    }

    /// <summary>
    /// 切换语言
    /// </summary>
    /// <param name="language"></param>
    public void SwitchLanguage(Language language)
    {
        Order.text = AnalysisOrder(_info.RecordUWACmd, language);
    }

    /// <summary>
    /// Several task types share one label: Move3D, Attitude and Move2D all give "Movement", and
    /// Around, AroundH and ExternalDev all give "Circle". A code not listed returns an empty
    /// string.
    /// </summary>
    public string AnalysisOrder(int order, Language language)
    {
        string text = "";
        switch (order)
        {
            case (int)TaskType.Cal:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Calibration", language);
                break;
            case (int)TaskType.TakeOff:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Take-off", language);
                break;
            case (int)TaskType.Move3D:
            case (int)TaskType.Attitude:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Movement", language);
                break;
            case (int)TaskType.Land:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Landing", language);
                break;
            case (int)TaskType.Move2D:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Movement", language);
                break;
            case (int)TaskType.Height:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Height", language);
                break;
            case (int)TaskType.Around:
            case (int)TaskType.AroundH:
            case (int)TaskType.ExternalDev:
                text = Singleton<LanguageSingleton>.Instance.GetValue("Circle", language);
                break;
        }
        return text;
    }

    /// <summary>
    /// time is the record time in tenths of a second, floored; for example 1.57 s gives 15. Each
    /// entry of Times is read as an inclusive range from Item1 to Item2. A null timeline or null
    /// Times gives no match, so the cell stays green.
    /// </summary>
    void CheckCollideValue(CollideTimeline collideTimeline ,int time)
    {
        var collideValue = collideTimeline?.Times?.FirstOrDefault(timeline => timeline.Item1 <= time && timeline.Item2 >= time);

        Collide.color = collideValue != null ? AbnormalColor : NormalColor ;              
    }
}
