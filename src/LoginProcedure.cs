/*
 * Defines a procedure whose hooks only log messages when it is initialised, entered, left, updated
 * each frame or updated each second; its fixed-update hook does nothing.
 */
using PELDENOR;
using NW.GameFacde;
using UnityEngine;

public class LoginProcedure : ProcedureBase
{
    public override void OnEnter(ProcedureBase lastProcedure)
    {
        Debug.Log("进入流程1");
    }

    public override void OnFixedUpdate()
    {

    }

    public override void OnInit()
    {
        Debug.Log("初始化流程1");
    }

    public override void OnLeave(ProcedureBase nextProcedure)
    {
        Debug.Log("离开流程1");
    }

    public override void OnUpdate()
    {
        Debug.Log("每帧执行流程1");
    }

    public override void OnUpdateSecond()
    {
        Debug.Log("每秒执行流程1");
    }
}
