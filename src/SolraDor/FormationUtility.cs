/*
 * Converts a CommandData's parallel per-item arrays into a FormationCommand. ToFormationCommand
 * first keeps the indices whose command, data and time arrays are equally long and whose color and
 * color-time arrays match. GetItemCommand then turns each kept index into task commands decoded by
 * GetTaskData, light commands decoded as IntDev, and the x/z of the first 2D or 3D move as a start
 * position. Byte payloads are read as little-endian 16-bit integers, and distances are scaled by
 * 0.01. The result is null if no item is valid or if any command time, after the Land offset,
 * reaches 100000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolraDor
{
    public static class FormationUtility
    {
        /// <summary>
        /// Scales raw 16-bit distances, so a raw value of 150 becomes 1.5.
        /// </summary>
        private const float distanceUnit = 0.01f;
        /// <summary>
        /// Added to every Land command's time, so a Land at 200 is stored as 230.
        /// </summary>
        private const int landTime = 30;
        /// <summary>
        /// Exclusive limit on any command time; a time equal to it already rejects the whole
        /// formation.
        /// </summary>
        private const int maxTime = 100000;

        /// <summary>
        /// Indexes dataSequence and timeSequence by every cmdSequence index without a bounds check,
        /// so both must be at least as long, while color and colorTime may be shorter and their
        /// missing entries count as empty.
        /// </summary>
        public static FormationCommand ToFormationCommand(this CommandData commandData)
        {
            var cmdSequences = commandData.cmdSequence;
            var dataSequences = commandData.dataSequence;
            var timeSequences = commandData.timeSequence;
            var colors = commandData.color;
            var colorTimes = commandData.colorTime;

            var validIndex = new List<int>();

            for (var i = 0; i < commandData.cmdSequence.Length; i++)
            {
                var cmdSequence = cmdSequences[i];
                var dataSequence = dataSequences[i];
                var timeSequence = timeSequences[i];
                // If only colorTime is missing for an index, e.g. three colors against an empty
                // time list, the lengths differ (3 vs 0) and the item is rejected.
                var color = colors.Length <= i ? Array.Empty<byte[]>() : colors[i];
                var colorTime = colorTimes.Length <= i ? Array.Empty<int>() : colorTimes[i];

                var count = cmdSequence.Length;
                // An item with no commands is dropped silently, even if it has color data.
                if (count == 0)
                {
                    continue;
                }

                if (dataSequence.Length != count || timeSequence.Length != count || color.Length != colorTime.Length)
                {
                    Debug.LogError($"Parse command data failure, index :{i}.");
                    continue;
                }

                validIndex.Add(i);
            }

            if (validIndex.Count == 0)
            {
                Debug.LogError("Parse command data failure, data is empty.");
                return null;
            }

            // GetItemCommand repeats the same length checks, so it returns no null for these
            // indices and every slot gets filled.
            var formationCommand = new FormationCommand
            {
                itemCommands = new Tuple<int, TaskCommand[], DevCommand[], Tuple<float, float>>[validIndex.Count]
            };

            var itemIndex = 0;
            // Starts at 0, so negative times never trip the limit.
            var maxCmdTime = 0;
            // Select runs lazily here, so an undecodable task type throws out of this method
            // rather than skipping the item.
            foreach (var itemCommand in validIndex.Select(index => GetItemCommand(commandData, index))
                         .Where(itemCommand => itemCommand != null))
            {
                formationCommand.itemCommands[itemIndex++] = itemCommand;

                if (itemCommand.Item2.Length > 0)
                {
                    // Times already include the Land offset: a Land at 99980 becomes 100010 and
                    // fails the check below.
                    maxCmdTime = Math.Max(itemCommand.Item2.Max(item => item.time), maxCmdTime);
                }

                if (itemCommand.Item3.Length > 0)
                {
                    maxCmdTime = Math.Max(itemCommand.Item3.Max(item => item.time), maxCmdTime);
                }
            }

            if (maxCmdTime >= maxTime)
            {
                Debug.LogError("Parse command data failure, time out of range.");
                return null;
            }

            return formationCommand;
        }

        /// <summary>
        /// Returns the source index, the task commands, the light commands and the start position,
        /// which is null when there is no Move2D or Move3D command.
        /// </summary>
        private static Tuple<int, TaskCommand[], DevCommand[], Tuple<float, float>> GetItemCommand(
            CommandData commandData, int index)
        {
            var cmdSequence = commandData.cmdSequence[index];
            var dataSequence = commandData.dataSequence[index];
            var timeSequence = commandData.timeSequence[index];
            var color = commandData.color.Length <= index
                ? Array.Empty<byte[]>()
                : commandData.color[index];
            var colorTime = commandData.colorTime.Length <= index
                ? Array.Empty<int>()
                : commandData.colorTime[index];

            if (cmdSequence.Length != dataSequence.Length ||
                cmdSequence.Length != timeSequence.Length ||
                color.Length != colorTime.Length)
            {
                return null;
            }

            var cmdCount = cmdSequence.Length;
            var colorCount = color.Length;
            var taskCommands = new TaskCommand[cmdCount];
            var devCommands = new DevCommand[colorCount];

            Tuple<float, float> startPosition = null;

            for (var i = 0; i < cmdCount; i++)
            {
                // The int is cast unchecked; NewCal (0x14) and values outside the enum reach the
                // throwing default arm of GetTaskData.
                var taskType = (TaskType)cmdSequence[i];
                var taskData = GetTaskData(dataSequence[i], taskType);

                taskCommands[i] = new TaskCommand
                {
                    taskType = taskType,
                    time = taskType == TaskType.Land ? timeSequence[i] + landTime : timeSequence[i],
                    taskData = taskData
                };

                // Only the first Move2D or Move3D command sets the start position; later moves are
                // ignored.
                if (startPosition != null)
                {
                    continue;
                }

                switch (taskType)
                {
                    case TaskType.Move2D when taskData is Move2DData move2DData:
                        startPosition = Tuple.Create(move2DData.x, move2DData.z);
                        break;
                    case TaskType.Move3D when taskData is Move3DData move3DData:
                        startPosition = Tuple.Create(move3DData.x, move3DData.z);
                        break;
                }
            }

            // Each color payload is decoded as IntDev and timed by the matching colorTime entry,
            // with no land offset.
            for (var i = 0; i < colorCount; i++)
            {
                var taskData = GetTaskData(color[i], TaskType.IntDev);

                devCommands[i] = new DevCommand
                {
                    taskType = TaskType.IntDev,
                    time = colorTime[i],
                    taskData = taskData
                };
            }

            return Tuple.Create(index, taskCommands, devCommands, startPosition);
        }

        /// <summary>
        /// TakeOff, Land and Height read a scaled 16-bit value from bytes 0–1; several other types
        /// only wrap the raw bytes. Payloads shorter than a decoder reads throw an index exception.
        /// </summary>
        private static TaskData GetTaskData(byte[] data, TaskType taskType)
        {
            return taskType switch
            {
                TaskType.Cal => new CalibrationData(data),
                TaskType.TakeOff => new TakeOffData(data, ToInt16(data) * distanceUnit),
                TaskType.Land => new LandData(data, ToInt16(data) * distanceUnit),
                TaskType.Move2D => GetMove2DData(data),
                TaskType.Speed => new SpeedData(data),
                TaskType.Height => new HeightData(data, ToInt16(data) * distanceUnit),
                TaskType.Yaw => new YawData(data),
                TaskType.Local360 => new Local360Data(data),
                TaskType.Roll => new RollData(data),
                TaskType.Bounce => new BounceData(data),
                TaskType.Move3D => GetMove3DData(data),
                TaskType.Attitude => new AttitudeData(data),
                TaskType.Around => GetAroundData(data),
                TaskType.AroundH => GetAroundHData(data),
                TaskType.AroundD => GetAroundDData(data),
                TaskType.ExternalDev => GetExternalDevData(data),
                TaskType.IntDev => GetIntDevData(data),
                _ => throw new ArgumentOutOfRangeException(nameof(taskType), taskType, null)
            };
        }

        /// <summary>
        /// Bytes 0–5 give three 16-bit values, reordered by ToVector3Int16 and scaled to distances.
        /// </summary>
        private static Move2DData GetMove2DData(byte[] value)
        {
            var (x, y, z) = ToVector3Int16(value);
            return new Move2DData(value, x * distanceUnit, y * distanceUnit, z * distanceUnit);
        }

        private static Move3DData GetMove3DData(byte[] value)
        {
            var (x, y, z) = ToVector3Int16(value);
            return new Move3DData(value, x * distanceUnit, y * distanceUnit, z * distanceUnit);
        }

        /// <summary>
        /// Bytes 6–7 hold the radius (F4 01 gives 500, i.e. 5.0), and byte 8 equal to 0 means
        /// clockwise, so at least 9 bytes are needed.
        /// </summary>
        private static AroundData GetAroundData(byte[] value)
        {
            var (x, y, z) = ToVector3Int16(value);
            var radius = ToInt16(value, 6);
            var isClockWise = value[8] == 0;
            return new AroundData(value, x * distanceUnit, y * distanceUnit, z * distanceUnit, radius * distanceUnit, isClockWise);
        }

        private static AroundHData GetAroundHData(byte[] value)
        {
            var (x, y, z) = ToVector3Int16(value);
            var radius = ToInt16(value, 6);
            var isClockWise = value[8] == 0;
            return new AroundHData(value, x * distanceUnit, y * distanceUnit, z * distanceUnit, radius * distanceUnit,
                isClockWise);
        }

        private static AroundDData GetAroundDData(byte[] value)
        {
            var (x, y, z) = ToVector3Int16(value);
            var radius = ToInt16(value, 6);
            var isClockWise = value[8] == 0;
            // Bytes 9–10 give the pitch angle unscaled, so this payload needs 11 bytes.
            var startPitchAngle = ToInt16(value, 9);
            return new AroundDData(value, x * distanceUnit, y * distanceUnit, z * distanceUnit, radius * distanceUnit,
                isClockWise, startPitchAngle);
        }

        /// <summary>
        /// Passes the first three bytes as separate values; the payload needs at least 3 bytes.
        /// </summary>
        private static ExternalDevData GetExternalDevData(byte[] value)
        {
            return new ExternalDevData(value, value[0], value[1], value[2]);
        }

        private static IntDevData GetIntDevData(byte[] value)
        {
            return new IntDevData(value, value[0], value[1], value[2]);
        }

        /// <summary>
        /// Returns the three values rotated: bytes 0A 00 14 00 1E 00 read as 10, 20, 30 and come
        /// back as (20, 30, 10), so the first stored value becomes z.
        /// </summary>
        private static Tuple<short, short, short> ToVector3Int16(IReadOnlyList<byte> value, int startIndex = 0)
        {
            var x = ToInt16(value, startIndex);
            var y = ToInt16(value, startIndex + 2);
            var z = ToInt16(value, startIndex + 4);
            return Tuple.Create(y, z, x);
        }

        /// <summary>
        /// Little-endian: bytes 18 FC sum to 0xFC18, and the cast wraps this to -1000, which scales
        /// to -10.0.
        /// </summary>
        private static short ToInt16(IReadOnlyList<byte> value, int startIndex = 0)
        {
            return (short)(value[startIndex] + (value[startIndex + 1] << 8));
        }
    }
}
