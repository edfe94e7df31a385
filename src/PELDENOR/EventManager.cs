using System.Collections.Generic;

namespace PELDENOR
{
    /// <summary>
    /// Named events: listeners are added by name and called in order on dispatch.
    /// </summary>
    public class EventManager : ModuleManagerBase
    {
        private readonly Dictionary<string, EventAction> _events = new Dictionary<string, EventAction>();

        public void AddEventListener(string eventName, EventAction action)
        {
            _events[eventName] = GlobalTools.TryGet(_events, eventName) + action;
        }

        public void DispatchEvent(string eventName, object param)
        {
            GlobalTools.TryGet(_events, eventName)?.Invoke(new EventArgs { param = param });
        }
    }
}
