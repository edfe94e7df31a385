/*
 * Builds small shows as per-drone lists of (command, payload, time), turns them through
 * ToFormationCommand into ForData, and checks positions, task indices, light colours and
 * collisions at given times in tenths. Payload distances are centimetres, and positions come back
 * in metres.
 */
using System;
using System.Linq;
using SolraDor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FormationTests
    {
        /// <summary>
        /// Command codes in the show format for the tasks these tests use.
        /// </summary>
        private const byte TakeOff = 1, Land = 2, Move2D = 3, Move3D = 10, Around = 12;

        /// <summary>
        /// Little-endian int16 values, as FormationUtility reads them (distances in centimetres).
        /// </summary>
        private static byte[] I16(params int[] values) =>
            values.SelectMany(v => new[] { (byte)v, (byte)(v >> 8) }).ToArray();

        /// <summary>
        /// Move2D/Move3D payload: the bytes hold (z, x, y).
        /// </summary>
        private static byte[] Xyz(int x, int y, int z) => I16(z, x, y);

        /// <summary>
        /// Spreads the per-drone tuples into the parallel command, payload and time sequences that
        /// CommandData holds, giving each drone no lights.
        /// </summary>
        private static CommandData Show(params (byte cmd, byte[] data, int time)[][] drones) => new()
        {
            cmdSequence = drones.Select(d => d.Select(c => c.cmd).ToArray()).ToArray(),
            dataSequence = drones.Select(d => d.Select(c => c.data).ToArray()).ToArray(),
            timeSequence = drones.Select(d => d.Select(c => c.time).ToArray()).ToArray(),
            color = drones.Select(_ => new byte[0][]).ToArray(),
            colorTime = drones.Select(_ => new int[0]).ToArray()
        };

        private static ForData For(CommandData commandData) => new(commandData.ToFormationCommand());

        /// <summary>
        /// Compares each axis to three decimal places.
        /// </summary>
        private static void Near(float x, float y, float z, Vector3 v)
        {
            Assert.Equal(x, v.x, 3);
            Assert.Equal(y, v.y, 3);
            Assert.Equal(z, v.z, 3);
        }

        [Fact]
        public void TakeOffRisesOverTheStartOfTheFirstMove()
        {
            // The drone starts on the ground under the first move's point, (150, 0, -50) cm =
            // (1.5, 0, -0.5) m, and climbs to 2 m by time 20, so it is at 1 m halfway, at 10.
            var data = For(Show(new[] { (TakeOff, I16(200), 20), (Move2D, Xyz(150, 0, -50), 30) }));
            Near(1.5f, 0, -0.5f, data.GetVector3(0, 0));
            Near(1.5f, 1, -0.5f, data.GetVector3(0, 10));
            Near(1.5f, 2, -0.5f, data.GetVector3(0, 20));
        }

        [Fact]
        public void Move2DKeepsHeightAndStaysAfterTheLastTask()
        {
            var data = For(Show(new[]
                { (TakeOff, I16(100), 10), (Move2D, Xyz(100, 0, 200), 20), (Move2D, Xyz(300, 900, -200), 40) }));
            // At 30, halfway between 20 and 40, x and z are midway from (1, 2) to (3, -2), giving
            // (2, 0), and the height stays at takeoff's 1 m; the 900 cm y of the move is not used.
            Near(2, 1, 0, data.GetVector3(0, 30));
            Near(3, 1, -2, data.GetVector3(0, 40));
            // After the last task ends at 40, the drone holds its final point.
            Near(3, 1, -2, data.GetVector3(0, 100));
        }

        [Fact]
        public void Move3DGoesStraightToTheTarget()
        {
            var data = For(Show(new[] { (Move3D, Xyz(100, 100, 100), 10), (Move3D, Xyz(300, 200, -100), 30) }));
            // The drone starts on the ground under the first target, so at 5 it has only risen
            // halfway to 1 m; at 20 it is midway between (1, 1, 1) and (3, 2, -1).
            Near(1, 0.5f, 1, data.GetVector3(0, 5));
            Near(2, 1.5f, 0, data.GetVector3(0, 20));
        }

        [Fact]
        public void AroundTurnsOnceKeepingDistanceAndHeight()
        {
            (byte, byte[], int)[] Drone(byte direction) => new[]
            {
                (TakeOff, I16(100), 10), (Move2D, Xyz(200, 0, 0), 20),
                (Around, I16(0, 0, 0, 200).Append(direction).ToArray(), 60)
            };
            // Both drones circle once over the 40 tenths from 20 to 60: at 30 the direction bytes
            // 0 and 1 put them on opposite sides, (0, 1, -2) and (0, 1, 2), and at 40 drone 0 is
            // half way round, at (-2, 1, 0).
            var data = For(Show(Drone(0), Drone(1)));
            Near(0, 1, -2, data.GetVector3(0, 30));
            Near(0, 1, 2, data.GetVector3(1, 30));
            Near(-2, 1, 0, data.GetVector3(0, 40));
            var v = data.GetVector3(0, 47);
            // Between the marked points only the distance from the centre is checked, and it stays
            // 2.
            Assert.Equal(2, Mathf.Sqrt(v.x * v.x + v.z * v.z), 3);
            Near(2, 1, 0, data.GetVector3(0, 60));
            // The parsed Around task itself reports a radius of 2 m.
            Assert.Equal(2f, ((AroundData)Show(Drone(0)).ToFormationCommand().itemCommands[0].Item2[2].taskData).radius, 3);
        }

        [Fact]
        public void LandEndsThirtyTenthsAfterItsRecordedTime()
        {
            // The descent runs linearly from 2 m at 10, where takeoff ends, to 0 at 50, which is
            // the recorded 20 plus 30; that gives 1.5 at 20 and 1 at 30.
            var data = For(Show(new[] { (TakeOff, I16(200), 10), (Land, I16(0), 20) }));
            Near(0, 1.5f, 0, data.GetVector3(0, 20));
            Near(0, 1, 0, data.GetVector3(0, 30));
            Near(0, 0, 0, data.GetVector3(0, 50));
            Assert.Equal(50, data.TaskCmdEndTime);
        }

        [Fact]
        public void TaskIndexIsTheTaskInProgress()
        {
            var task = For(Show(new[] { (TakeOff, I16(100), 10), (Move2D, Xyz(0, 0, 0), 20), (Land, I16(0), 20) }))
                .ForItemDic[0].Item1;
            // A time equal to a task's end still belongs to that task (10 gives 0, 20 gives 1),
            // and times past the last task stay on it, even though Move2D and Land share time 20.
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 2 },
                new[] { 0, 10, 11, 20, 21, 50, 99 }.Select(task.GetForTaskCmdItemDataIndex));
            Assert.Equal(TaskType.Land, task.ForTaskCmdItemDataArray[2].TaskType);
        }

        [Fact]
        public void ColourIsTheLastLightAtOrBeforeT()
        {
            var show = Show(new[] { (TakeOff, I16(100), 10) });
            show.color = new[] { new[] { new byte[] { 255, 0, 0 }, new byte[] { 0, 0, 255 } } };
            show.colorTime = new[] { new[] { 10, 30 } };
            var data = For(show);
            var dev = data.ForItemDic[0].Item2;
            // Before the first light at 10 the colour is black, and each light then holds until
            // the next one.
            Assert.Equal(new Color32(0, 0, 0, 255), dev.GetColor32(9));
            Assert.Equal(new Color32(255, 0, 0, 255), dev.GetColor32(10));
            Assert.Equal(new Color32(255, 0, 0, 255), dev.GetColor32(29));
            Assert.Equal(new Color32(0, 0, 255, 255), dev.GetColor32(99));
            // EndTime reaches the last light at 30, later than the last task, which ends at 10.
            Assert.Equal(30, data.EndTime);
        }

        [Fact]
        public void PassingWithin30CentimetresCollides()
        {
            // The two drones cross along x at 1 m height, each moving 2 m between 10 and 30, with
            // a z gap of z cm; 0.3 m is the collision distance.
            CollideCheckData Pass(int z) => new(For(Show(
                new[] { (Move2D, Xyz(-100, 0, 0), 0), (TakeOff, I16(100), 10), (Move2D, Xyz(100, 0, 0), 30) },
                new[] { (Move2D, Xyz(100, 0, z), 0), (TakeOff, I16(100), 10), (Move2D, Xyz(-100, 0, z), 30) })), 0.3f);
            var close = Pass(20);
            // With a 20 cm gap, at 19 the drones sit at x = -0.1 and 0.1, so they are √(0.2² +
            // 0.2²) ≈ 0.28 m apart, under 0.3; at 18 they are ≈ 0.45 m apart, so the clash spans
            // 19 to 21.
            Assert.Equal(Tuple.Create(19, 21), close.Timeline.Times.Single());
            // Both drones are listed as colliding, each over the same interval.
            Assert.Equal(new[] { 0, 1 }, close.CollideTimelineDic.Keys.OrderBy(k => k));
            Assert.All(close.CollideTimelineDic.Values, t => Assert.Equal(Tuple.Create(19, 21), t.Times.Single()));
            var far = Pass(100);
            Assert.Empty(far.CollideTimelineDic);
            // A 1 m gap never comes within 0.3 m, so there is no timeline at all, not an empty
            // one.
            Assert.Null(far.Timeline);
        }
    }
}
