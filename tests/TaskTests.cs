/*
 * Tests of the task manager and of one procedure's lifecycle. The first test finds task 1
 * (TaskInit) running at start with its logic object in the scene, then steps it through pause,
 * run, resume, success, failure and rerun. The second builds a fresh TaskManager in a temporary
 * working directory whose Config/TaskData lists only another task, and expects TaskInit to be left
 * out. The third switches to LoginProcedure and reads its console output on entering, on each
 * frame, on each second and on leaving.
 */
using System.IO;
using NW.GameFacde;
using PELDENOR;
using Xunit;

namespace Tests
{
    public class TaskTests
    {
        [Fact]
        public void TaskInitRunsAtStartAndAnswersPauseResumeAndSuccess()
        {
            Scene.Home();
            var tasks = Facde.M_Task;
            // Task 1 is the same task that is looked up by the name TaskInit here and by enum
            // further down.
            var task = tasks.GetTask(1);
            Assert.Equal(TaskResult.Unfinished, tasks.GetTaskResult("TaskInit"));
            Assert.Contains(task, tasks.CurrentRunTasks);
            Assert.NotNull(Scene.Find("GameRoot/TaskLogic/TaskInitLogic"));

            tasks.PauseTask(1);
            Assert.Contains(task, tasks.CurrentPauseTasks);
            // RunTask on a paused task does not restart it; only ResumeTask does.
            tasks.RunTask(1);
            Assert.False(task.IsRunning);
            tasks.ResumeTask(1);
            Assert.True(task.IsRunning);
            Assert.DoesNotContain(task, tasks.CurrentPauseTasks);

            task.OnSuccess();
            Assert.Equal(TaskResult.Success, tasks.GetTaskResult(TaskEnum.TaskInit));
            Assert.Contains(task, tasks.SuccessTasks);
            Assert.DoesNotContain(task, tasks.CurrentRunTasks);
            // A failure after success leaves the result at Success.
            task.OnFailed();
            Assert.Equal(TaskResult.Success, task.Result);
            // Run restarts the task and puts its result back to Unfinished.
            task.Run();
            Assert.True(task.IsRunning);
            Assert.Equal(TaskResult.Unfinished, task.Result);
            // Unknown names give Unknown and null rather than an exception.
            Assert.Equal(TaskResult.Unknown, tasks.GetTaskResult("NoSuchTask"));
            Assert.Null(tasks.GetTask("NoSuchTask"));
        }

        [Fact]
        public void ATaskClassWithNoConfigIsLeftOut()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            File.WriteAllText(Path.Combine(dir, "Config/TaskData"), "[{\"ID\": 2, \"PresentState\": \"TaskLast\"}]");
            var cwd = Directory.GetCurrentDirectory();
            // The config is read from the current directory, so the test moves there; parallel
            // runs are disabled for the assembly, and finally restores the directory for the tests
            // that follow.
            Directory.SetCurrentDirectory(dir);
            try
            {
                var tasks = new TaskManager();
                // OnInit comes before OnEnter, and the manager still reports itself ready with no
                // entry for TaskInit.
                tasks.OnInit();
                tasks.OnEnter();
                Assert.True(tasks.IsAllTaskReady);
                Assert.Null(tasks.GetTask(TaskEnum.TaskInit));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void LoginProcedureLogsItsLifecycle()
        {
            Scene.Home();
            Facde.M_Procedure.SwitchProcedure<LoginProcedure>();
            // Waiting just over a second makes the per-second log appear at least once, after the
            // entry log.
            var log = Scene.Run("wait 1.1");
            Assert.StartsWith("进入流程1", log);
            Assert.Contains("每帧执行流程1", log);
            Assert.Contains("每秒执行流程1", log);
            Facde.M_Procedure.SwitchProcedure<StartProcedure>();
            // Switching away writes the leave log, which is the first thing printed afterwards.
            Assert.StartsWith("离开流程1", Scene.Run("wait 0"));
        }
    }
}
