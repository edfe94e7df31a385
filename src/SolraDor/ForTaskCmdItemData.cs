/*
 * Describes one task segment. The constructor derives End from the task data's type, together with
 * the turn centre and direction if there is one. GetVector3 holds the start before _startTime and
 * End from Time onward. Between them it either moves in a straight line or turns the start point
 * once around the centre while the height changes linearly.
 */
using UnityEngine;

namespace SolraDor
{
    /// <summary>
    /// One task: from the previous task's end to End, in a line or one turn about (_cx, _cz).
    /// </summary>
    public class ForTaskCmdItemData
    {
        public readonly TaskType TaskType;
        internal readonly int Time;
        internal readonly Vector3 End;
        private readonly int _startTime;
        private readonly Vector3 _start;
        private readonly float _cx, _cz;
        // Null: no turn. Clockwise as seen from above, x right and z forward.
        private readonly bool? _clockWise;

        internal ForTaskCmdItemData(TaskCommand command, int startTime, Vector3 start)
        {
            TaskType = command.taskType;
            Time = command.time;
            _startTime = startTime;
            _start = start;
            // Tasks that only change height keep the start's x and z and take y from the data.
            Vector3 At(float y) => new(start.x, y, start.z);
            End = command.taskData switch
            {
                TakeOffData d => At(d.height),
                LandData d => At(d.height),
                HeightData d => At(d.height),
                Move2DData d => new Vector3(d.x, start.y, d.z),
                Move3DData d => new Vector3(d.x, d.y, d.z),
                AroundHData d => At(d.y),
                _ => start
            };
            (_cx, _cz, _clockWise) = command.taskData switch
            {
                AroundData d => (d.x, d.z, d.isClockWise),
                AroundHData d => (d.x, d.z, d.isClockWise),
                AroundDData d => (d.x, d.z, d.isClockWise),
                _ => (0f, 0f, (bool?)null)
            };
        }

        internal Vector3 GetVector3(int t)
        {
            if (t >= Time)
                return End;
            // Together with the check above, this guarantees Time > _startTime before the division
            // below.
            if (t <= _startTime)
                return _start;
            // Start 10, Time 20 and t 15 give f = 0.5.
            var f = (float)(t - _startTime) / (Time - _startTime);
            if (_clockWise == null)
                return Vector3.Lerp(_start, End, f);
            // One full turn is spread over the task, so f = 0.5 gives ±π. With x right and z
            // forward, a positive angle turns counter-clockwise seen from above, which is why
            // clockwise uses the negative sign.
            var a = (_clockWise.Value ? -2 : 2) * Mathf.PI * f;
            var (cos, sin) = (Mathf.Cos(a), Mathf.Sin(a));
            var (dx, dz) = (_start.x - _cx, _start.z - _cz);
            // The radius is the start's distance from the centre. For centre (0,0), start (1,0),
            // clockwise and f = 0.25: a = -π/2, cos = 0 and sin = -1, which gives x = 0 and z =
            // -1, a quarter turn from right to back.
            return new Vector3(_cx + dx * cos - dz * sin, _start.y + (End.y - _start.y) * f, _cz + dx * sin + dz * cos);
        }
    }
}
