/*
 * Turns measured values and times into display strings: a unit enum maps to its symbol, numbers
 * get an SI prefix chosen from their magnitude, and elapsed seconds are laid out in day, hour,
 * minute and second fields sized by a maximum. GetStringValue uses GetUnitString for its suffix,
 * and the class keeps no state.
 */
using System;

namespace BatteryLink
{
    public static class Unit
    {
        public enum UnitType
        {
            /// <summary>
            /// AbsoluteTime and ElapseTime have no symbol and fall to the empty-string default in
            /// GetUnitString.
            /// </summary>
            AbsoluteTime=0,
            ElapseTime,
            Volt,
            Ampere,
            Impedance,
            Celsius,
            Fahrenheit,
            Capacity,
        };

        public static string GetUnitString(Unit.UnitType u)
        {
            switch( u)
            {
                case UnitType.Volt:
                    return "V";
                case UnitType.Ampere:
                    return "A";
                case UnitType.Impedance:
                    return "Ω";
                case UnitType.Celsius:
                    return "℃";
                case UnitType.Fahrenheit:
                    return "℉";
                case UnitType.Capacity:
                    return "Ah";
                default:
                    return string.Empty;
            }
        }
        public static string GetStringElapseTime(double seconds, double maxSeconds)
        {
            int i = 0;
            try
            {
                // Convert.ToInt32 rounds to the nearest integer and throws for NaN or values
                // outside the int range, which yields "-".
                i = Convert.ToInt32(seconds);
            }
            catch
            {
                return "-";
            }
            int days = i / (60 * 60 * 24);
            int hours = (i % (60 * 60 * 24)) / (60 * 60);
            int mins = (i % (60 * 60)) / 60;
            int secs = i % 60;
            
            string retVal;
            // The layout is picked from maxSeconds, not seconds, so values sharing one scale share
            // a format; for example seconds 3725 with maxSeconds 7200 gives hours 1, mins 2, secs
            // 5 and "01:02:05".
            if( maxSeconds > 60*60*24)
            {
                retVal = string.Format("{0:00}", days) + "d" +
                    string.Format("{0:00}", hours) + ":" +
                    string.Format("{0:00}", mins) + ":" +
                    string.Format("{0:00}", secs);
            }
            else if (maxSeconds > 60 * 60)
            {
                retVal = string.Format("{0:00}", hours) + ":" +
                    string.Format("{0:00}", mins) + ":" +
                    string.Format("{0:00}", secs);

            }
            else if (maxSeconds > 60)
            {
                retVal = string.Format("{0:00}", mins) + ":" +
                    string.Format("{0:00}", secs);

            }
            else
            {
                retVal = string.Format("{0:00}", secs) + "s";

            }
            return retVal;
        }

        public static string GetStringValue(Unit.UnitType u, double val)
        {
            int symbolHigh;
            // Zero is handled apart because Log10 of zero is negative infinity; it takes case 0
            // and prints "0" plus the unit.
            if (val == 0.0)
            {
                symbolHigh = 0;
            }
            else
            {
                if (val < 0.0)
                {
                    // The exponent is floor(log10(|val|/10)) divided by 3 and rounded to the
                    // nearest int: 4700 gives floor(2.67)=2, then 0.67, then 1 (kilo) and "4.7k";
                    // 999 gives floor(2.9996-1)=1, then 0.33, then 0 and "999"; 0.05 gives -3,
                    // then -1 and "50m".
                    symbolHigh = Convert.ToInt32(Math.Floor(Math.Log10((val * -1) / 10.0)) / 3.0);
                }
                else
                {
                    symbolHigh = Convert.ToInt32(Math.Floor(Math.Log10(val / 10.0)) / 3.0);
                }}


            switch( symbolHigh)
            {
                

                case -5:
                    return (val * 1000000000000000.000).ToString("##0.###")+"f"+Unit.GetUnitString( u);
                case -4:
                   return (val * 1000000000000.000).ToString("##0.###")+"p"+Unit.GetUnitString( u);
                case -3:
                    return (val * 1000000000.000).ToString("##0.###")+"n"+Unit.GetUnitString( u);
                case -2:
                    return (val* 1000000.000).ToString("##0.###")+"u"+ Unit.GetUnitString(u);
                case -1:
                    return (val * 1000.000).ToString("##0.###")+"m"+ Unit.GetUnitString(u);
                case 0:
                    return val.ToString("##0.###")+ Unit.GetUnitString(u);
                // Exponents below -5 or above 4 land here and print the raw value with no prefix.
                default:
                    return val.ToString("###.###")+ Unit.GetUnitString(u);
                case 1:
                    return (val / 1000.0).ToString("##0.###")+"k"+ Unit.GetUnitString(u);
                case 2:
                    return (val / 1000000.0).ToString("##0.###")+"M"+ Unit.GetUnitString(u);
                case 3:
                    return (val / 1000000000.0).ToString("##0.###")+"G"+ Unit.GetUnitString(u);
                case 4:
                    return (val / 1000000000000.0).ToString("##0.###")+"T"+ Unit.GetUnitString(u);
            }
        }
        public static string GetStringAbsoluteTime(DateTime t)
        {
            // Both parts use the current culture's short formats and are joined with no separator.
            return t.ToShortDateString() + t.ToShortTimeString();
        }
        public static string GetStringElapseTime(TimeSpan time)
        {
            // Returns total seconds as an unformatted number in the current culture, unlike the
            // fielded overload above.
            return time.TotalSeconds.ToString() ;
        }
    }
}
