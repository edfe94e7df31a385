namespace PELDENOR
{
    /// <summary>
    /// One state of the program; ProcedureManager keeps one of each and runs the current one.
    /// </summary>
    public abstract class ProcedureBase
    {
        public abstract void OnInit();

        public abstract void OnEnter(ProcedureBase lastProcedure);

        public abstract void OnLeave(ProcedureBase nextProcedure);

        public abstract void OnUpdate();

        public abstract void OnFixedUpdate();

        public abstract void OnUpdateSecond();
    }
}
