/*
 * Keeps one instance of each of four procedures in a fixed list order and initialises all of them
 * in OnInit. OnUpdate forwards to the current procedure and, once for every accumulated second,
 * calls its OnUpdateSecond. A switch first records the outgoing procedure as LastProcedure and
 * only then calls OnLeave on it and OnEnter on the new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELDENOR
{
    /// <summary>
    /// Holds one instance of each procedure, in order, and switches between them.
    /// </summary>
    public class ProcedureManager : ModuleManagerBase
    {
        private readonly List<ProcedureBase> _procedures = new List<ProcedureBase>
        {
            new StartProcedure(),
            new PreviewProcedure(),
            new PlayBackProcedure(),
            new LoginProcedure(),
        };

        private float _secondTime;

        public ProcedureBase CurrentProcedure { get; private set; }
        public ProcedureBase LastProcedure { get; private set; }

        public override void OnInit()
        {
            _procedures.ForEach(procedure => procedure.OnInit());
        }

        public override void OnUpdate()
        {
            if (CurrentProcedure == null)
                return;
            CurrentProcedure.OnUpdate();
            _secondTime += Time.deltaTime;
            // The remainder is carried over. At 0.98 s a frame of 0.05 s makes 1.03, which fires
            // and leaves 0.03. A frame of 2.5 s fires once and leaves 1.5, which fires again on
            // the next frame.
            if (_secondTime >= 1)
            {
                _secondTime -= 1;
                CurrentProcedure.OnUpdateSecond();
            }
        }

        public void OnFixedUpdate()
        {
            CurrentProcedure?.OnFixedUpdate();
        }

        public T GetProcedure<T>() where T : ProcedureBase
        {
            // This is null when no procedure of type T is listed. Because "is T" also matches
            // subclasses, the first such procedure in list order wins.
            return (T)_procedures.Find(procedure => procedure is T);
        }

        public void SwitchProcedure<T>() where T : ProcedureBase
        {
            SwitchProcedure(GetProcedure<T>());
        }

        public void SwitchNextProcedure()
        {
            // The index wraps around. From LoginProcedure at index 3 it goes to StartProcedure at
            // index 0, and with no current procedure IndexOf gives -1, so it also goes to index 0.
            SwitchProcedure(_procedures[(_procedures.IndexOf(CurrentProcedure) + 1) % _procedures.Count]);
        }

        public void SwitchLastProcedure()
        {
            // LastProcedure is null until two switches have happened, and a null argument throws
            // at OnEnter. Calling this repeatedly alternates between two procedures.
            SwitchProcedure(LastProcedure);
        }

        private void SwitchProcedure(ProcedureBase procedure)
        {
            LastProcedure = CurrentProcedure;
            CurrentProcedure = procedure;
            // Both properties are already updated when OnLeave and OnEnter run, so inside them
            // CurrentProcedure is the new one. Switching to the current procedure leaves it and
            // then enters it again.
            LastProcedure?.OnLeave(procedure);
            procedure.OnEnter(LastProcedure);
        }
    }
}
