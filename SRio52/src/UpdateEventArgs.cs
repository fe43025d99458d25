using System;

namespace ElveRo.PG5.SRIO
{
	/// <summary>What changed in the network, for the views to update.</summary>
	public class UpdateEventArgs : EventArgs
	{
		public enum EventType { AddStation, ModifyStation, RenameStation, DeleteStation, DeviceConfigChanged, SelectStation }

		public EventType Type;
		public int StationID;

		public UpdateEventArgs()
		{
		}

		public UpdateEventArgs(EventType type, int stationID)
		{
			Type = type;
			StationID = stationID;
		}
	}
}
