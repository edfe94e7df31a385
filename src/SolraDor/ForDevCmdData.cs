using UnityEngine;

namespace SolraDor
{
    public class ForDevCmdData
    {
        private readonly DevCommand[] _devCommands;

        internal ForDevCmdData(DevCommand[] devCommands)
        {
            _devCommands = devCommands;
        }

        /// <summary>
        /// The colour of the last light command at or before t; black before the first.
        /// </summary>
        public Color32 GetColor32(int t)
        {
            var color = new Color32(0, 0, 0, 255);
            foreach (var command in _devCommands)
            {
                if (command.time <= t && command.taskData is IntDevData d)
                    color = new Color32(d.r, d.g, d.b, 255);
            }
            return color;
        }
    }
}
