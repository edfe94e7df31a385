/*
 * Reads task configs from Config/TaskData in OnInit. OnEnter creates one instance of each concrete
 * Task subclass found in Assembly-CSharp, keeps those whose class name matches a config's
 * PresentState, builds their logic components and runs the task flagged IsFirstTask. OnUpdate
 * ticks running tasks only after InitTaskLogic has set IsAllTaskReady. Tasks report back through
 * the Add and Remove methods, which keep the run, pause, success and failure lists free of
 * duplicates. String lookups first parse the name into TaskEnum, and a name that does not parse
 * yields null or TaskResult.Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using UnityEngine;
using Object = System.Object;


namespace PELDENOR
{
    /// <summary>
    /// Owns one instance of every concrete Task subclass that has a config, indexed both by config ID
    /// and by TaskEnum state.
    /// </summary>
    public class TaskManager : ModuleManagerBase
    {
        public bool IsAllTaskReady { get; private set; }

        /// <summary>
        /// Stays null when loading throws, and OnEnter then creates no tasks.
        /// </summary>
        private List<TaskData> allTaskConfigs;
        
        private Dictionary<int, Task> taskCacheByID;
        private Dictionary<TaskEnum, Task> taskCacheByState;

        public List<Task> CurrentRunTasks { get; private set; }
        public List<Task> CurrentPauseTasks { get; private set; }
        
        public List<Task> SuccessTasks { get; private set; }
        public List<Task> FailedTasks { get; private set; }
        public List<Task> StopTasks { get; private set; }

        public override void OnInit()
        {
            try
            {
                // The exception is only logged, so a missing or unreadable file leaves the manager
                // empty instead of aborting OnInit.
                allTaskConfigs = GlobalTools.LoadConfig<List<TaskData>>("Config/TaskData");
            }
            catch (Exception e)
            {
                Debug.Log($"没有设置任何任务或者没有读取到任务json文件       {e.Message}");
            }
           
            
            taskCacheByID = new Dictionary<int, Task>();
            taskCacheByState = new Dictionary<TaskEnum, Task>();
            CurrentRunTasks = new List<Task>();
            CurrentPauseTasks = new List<Task>();
            SuccessTasks = new List<Task>();
            FailedTasks = new List<Task>();
            StopTasks = new List<Task>();
            IsAllTaskReady = false;
        }
        
        public override void OnEnter()
        {
            if (allTaskConfigs == null)
            {
                Debug.Log($"没有读取到任务配置，任务未被初始化");
                return;
            }
            var types = Assembly.Load("Assembly-CSharp").GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                if(type.IsAbstract)
                    continue;
                if(!type.IsSubclassOf(typeof(Task)))
                    continue;
                Task task = Activator.CreateInstance(type) as Task;
                // InitData runs before the config match, because it fetches its own Config by
                // class name through GetTaskData.
                task.InitData();
                // The config is matched by comparing PresentState's name to the class name. A task
                // class with no config is left out.
                var config = allTaskConfigs.Find(data => data.PresentState.ToString() == type.Name);
                if (config == null)
                    continue;
                // Dictionary.Add throws ArgumentException if the ID, or below the PresentState, is
                // already cached.
                taskCacheByID.Add(config.ID, task);
                
                taskCacheByState.Add(config.PresentState, task);
            }
            // Logic must be built first, because Run refuses any task whose IsInit has not been
            // set by InitLogic.
            InitTaskLogic();
            StartFirstTask();
        }
        
        public override void OnUpdate()
        {
            if(!IsAllTaskReady)
                return;
            // Task.Update checks IsRunning again, so this filter only saves calls.
            foreach (var task in taskCacheByID.Values)
            {
                if (task.IsInit && task.IsRunning)
                {
                    task.Update();
                }
            }
        }
        public override void OnTermination()
        {
            base.OnTermination();
        }
        
        
        
        public void InitTaskLogic()
        {
            foreach (var task in taskCacheByID.Values)
            {
                task.InitLogic();
            }
            // Set only after every InitLogic call, so OnUpdate never ticks a task that is half
            // built.
            IsAllTaskReady = true;
        }

        public void StartFirstTask()
        {
            // If several configs are flagged, only one runs: whichever the dictionary enumerates
            // first.
            var startTask = taskCacheByID.Values.FirstOrDefault(data => data.Config != null && data.Config.IsFirstTask);
            if (startTask != null && startTask.IsInit)
            {
                startTask.Run();
            }
        }

        public void RunTask(int taskID)
        {
            var task = GetTask(taskID);
            if (task != null)
            {
                // Stopped tasks return here, so the restart path inside Task.Run is reachable only
                // by calling Run directly.
                if(!task.IsInit || task.IsRunning || task.IsPaused || task.IsStopped)
                    return;
                task.Run();
            }
        }
        
        public void PauseTask(int taskID)
        {
            var task = GetTask(taskID);
            if(task != null)
            {
                if(!task.IsInit || task.IsPaused || task.IsStopped)
                    return;
                 task.OnPause();
            }
        }
        public void ResumeTask(int taskID)
        {
            var task = GetTask(taskID);
            if(task != null)
            {
                // Only a paused, unfinished task can be resumed.
                if(!task.IsInit || !task.IsPaused || task.IsStopped)
                    return;
                 task.OnResume(); 
            }
        }
        public void StopTask(int taskID)
        {
            var task = GetTask(taskID);
            if(task != null)
            {
                if(!task.IsInit || task.IsStopped)
                    return;
                 task.Stop();
            }
        }

        /// <summary>
        /// Stop runs on every cached task, including ones never started. Stop does not clear the
        /// paused list, hence the explicit Clear calls.
        /// </summary>
        public void StopAllTask()
        {
            foreach (var task in taskCacheByID.Values)
            {
                task.Stop();
            }
            CurrentRunTasks.Clear();
            CurrentPauseTasks.Clear();
        }
        
        public void AddToRunningTasks(Task runTask)
        {
            if(!CurrentRunTasks.Contains(runTask))
                CurrentRunTasks.Add(runTask);
            // On resume this moves the task from the paused list back into the running list.
            if (CurrentPauseTasks.Contains(runTask))
            {
                CurrentPauseTasks.Remove(runTask);
            }
        }
        public void RemoveFromRunningTasks(Task runTask,bool isPause)
        {
            if (CurrentRunTasks.Contains(runTask))
            {
                CurrentRunTasks.Remove(runTask);
            }
            // Only a pause adds the task to the paused list, while Stop just drops it from the
            // running list.
            if(isPause && !CurrentPauseTasks.Contains(runTask))
                CurrentPauseTasks.Add(runTask);
        }

       
        public void AddToSuccessTasks(Task runTask)
        {
            if(!SuccessTasks.Contains(runTask))
                SuccessTasks.Add(runTask);
            // A task that finishes while paused is still in the paused list, since Stop leaves
            // that list alone, so it is dropped here.
            if (CurrentPauseTasks.Contains(runTask))
            {
                CurrentPauseTasks.Remove(runTask);
            }
        }
        
        public void AddToFailedTasks(Task runTask)
        {
            if(!FailedTasks.Contains(runTask))
                FailedTasks.Add(runTask);
            if (CurrentPauseTasks.Contains(runTask))
            {
                CurrentPauseTasks.Remove(runTask);
            }
        }
        
        
        public float GetAllCostTime()
        {
           // Iterates the by-state cache, which holds the same task instances as the by-ID cache.
           return taskCacheByState.Values.Where(task => task.IsInit && task.Config.IsCalculateCostTime).Sum(task => task.CostTime);
        }

        public float GetTaskCostTime(TaskEnum taskState)
        {
            // The indexer throws KeyNotFoundException for a state with no cached task.
            return taskCacheByState[taskState].CostTime;
        }

        //为了逻辑组件方便这里用string。
        public  Task GetTask(String taskName)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings such as "2".
            if (!Enum.TryParse(taskName, out TaskEnum  taskState))
            {
                return null;
            }
            return GetTask(taskState);
        }

        public Task GetTask(int  taskID)
        {
            taskCacheByID.TryGetValue(taskID,out var task);
            return task;
        }
        public Task GetTask(TaskEnum state)
        {
            taskCacheByState.TryGetValue(state, out var task);
            return task;
        }

        public TaskData GetTaskData(string taskName)
        {
            if (!Enum.TryParse(taskName, out TaskEnum  taskState))
            {
                return null;
            }

            return GetTaskData(taskState);
        }

        public TaskData GetTaskData(TaskEnum state)
        {
            // Searches every loaded config, including ones with no matching class, and returns
            // null when none matches.
            return allTaskConfigs.Find(t => t.PresentState == state);
        }
        
        public TaskResult GetTaskResult(String taskName)
        {
            if (!Enum.TryParse(taskName, out TaskEnum taskState))
            {
                return TaskResult.Unknown;
            }
            return GetTaskResult(taskState);
        }
        public TaskResult GetTaskResult(TaskEnum state)
        {
            // Unknown marks an uncached state, which is distinct from Unfinished, the value a
            // cached task starts with.
            if (!taskCacheByState.TryGetValue(state,out var task))
            {
                return TaskResult.Unknown;
            }
            return task.Result;
        }
    }
}
