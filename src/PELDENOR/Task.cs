/*
 * Base lifecycle for a game task, driven by the task manager reached through
 * GameFacde.Facde.M_Task. InitData resets the state flags and fetches the config named after the
 * concrete class. InitLogic then creates a child object holding a component named after the class
 * plus "Logic", which gets the OnInit, OnRun, OnUpdate and OnStop callbacks and reports pause,
 * resume and outcome back. Run, OnPause, OnResume, Stop, OnSuccess and OnFailed flip the flags and
 * tell the manager which of its lists the task now belongs in. InitData has to come before
 * InitLogic, because InitLogic sets IsInit only when Config was found.
 */
using GameFacde = NW.GameFacde;
using System;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Object = System.Object;


namespace PELDENOR
{
    public abstract class Task : ITask
    {
        /// <summary>
        /// Every use is guarded by a null check, so a task can run without a logic component.
        /// </summary>
        private TaskComponent taskComponent;
        /// <summary>
        /// Holds the start timestamp while running, then the elapsed seconds after success or
        /// failure, and only when Config.IsCalculateCostTime is set.
        /// </summary>
        public float CostTime { get; private set; }
        public bool IsInit { get; private set; }
        public bool IsRunning { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; }
        
        public TaskData Config { get; private set; }
        public TaskResult Result { get; private set; }
        
        
        public   virtual void InitData()
        {
            IsInit = false;
            IsRunning = false;
            IsPaused = false;
            IsStopped = false;
            Result = TaskResult.Unfinished;
            Config = GameFacde.Facde.M_Task.GetTaskData(GetType().Name);
        }

        public virtual void InitLogic()
        {
            var go = ExtensionMethod.AddNewChild(GameFacde.Facde.gameObject, null, "TaskLogic/" + GetType().Name + "Logic");
            taskComponent = (TaskComponent)ExtensionMethod.GetOrAddComponent(go, GetType().Name + "Logic");
            if (taskComponent != null)
            {
                taskComponent.OnInit(this);
            }

            // A task whose config was not found stays uninitialised, and Run refuses it.
            IsInit = Config != null;
        }

        public virtual void Run()
        {
            // A finished task is rebuilt by running InitData and InitLogic again, which clears
            // IsStopped, so calling Run directly can restart it.
            if (IsInit && IsStopped)
            {
                InitData();
                InitLogic(); 
            }
            if(!IsInit || IsRunning || IsPaused || IsStopped)
                return;
            if (taskComponent != null)
            {
                taskComponent.OnRun();
            }
            IsRunning = true;
            GameFacde.Facde.M_Task.AddToRunningTasks(this);
            // Parallel tasks start together with this one, and its own ID is skipped so it does
            // not start itself.
            if (Config.ParallelTaskID.Length > 0)
            {
                foreach (var task in Config.ParallelTaskID)
                {
                    if(task == Config.ID) continue;
                    GameFacde.Facde.M_Task.RunTask(task);
                }
            }
            
            if (Config.IsCalculateCostTime)
            {
                // For example, if the start is stored as 12.5 and success comes at 20.0, CostTime
                // becomes 7.5.
                CostTime = Time.realtimeSinceStartup;
            }
        }
       
        public virtual void Update()
        {
            if (!IsRunning)
                return;
            if (taskComponent != null)
            {
                taskComponent.OnUpdate();
            }
        }
        

        public virtual void OnPause()
        {
            IsRunning = false;
            IsPaused = true;
            // Passing true makes the manager move the task from the running list into the paused
            // list.
            GameFacde.Facde.M_Task.RemoveFromRunningTasks(this, true);
        }

        public virtual void OnResume()
        {
            IsRunning = true;
            IsPaused = false;
            GameFacde.Facde.M_Task.AddToRunningTasks(this);
        }

        public virtual void Stop()
        {
            IsRunning = false;
            IsStopped = true;
            GameFacde.Facde.M_Task.RemoveFromRunningTasks(this, false);
            if (taskComponent != null)
            {
                taskComponent.OnStop();
            }
        }
        
        public virtual void OnSuccess()
        {
            // Once stopped, whether by success, failure or Stop, the task cannot report an outcome
            // again or trigger its next task twice.
            if(IsStopped) return;
            Result = TaskResult.Success;
            Stop();
            GameFacde.Facde.M_Task.AddToSuccessTasks(this);
           
            // The next task is started before CostTime is turned into a duration here, whereas
            // OnFailed computes it first.
            if(Config.IsAutoRunNextTask_OnSucceed && Config.NextTaskID_OnSucceed > 0)
                GameFacde.Facde.M_Task.RunTask(Config.NextTaskID_OnSucceed);
            
            
            if (Config.IsCalculateCostTime)
            {
                CostTime = Time.realtimeSinceStartup - CostTime;
            }
        }
        
        public virtual void OnFailed()
        {
            if(IsStopped) return;
            Result = TaskResult.Failed;
            Stop();
            GameFacde.Facde.M_Task.AddToFailedTasks(this);
            if (Config.IsCalculateCostTime)
            {
                CostTime = Time.realtimeSinceStartup - CostTime;
            }
            if(Config.IsAutoRunNextTask_OnFailed && Config.NextTaskID_OnFailed > 0)
                GameFacde.Facde.M_Task.RunTask(Config.NextTaskID_OnFailed);
        }
 
    }
}
