/*
 * Start procedure: on enter it pushes the start panel; every other lifecycle hook is empty.
 */
using UnityEngine;
using PELDENOR;
using NW.GameFacde;

public class StartProcedure : ProcedureBase
{
    #region 流程执行

    //当前流程状态
    public override void OnEnter(ProcedureBase lastProcedure)
    {
        Facde.M_UI.PushPanel(UIPanelType.StartPanel);
    }

    public override void OnFixedUpdate()
    {

    }

    public override void OnInit()
    {

    }

    public override void OnLeave(ProcedureBase nextProcedure)
    {

    }

    public override void OnUpdate()
    {

    }

    public override void OnUpdateSecond()
    {

    }

    #endregion
}
