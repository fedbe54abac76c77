/*
 * Holds the program's shared fixed numbers: direction flags, a record limit, key codes with their
 * _L counterparts and flag bits, unit and scale indices, ranges, judgment results, modes and
 * protocol command numbers. All are compile-time consts, so their values are copied into each
 * caller at build time, and changing one means rebuilding every assembly that uses it. Several
 * groups are zero-based indices followed by a NUM_OF_ count, which is the first invalid index.
 */
namespace BatteryLink
{
    /// <summary>
    /// 프로그램에서 사용되는 상수를 정의합니다.
    /// </summary>
    public static class DEFINE
    {
        public const int VID = 0x4D8;
        public const int PID = 0x204;

        /// <summary>
        /// borland C는 이값(true)을 PC->BAT3 에 해당하는 코드로 인식한다.
        /// </summary>
        public const bool PC_TO_DEVICE = true;

        /// <summary>
        /// borland C는 이값(false)을 BAT3->PC 에 해당하는 코드로 인식한다.
        /// </summary>
        public const bool DEVICE_TO_PC = false;
        /// <summary>
        /// 측정결과 DB에 저장될 수 있는 개수의 리미트(200개)
        /// </summary>
        public const int DB_NUM_LIMIT = 200;

        /// <summary>
        /// These values form a two-bit set, with DOWN as bit 0 and UP as bit 1, so UPDOWN_ALL (3)
        /// equals UPDOWN_DOWN | UPDOWN_UP.
        /// </summary>
        public const int UPDOWN_NONE = 0;
        public const int UPDOWN_DOWN = 1;
        public const int UPDOWN_UP = 2;
        public const int UPDOWN_ALL = 3;

        public const int K_FUNCTION1 = 0x21;
        public const int K_FUNCTION2 = 0x41;
        public const int K_FUNCTION3 = 0x81;
        public const int K_FUNCTION4 = 0x101;
        public const int K_IMPEDANCE = 0x104;
        public const int K_ANALYZER = 0x48;
        public const int K_LOGGER = 0x88;
        public const int K_METER = 0x28;
        public const int K_HELP = 0x24;
        public const int K_POWER = 0x16;
        public const int K_DB = 0x108;
        public const int K_HOLD = 0x208;
        public const int K_UP = 0x84;
        public const int K_RIGHT = 0x82;
        public const int K_RECORD = 0x44;
        public const int K_DOWN = 0x42;
        public const int K_LEFT = 0x22;
        public const int K_RANGE = 0x102;

        /// <summary>
        /// Each _L code is the code on the same row above plus 0x400, for example K_FUNCTION1 0x21
        /// becomes 0x421. K_USER_L (0x508) sits on K_DB's row and pairs 0x108 with a different
        /// name.
        /// </summary>
        public const int K_FUNCTION1_L = 0x421;
        public const int K_FUNCTION2_L = 0x441;
        public const int K_FUNCTION3_L = 0x481;
        public const int K_FUNCTION4_L = 0x501;
        public const int K_IMPEDANCE_L = 0x504;
        public const int K_ANALYZER_L = 0x448;
        public const int K_LOGGER_L = 0x488;
        public const int K_METER_L = 0x428;
        public const int K_HELP_L = 0x424;
        public const int K_POWER_L = 0x416;
        public const int K_USER_L = 0x508;
        public const int K_HOLD_L = 0x608;
        public const int K_UP_L = 0x484;
        public const int K_RIGHT_L = 0x482;
        public const int K_RECORD_L = 0x444;
        public const int K_DOWN_L = 0x442;
        public const int K_LEFT_L = 0x422;
        public const int K_RANGE_L = 0x502;

        /// <summary>
        /// These are single bits above every key code (the largest is 0x608), so OR-ing one onto a
        /// key code cannot collide with the key's own bits.
        /// </summary>
        public const int ENSW = 0x1000;
        public const int ENLEFT = 0x2000;
        public const int ENRIGHT = 0x4000;


        /// <summary>
        /// Each step up is 1000 times the one before, with NONE at 4, so index i means
        /// 10^(3*(i-4)). For example, MILLI 3 gives 10^-3 and KILO 5 gives 10^3. Valid indices run
        /// from 0 to NUM_OF_UNIT_FACTOR - 1.
        /// </summary>
        public const int UNIT_FACTOR_PICO = 0;
        public const int UNIT_FACTOR_NANO = 1;
        public const int UNIT_FACTOR_MICRO = 2;
        public const int UNIT_FACTOR_MILLI = 3;
        public const int UNIT_FACTOR_NONE = 4;
        public const int UNIT_FACTOR_KILO = 5;
        public const int UNIT_FACTOR_MEGA = 6;
        public const int UNIT_FACTOR_GIGA = 7;
        public const int UNIT_FACTOR_TERA = 8;
        public const int NUM_OF_UNIT_FACTOR = 9;

