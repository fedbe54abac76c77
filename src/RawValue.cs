using System;

namespace BatteryLink
{
    /// <summary>
    /// A 32-bit raw reading of the tester. Fields are listed from bit 0 upward, so
    /// PrimitiveConversion.ToLong packs them back into the raw number: an 18-bit count, its
    /// decimal places, a sign, the unit factor index (DEFINE.UNIT_FACTOR_*) and the unit code
    /// (DEFINE.UNIT_*). 4.5 mΩ is count 45000, 4 places, factor MILLI, unit OHM.
    /// </summary>
    public struct RawValue
    {
        [BitfieldLength(18)]
        public uint count;
        [BitfieldLength(3)]
        public uint point;
        [BitfieldLength(1)]
        public uint sign;
        [BitfieldLength(4)]
        public uint factor;
        [BitfieldLength(5)]
        public uint unit;

        public RawValue(uint raw)
        {
            count = raw & DEFINE.COUNT_MAX;
            point = (raw >> 18) & 0x7;
            sign = (raw >> 21) & 0x1;
            factor = (raw >> 22) & 0xF;
            unit = (raw >> 26) & 0x1F;
        }

        /// <summary>
        /// The reading in its unit: ±count / 10^point * 1000^(factor - UNIT_FACTOR_NONE).
        /// </summary>
        public float ValueToFloat()
        {
            double value = count / Math.Pow(10, point) * Math.Pow(1000, (int)factor - DEFINE.UNIT_FACTOR_NONE);
            return (float)(sign == 1 ? -value : value);
        }
    }
}
