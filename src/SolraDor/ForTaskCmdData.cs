/*
 * Chains one drone's task commands so each starts where and when the one before it ended. The
 * first starts at time 0, at height 0 over the start x and z. GetVector3 finds the task that
 * covers t, asks it for the position, and remembers the result for the last t requested.
 */
using System;
using UnityEngine;

namespace SolraDor
{
    public class ForTaskCmdData
    {
        private int _lastT = int.MinValue;
        private Vector3 _lastPosition;

        public ForTaskCmdItemData[] ForTaskCmdItemDataArray { get; }

        internal ForTaskCmdData(TaskCommand[] taskCommands, Tuple<float, float> start)
        {
            // A null start places the first task at the origin.
            var position = new Vector3(start?.Item1 ?? 0, 0, start?.Item2 ?? 0);
            var time = 0;
            ForTaskCmdItemDataArray = new ForTaskCmdItemData[taskCommands.Length];
            for (var i = 0; i < taskCommands.Length; i++)
            {
                var item = ForTaskCmdItemDataArray[i] = new ForTaskCmdItemData(taskCommands[i], time, position);
                position = item.End;
                // Command times are treated as absolute end times, and each task starts at the
                // previous task's end time.
                time = item.Time;
            }
        }

        /// <summary>
        /// The first task whose time is at or after t, else the last.
        /// </summary>
        public int GetForTaskCmdItemDataIndex(int t)
        {
            var items = ForTaskCmdItemDataArray;
            for (var i = 0; i < items.Length; i++)
            {
                // This is a linear scan. With times 10, 20 and 30: t=15 gives 1, t=20 gives 1, and
                // t=35 falls through to 2.
                if (items[i].Time >= t)
                    return i;
            }
            // For a t past every task this is the last task, which returns its End. With no tasks
            // it is -1, and indexing with it throws.
            return items.Length - 1;
        }

        public Vector3 GetVector3(int t)
        {
            // CollideCheckData asks for each t once per pair.
            if (t == _lastT)
                return _lastPosition;
            var index = GetForTaskCmdItemDataIndex(t);
            // Only a single t is cached, so alternating between two t values recomputes on every
            // call.
            _lastT = t;
            return _lastPosition = ForTaskCmdItemDataArray[index].GetVector3(t);
        }
    }
}
