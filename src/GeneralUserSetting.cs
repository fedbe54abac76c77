/*
 * Holds two value types: device version data, and user setting values whose setters ignore numbers
 * outside their range.
 */
using System;
namespace BatteryLink
{
	/// <summary>
	/// Plain property bag; FwVersion is an array, so copies of the struct share one array instance.
	/// </summary>
	public struct VersionValue
	{
		public bool Valid { get; set; }
		public float HwVersion { get; set; }
		public int[] FwVersion { get; set; }
		public Remote.KeyPad KeyVersion { get;set; }
		public int NumOfUnit { get; set; }
		public int NumOfCell { get; set; }
		public int NumOfSlot { get; set; }
	}

	public struct UserSettingValue
	{
		public bool Valid { get; set; }
		private int contrast;
		private int autoPowerOff;
		private int keyBuzzer;
		private int language;
		private int dateFormat;
		private int tempUnit;

		public int Contrast
		{ get
			{ return this.contrast; }
			// A value outside 0..8 is ignored without error, and the old value (0 in a default
			// struct) stays.
			set
			{ if (value >= 0 && value <= 8)
					this.contrast = value; }
		}

		public int AutoPowerOff
		{ get
			{ return this.autoPowerOff; }
			set
			{ if ((value >= 0) && value <= 8)
					this.autoPowerOff = value; }
		}

		public int KeyBuzzer
		{ get
			{ return this.keyBuzzer; }
			// This setting and the next three accept only 0 or 1; any other value leaves the field
			// unchanged.
			set
			{ if ((value == 0) || (value == 1))
					this.keyBuzzer = value; }
		}

		public int Language
		{ get
			{ return this.language; }
			set
			{ if ((value == 0) || (value == 1))
					this.language = value; }
		}

		public int DateFormat
		{ get
			{ return this.dateFormat; }
			set
			{ if ((value == 0) || (value == 1))
					this.dateFormat = value; }
		}

		public int TempUnit
		{ get
			{ return this.tempUnit; }
			set
			{ if ((value == 0) || (value == 1))
					this.tempUnit = value; }
		}

		public DateTime Time { get; set; }
	}
}
