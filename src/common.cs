using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing.Imaging;

namespace BatteryLink
{
    /// <summary>
    /// Attribute to be applied to a field or property of a structure.
    /// When converting the structure to a long, use the specified
    /// length (in bits) in the summing.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
    sealed class BitfieldLengthAttribute : System.Attribute
    {
        uint length;

        public BitfieldLengthAttribute(uint length)
        {
            this.length = length;
        }

        public uint Length { get { return length; } }
    }

    /// <summary>
    /// PrimitiveConversion converts an struct of bitfields into
    /// a long, attempting to preserve the order of the bit fields
    /// exactly as they appear in the struct
    /// </summary>
    static class PrimitiveConversion
    {
        /// <summary>
        /// Converts an structure into an long, preserving the order of the
        /// fields exactly. Endian-ness is not preserved, but this only makes
        /// a difference if this value is worked on as bytes.
        /// </summary>
        /// <typeparam name="T">Structure type to convert</typeparam>
        /// <param name="t">Structure variable to convert</param>
        public static long ToLong<T>(T t) where T : struct
        {
            long result = 0;
            int shift = 0;

            // Fields are packed from bit 0 upward in the order reflection returns them; only
            // public instance fields are visited, and fields without the attribute take no bits.
            foreach (System.Reflection.FieldInfo field in t.GetType().GetFields())
            {
                object[] attrs = field.GetCustomAttributes(typeof(BitfieldLengthAttribute), false);

                // AllowMultiple is false, so a field carries at most one length attribute.
                if (attrs.Length == 1)
                {
                    uint fieldLength = ((BitfieldLengthAttribute)attrs[0]).Length;

                    long mask = 0;

                    // Builds a mask of the field's low bits; a length of 3 gives 0b111 = 7.
                    for (int i = 0; i < fieldLength; i++)
                    {
                        mask |= 1 << i;
                    }

                    // Masking cuts the value to its declared length so it cannot spill into the
                    // next field. With lengths 3 then 2, the second field lands in bits 3 and 4.
                    result |= ((uint)field.GetValue(t) & mask) << shift;

                    // The next field starts right after this one.
                    shift += (int)fieldLength;
                }
            }

            return result;
        }
    }

    public class MeterData
    {
        public DateTime Time;
        private byte autoHold;
        private byte autoRange;
        private byte autoRec;
        public RawValue current;
        private byte currentInput;
        private byte currentRange;
        private byte determine;
        private byte fahrenheit;
        private byte hold;
        private byte impeRange;
        public RawValue impedance;
        private byte limitOn;
        private RawValue lower;
        private byte mode;
        private ushort slot;
        public RawValue temp;
        private ulong time;
        private ushort unit;
        private RawValue upper1;
        private RawValue upper2;
        public RawValue volt;
        private byte voltRange;

        public MeterData(byte[] rawData)
        {
            // BinaryReader reads little-endian. At least 20 bytes are needed, or
            // EndOfStreamException is thrown; any bytes past that are ignored.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(rawData)))
            {
                // The first 4 bytes are skipped; the readings follow in the order impedance,
                // voltage, current, temperature.
                reader.ReadBytes(4);
                impedance = new RawValue(reader.ReadUInt32());
                volt = new RawValue(reader.ReadUInt32());
                current = new RawValue(reader.ReadUInt32());
                temp = new RawValue(reader.ReadUInt32());
            }
        }
    }
}
