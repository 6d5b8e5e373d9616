// Stand-in for the Tinkerforge C# bindings (Tinkerforge.dll, not served here): the common base of
// all bricks and bricklets. A plain simulation of the hardware: calls need a connected IPConnection
// and the identity is made up from the UID.
namespace Tinkerforge
{
	public abstract class Device
	{
		protected readonly string uid;
		protected readonly IPConnection ipcon;

		protected Device(string uid, IPConnection ipcon)
		{
			this.uid = uid;
			this.ipcon = ipcon;
		}

		protected abstract int DeviceIdentifier { get; }

		/// <summary>Throws as the bindings do when the connection is not up.</summary>
		protected void CheckConnected()
		{
			if (ipcon.GetConnectionState() != IPConnection.CONNECTION_STATE_CONNECTED)
				throw new System.Exception("Not connected");
		}

		public void GetIdentity(out string uid, out string connectedUid, out char position,
			out byte[] hardwareVersion, out byte[] firmwareVersion, out int deviceIdentifier)
		{
			CheckConnected();
			uid = this.uid;
			connectedUid = "0";
			position = 'a';
			hardwareVersion = new byte[] { 1, 0, 0 };
			firmwareVersion = new byte[] { 2, 0, 0 };
			deviceIdentifier = DeviceIdentifier;
		}
	}
}
