/*
 * Handles clicks on the playback progress bar: when a UI raycast under the mouse hits the target
 * object during playback, playback stops and the bar's current value goes to the panel's scrub
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
/// <summary>
/// 播放进度滚动条控制类
/// </summary>
public class ScrollbarHandle : MonoBehaviour,IPointerClickHandler
{
    public GameObject _target;
    public PlayBackPanel playBackPanel;
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("鼠标点击");

        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        Vector2 mousePos = Input.mousePosition;

        pointerEventData.position = mousePos; //设置鼠标位置

        List<RaycastResult> results = new List<RaycastResult>(); //存储UI射线检测的结果

        // Raycasts from Input.mousePosition rather than from eventData, collecting every UI
        // element under the cursor.
        EventSystem.current.RaycastAll(pointerEventData, results);
        if (results.Count > 0)
        {
            RaycastResult result = results[0];
            Debug.Log(result.gameObject.name);
            foreach (RaycastResult r in results)
            {
                if (r.gameObject==_target&&GlobalVariable.UWA_EntityState==ENUM_UWAEntityState.PLAYBACK)
                {
                    // The listeners come off while the state turns to STOP and playing is cleared,
                    // then OnScrollbarInput is attached again and called once with the current
                    // value, so the clicked position takes effect at once.
                    playBackPanel.ScrollbarInput.onValueChanged.RemoveAllListeners();
                    GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.STOP;
                    playBackPanel.playback.IsPlay = false;
                    playBackPanel.ScrollbarInput.onValueChanged.AddListener(playBackPanel.OnScrollbarInput);
                    playBackPanel.ScrollbarInput.onValueChanged.Invoke(playBackPanel.ScrollbarInput.value);
                }
            }
        }

    }
}
