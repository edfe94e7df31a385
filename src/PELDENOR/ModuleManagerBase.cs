namespace PELDENOR
{
    /// <summary>
    /// A module that Facde makes and drives: OnInit, then OnEnter, OnUpdate each frame, OnTermination on
    /// quit.
    /// </summary>
    public abstract class ModuleManagerBase
    {
        public virtual void OnInit() { }

        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnTermination() { }
    }
}
