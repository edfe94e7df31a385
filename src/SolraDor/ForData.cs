/*
 * Turns a FormationCommand into per-drone lookups keyed by Item1 of each non-null item. Each drone
 * gets a path (ForTaskCmdData, built from Item2's task commands and Item4's start) and light data
 * (ForDevCmdData, from Item3). The constructor also works out end times, and GetVector3 gives a
 * drone's position at time t.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace SolraDor
{
    public class ForData
    {
        public Dictionary<int, (ForTaskCmdData, ForDevCmdData)> ForItemDic { get; } = new();
        public Dictionary<int, ForTaskCmdData> ForTaskCmdDataDic { get; } = new();
        public int TaskCmdEndTime { get; }
        public int EndTime { get; }

        public ForData([NotNull] FormationCommand formationCommand)
        {
            var items = formationCommand.itemCommands.Where(item => item != null).ToArray();
            foreach (var item in items)
            {
                var taskCmdData = new ForTaskCmdData(item.Item2, item.Item4);
                // A repeated index replaces the earlier entry in both dictionaries, so the last
                // one wins.
                ForItemDic[item.Item1] = (taskCmdData, new ForDevCmdData(item.Item3));
                ForTaskCmdDataDic[item.Item1] = taskCmdData;
            }
            // DefaultIfEmpty makes this 0 when there are no task commands, instead of Max
            // throwing.
            TaskCmdEndTime = items.SelectMany(item => item.Item2).Select(task => task.time).DefaultIfEmpty().Max();
            // Appending TaskCmdEndTime keeps the sequence from being empty and makes EndTime at
            // least TaskCmdEndTime.
            EndTime = items.SelectMany(item => item.Item3).Select(dev => dev.time).Append(TaskCmdEndTime).Max();
        }

        /// <summary>
        /// The origin for an index with no drone.
        /// </summary>
        public Vector3 GetVector3(int index, int t) =>
            ForTaskCmdDataDic.TryGetValue(index, out var data) ? data.GetVector3(t) : new Vector3(0, 0, 0);
    }
}
