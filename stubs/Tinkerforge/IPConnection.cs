// Stand-in for the Tinkerforge C# bindings (Tinkerforge.dll, not served here): the IPConnection
// to a brick daemon. A plain simulation: no socket is opened, Connect only marks the connection
// as established.
namespace Tinkerforge
{
	public class IPConnection
	{
		public const short CONNECTION_STATE_DISCONNECTED = 0;
		public const short CONNECTION_STATE_CONNECTED = 1;

		short state = CONNECTION_STATE_DISCONNECTED;
		int timeout = 2500;
		bool autoReconnect = true;

		public void Connect(string host, int port)
		{
			if (state == CONNECTION_STATE_CONNECTED)
				throw new System.InvalidOperationException("Already connected to " + host + ":" + port);
			state = CONNECTION_STATE_CONNECTED;
		}

		public void Disconnect() => state = CONNECTION_STATE_DISCONNECTED;
		public short GetConnectionState() => state;
		public void SetTimeout(int timeout) => this.timeout = timeout;
		public int GetTimeout() => timeout;
		public void SetAutoReconnect(bool autoReconnect) => this.autoReconnect = autoReconnect;
	}
}