        /// <summary>
        /// Unit codes run from 0 to 18 with no gaps, and NUM_OF_VALUE_UNIT (19) is their count.
        /// </summary>
        public const int UNIT_NONE = 0;
        public const int UNIT_VOLT = 1;
        public const int UNIT_AMPERE = 2;
        public const int UNIT_OHM = 3;
        public const int UNIT_CELSIUS = 4;
        public const int UNIT_FAHRENHEIT = 5;
        public const int UNIT_PERCENT = 6;
        public const int UNIT_PASCAL = 7;
        public const int UNIT_HERTZ = 8;
        public const int UNIT_FARAD = 9;
        public const int UNIT_SECOND = 10;
        public const int UNIT_LIGHT = 11;
        public const int UNIT_WATT = 12;
        public const int UNIT_DBM = 13;
        public const int UNIT_BIT = 14;
        public const int UNIT_PSI = 15;
        public const int UNIT_AMPEREHOUR = 16;
        public const int UNIT_WATTHOUR = 17;
        public const int UNIT_GRAVITY = 18;
        public const int NUM_OF_VALUE_UNIT = 19;

        /// <summary>
        /// 0x3ffff is 262143, which is 2^18 - 1, with all eighteen low bits set.
        /// </summary>
        public const int COUNT_MAX = 0x3ffff;

        public const int METER_MODE_OHM = 0;
        public const int METER_MODE_VOLT = 1;

        /// <summary>
        /// Each range group restarts at 0, so a range index only has meaning together with its
        /// group. RANGE_IMPE_4 is index 3, after 400M.
        /// </summary>
        public const int RANGE_IMPE_4M = 0;
        public const int RANGE_IMPE_40M = 1;
        public const int RANGE_IMPE_400M = 2;
        public const int RANGE_IMPE_4 = 3;
        public const int NUM_OF_RANGE_IMPE = 4;
        public const int RANGE_VOLT_4V = 0;
        public const int RANGE_VOLT_40V = 1;
        public const int RANGE_VOLT_400V = 2;
        public const int NUM_OF_RANGE_VOLT = 3;

        public const int RANGE_CURRENT_400mA = 0;
        public const int RANGE_CURRENT_40A = 1;
        public const int RANGE_CURRENT_400A = 2;
        public const int NUM_OF_RANGE_CURRENT = 3;

        /// <summary>
        /// NONE to FAIL use the same numbers 0 to 3 as JudgmentValue. DUMMY (4) has no matching
        /// member, so casting it gives an unnamed enum value.
        /// </summary>
        public const int DETERMINE_NONE = 0;
        public const int DETERMINE_PASS = 1;
        public const int DETERMINE_WARNING = 2;
        public const int DETERMINE_FAIL = 3;
        public const int DETERMINE_DUMMY = 4;
        public const int CURRENT_MODE_CT = 0;
        public const int CURRENT_MODE_AMP = 1;


        /// <summary>
        /// Commands are grouped by tens: control (0–5), version and settings (10s), screen and keys
        /// (20s), measurement (30), then references, units, cells, slots, logger and files.
        /// </summary>
        public const int PROTOCOL_CMD_ACK = 0;
        public const int PROTOCOL_CMD_NACK = 1;
        public const int PROTOCOL_CMD_POWER_OFF = 2;
        public const int PROTOCOL_CMD_POWER_RESET = 3;
        public const int PROTOCOL_CMD_BOOT = 4;
        public const int PROTOCOL_CMD_CAL = 5;
        public const int PROTOCOL_CMD_VERSION = 10;
        public const int PROTOCOL_CMD_SEND_SETTING = 11;
        public const int PROTOCOL_CMD_RECV_SETTING = 12;
        public const int PROTOCOL_CMD_SERIAL_NUM = 13;
        public const int PROTOCOL_CMD_SCREEN = 20;
        public const int PROTOCOL_CMD_KEY = 21;
        public const int PROTOCOL_CMD_MEASURE = 30;
        public const int PROTOCOL_CMD_SEND_REF = 40;        // Send the content of reference to PC
        public const int PROTOCOL_CMD_RECV_REF = 41;        // Received the list of reference from PC
        public const int PROTOCOL_CMD_SEND_REF_FILE = 42;   // Send the id and title of reference from PC
        public const int PROTOCOL_CMD_DEL_REF = 43;         // Delete the id and title of reference from PC
        /// <summary>
        /// The unit and slot groups follow the reference pattern: SEND is the base, RECV is +1,
        /// SEND_..._FILE is +2 and DEL is +3. The unit group adds CLEAR at +4.
        /// </summary>
        public const int PROTOCOL_CMD_SEND_UNIT = 50;
        public const int PROTOCOL_CMD_RECV_UNIT = 51;
        public const int PROTOCOL_CMD_SEND_UNIT_FILE = 52;
        public const int PROTOCOL_CMD_DEL_UNIT = 53;
        public const int PROTOCOL_CMD_CLEAR_UNIT = 54;
        public const int PROTOCOL_CMD_SEND_CELL = 60;
        public const int PROTOCOL_CMD_RECV_CELL = 61;
        public const int PROTOCOL_CMD_SEND_SLOT = 70;
        public const int PROTOCOL_CMD_RECV_SLOT = 71;
        public const int PROTOCOL_CMD_SEND_SLOT_FILE = 72;
        public const int PROTOCOL_CMD_DEL_SLOT = 73;
        public const int PROTOCOL_CMD_LOGGER_LIST = 80;
        public const int PROTOCOL_CMD_LOGGER_DATA = 81;
        public const int PROTOCOL_CMD_LOGGER_DELETE = 82;
        public const int PROTOCOL_CMD_LOGGER_HEADER = 83;
        public const int PROTOCOL_CMD_LOGGER_CLEAR = 84;
        public const int PROTOCOL_CMD_RECV_FILE = 90;
    }
}
