/*
 * Carries the direction of one wheel action to OnWheelRotated handlers; the direction cannot
 * change after construction.
 */
using System;

namespace BatteryLink
{
	public class WheelRotationEventArgs : EventArgs
	{
		private readonly WheelRotation direction;

		public WheelRotationEventArgs(WheelRotation direction)
		{
			this.direction = direction;
		}

		public WheelRotation Direction
		{
			get { return this.direction; }
		}
	}
}
