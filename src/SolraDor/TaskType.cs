namespace SolraDor
{
    /// <summary>
    /// Values are the raw command bytes cast from cmdSequence.
    /// </summary>
    public enum TaskType
    {
        Cal = 0x00,          // 校准
        TakeOff = 0x01,      // 起飞
        Land = 0x02,         // 降落
        Move2D = 0x03,       // 2D运动
        Speed = 0x04,        // 速度调整
        Height = 0x05,       // 高度调整
        Yaw = 0x06,          // Yaw
        Local360 = 0x07,     // 原地360
        Roll = 0x08,         // 左右翻滚
        Bounce = 0x09,       // 前后翻滚
        Move3D = 0x0A,       // 3D运动
        Attitude = 0x0B,     // 指定姿态
        Around = 0x0C,       // 绕点运动
        AroundH = 0x0D,      // 绕点高度运动
        AroundD = 0x0E,      // 绕点航向运动

        ExternalDev = 0x32,  // 外设运动
        IntDev = 0x33,       // 灯光运动

        /// <summary>
        /// No decoder case handles this value, so decoding it throws.
        /// </summary>
        NewCal = 0x14,       // 新校准
    }
}
