/*
 * Typed payloads for task and device commands; each keeps its raw bytes through TaskData's
 * constructor along with decoded fields. ForTaskCmdItemData switches on these types. TakeOff,
 * Land, Height and AroundH set the end height, Move2D and Move3D set the end point, and the three
 * Around types supply the turn centre and direction. ForDevCmdData reads colour only from
 * IntDevData. The remaining types carry only bytes.
 */
using JetBrains.Annotations;

namespace SolraDor
{
    /// <summary>
    /// The path keeps the start's x and z and ends at this height.
    /// </summary>
    public class TakeOffData : TaskData
    {
        public readonly float height;
        public TakeOffData([NotNull] byte[] data, float height) : base(data) => this.height = height;
    }

    public class LandData : TaskData
    {
        public readonly float height;
        public LandData([NotNull] byte[] data, float height) : base(data) => this.height = height;
    }

    public class HeightData : TaskData
    {
        public readonly float height;
        public HeightData([NotNull] byte[] data, float height) : base(data) => this.height = height;
    }

    /// <summary>
    /// The end point takes x and z and keeps the height reached by the previous task.
    /// </summary>
    public class Move2DData : TaskData
    {
        public readonly float x, y, z;
        public Move2DData([NotNull] byte[] data, float x, float y, float z) : base(data) =>
            (this.x, this.y, this.z) = (x, y, z);
    }

    /// <summary>
    /// The end point is x, y and z as given.
    /// </summary>
    public class Move3DData : TaskData
    {
        public readonly float x, y, z;
        public Move3DData([NotNull] byte[] data, float x, float y, float z) : base(data) =>
            (this.x, this.y, this.z) = (x, y, z);
    }

    /// <summary>
    /// A full turn about (x, z) at constant height, ending at its start.
    /// </summary>
    public class AroundData : TaskData
    {
        public readonly float x, y, z, radius;
        public readonly bool isClockWise;
        public AroundData([NotNull] byte[] data, float x, float y, float z, float radius, bool isClockWise) :
            base(data) => (this.x, this.y, this.z, this.radius, this.isClockWise) = (x, y, z, radius, isClockWise);
    }

    /// <summary>
    /// A full turn about (x, z) during which the height moves linearly to y.
    /// </summary>
    public class AroundHData : TaskData
    {
        public readonly float x, y, z, radius;
        public readonly bool isClockWise;
        public AroundHData([NotNull] byte[] data, float x, float y, float z, float radius, bool isClockWise) :
            base(data) => (this.x, this.y, this.z, this.radius, this.isClockWise) = (x, y, z, radius, isClockWise);
    }

    /// <summary>
    /// For the path this is the same as AroundData: a full turn about (x, z) at constant height.
    /// </summary>
    public class AroundDData : TaskData
    {
        public readonly float x, y, z, radius;
        public readonly bool isClockWise;
        public readonly short startPitchAngle;
        public AroundDData([NotNull] byte[] data, float x, float y, float z, float radius, bool isClockWise,
            short startPitchAngle) : base(data)
        {
            (this.x, this.y, this.z, this.radius) = (x, y, z, radius);
            (this.isClockWise, this.startPitchAngle) = (isClockWise, startPitchAngle);
        }
    }

    /// <summary>
    /// GetColor32 matches only IntDevData, so these values do not change the preview colour.
    /// </summary>
    public class ExternalDevData : TaskData
    {
        public readonly byte r, g, b;
        public ExternalDevData([NotNull] byte[] data, byte r, byte g, byte b) : base(data) =>
            (this.r, this.g, this.b) = (r, g, b);
    }

    /// <summary>
    /// In GetColor32 the latest such command at or before t sets r, g and b, and alpha is always
    /// 255.
    /// </summary>
    public class IntDevData : TaskData
    {
        public readonly byte r, g, b;
        public IntDevData([NotNull] byte[] data, byte r, byte g, byte b) : base(data) =>
            (this.r, this.g, this.b) = (r, g, b);
    }

    /// <summary>
    /// This type and the others below have no decoded fields. As task data they hit the default
    /// case, so the drone holds its position for the task's time span.
    /// </summary>
    public class SpeedData : TaskData
    {
        public SpeedData([NotNull] byte[] data) : base(data) { }
    }

    public class YawData : TaskData
    {
        public YawData([NotNull] byte[] data) : base(data) { }
    }

    public class Local360Data : TaskData
    {
        public Local360Data([NotNull] byte[] data) : base(data) { }
    }

    public class RollData : TaskData
    {
        public RollData([NotNull] byte[] data) : base(data) { }
    }

    public class BounceData : TaskData
    {
        public BounceData([NotNull] byte[] data) : base(data) { }
    }

    public class AttitudeData : TaskData
    {
        public AttitudeData([NotNull] byte[] data) : base(data) { }
    }
}
