/*
 * Base MonoBehaviour for a task's logic companion: the owning Task hands itself over in OnInit and
 * then calls OnRun, OnUpdate and OnStop, while subclasses call Pause, Resume, Success or Failed to
 * drive that owner.
 */
using UnityEngine;


namespace PELDENOR
{
    public abstract class TaskComponent : MonoBehaviour
    {
        protected Task ownerTask;
        public virtual void OnInit(Task task)
        {
            ownerTask = task;
        }
        public virtual void OnRun() { }

        public virtual void OnUpdate() { }

        protected virtual void Pause()
        {
           ownerTask.OnPause();
        }

        protected virtual void Resume()
        {
            ownerTask.OnResume();
        }

        public virtual void OnStop() { }

        protected virtual void Success()
        {
            ownerTask.OnSuccess();
        }

        protected virtual void Failed()
        {
            ownerTask.OnFailed();
        }
    }
}
