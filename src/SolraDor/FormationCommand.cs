/*
 * Plain data types for formation commands: each item entry pairs an int with its task and device
 * command arrays and a pair of floats, and TaskData subclasses wrap a raw byte array.
 */
using System;
using JetBrains.Annotations;

namespace SolraDor
{
    public class FormationCommand
    {
        public Tuple<int, TaskCommand[], DevCommand[], Tuple<float, float>>[] itemCommands;
    }
    
    public class TaskCommand
    {
        public TaskType taskType;
        public int time;
        public TaskData taskData;
    }
    
    public class DevCommand
    {
        public TaskType taskType;
        public int time;
        public TaskData taskData;
    }

    public abstract class TaskData
    {
        /// <summary>
        /// Holds the caller's array reference, so later changes to that array show through.
        /// </summary>
        public readonly byte[] data;
        
        protected TaskData([NotNull] byte[] data)
        {
            this.data = data;
        }
    }

    public class CalibrationData: TaskData
    {
        public CalibrationData([NotNull] byte[] data) : base(data)
        {
            
        }
    }
}
