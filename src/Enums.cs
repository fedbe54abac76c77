/*
 * Defines small enums for direction, judgment, button state, drawing, battery type and wheel
 * rotation, plus PixelData, which holds bytes in blue, green, red order. Members without explicit
 * values are numbered from 0.
 */
namespace BatteryLink
{
    /// <summary>
    /// Up is 1 and Down is 2, the reverse of DEFINE's UPDOWN values, so a direct cast between the
    /// two swaps direction.
    /// </summary>
    public enum CommState
    {
        None = 0,
        Up = 1,
        Down = 2,
        UpDown = 3
    }

    public enum JudgmentValue
    {
        None = 0,
        Pass = 1,
        Warning = 2,
        Fail = 3
    }

    public enum BtnState
    {
        Inactive = 0,
        Normal = 1,
        MouseOver = 2,
        Pushed = 3
    }

    public enum DrawMode
    {
        BottomUp = 1,
        TopBottom = 2
    }


    public enum BatteryType
    {
        None,
        LeadAcid,
        NiCD,
        NiMH,
        LiIon,
        Polymer
    }


    #region ##### Rotary Event #####
    public enum WheelRotation
    {
        Clockwise,
        Counterclockwise,
        Preess
    }

    /// <summary>
    /// Pixel 정보를 설정합니다.
    /// </summary>
    public struct PixelData
    {
        /// <summary>
        /// Blue
        /// </summary>
        public byte blue;
        /// <summary>
        /// Green
        /// </summary>
        public byte green;
        /// <summary>
        /// Red
        /// </summary>
        public byte red;
    }

    #endregion ##### Rotary Event #####
}
