/*
 * Builds the six module managers in Awake, assigning each to its static property, and calls OnInit
 * on them only once all exist, so a module's OnInit can reach any other module, even one made
 * after it. Start calls OnEnter on each in list order and then switches to StartProcedure. Update
 * passes OnUpdate to every module in the same order, FixedUpdate reaches only the procedure
 * manager, and quitting calls OnTermination on all of them.
 */
using System.Collections.Generic;
using PELDENOR;
using UnityEngine;

namespace NW.GameFacde
{
    /// <summary>
    /// The start: the component on the scene's root that makes the modules and drives them from the
    /// engine's calls.
    /// </summary>
    public class Facde : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static gameObject property reads through it, so using that property
        /// before Awake throws a NullReferenceException.
        /// </summary>
        private static Facde _instance;
        private readonly List<ModuleManagerBase> _modules = new List<ModuleManagerBase>();

        public static EventManager M_Event { get; private set; }
        public static UIManager M_UI { get; private set; }
        public static NetworkManager M_Network { get; private set; }
        public static ProcedureManager M_Procedure { get; private set; }
        public static ObjectPoolManager M_ObjectPool { get; private set; }
        public static TaskManager M_Task { get; private set; }

        /// <summary>
        /// The root object this component sits on.
        /// </summary>
        public new static GameObject gameObject => ((Component)_instance).gameObject;

        private void Awake()
        {
            _instance = this;
            _modules.Add(M_Event = new EventManager());
            _modules.Add(M_UI = new UIManager());
            _modules.Add(M_Network = new NetworkManager());
            _modules.Add(M_Procedure = new ProcedureManager());
            _modules.Add(M_ObjectPool = new ObjectPoolManager());
            _modules.Add(M_Task = new TaskManager());
            _modules.ForEach(module => module.OnInit());
        }

        private void Start()
        {
            _modules.ForEach(module => module.OnEnter());
            // This comes after every module's OnEnter, so the start procedure's OnEnter sees
            // modules that have already entered.
            M_Procedure.SwitchProcedure<StartProcedure>();
        }

        private void Update()
        {
            _modules.ForEach(module => module.OnUpdate());
        }

        private void FixedUpdate()
        {
            // Only procedures get the fixed step; ModuleManagerBase has no hook for it.
            M_Procedure.OnFixedUpdate();
        }

        private void OnApplicationQuit()
        {
            _modules.ForEach(module => module.OnTermination());
        }
    }
}
