using System;
using System.IO.Ports;
using Plugins;
namespace VirtualPendant
{
public partial class Communicator {
		private UCCNCplugin plugin;
		private Configuration config;
		private string name;
		private string hostID;

		private SerialPort serialPort;

		private int deviceFeedbackLength;

		private int dongleStatusLength;

		public byte[] DeviceFeedback;

		public byte[] DongleStatus;

		public byte[] HostMessage;

		private bool isOpen = false;
		/// <summary>
		/// Holds the serial link to the dongle and the buffers for feedback, dongle status and the
		/// outgoing host message.
		/// </summary>
		public Communicator(string name, string hostID, int deviceFeedbackLength, int dongleStatusLength,
		         UCCNCplugin plugin, Configuration config) {
			this.plugin = plugin;
			this.config = config;
			this.name = name;
			this.hostID = hostID;

			this.deviceFeedbackLength = deviceFeedbackLength;
			this.dongleStatusLength = dongleStatusLength;

			// HostMessage is sized from dongleStatusLength, not from a separate message length.
			DeviceFeedback = ByteArrayFactory.Create(deviceFeedbackLength);
			DongleStatus = ByteArrayFactory.Create(dongleStatusLength);
			HostMessage = ByteArrayFactory.Create(dongleStatusLength);

			// Zeroes the message before the reserved bytes are stamped at its front and back, so
			// only those framing bytes are non-zero.
			Array.Clear(HostMessage, IntConstants.Get(1236), ByteArrayInfo.Length(HostMessage));
			HostMessage[IntConstants.Get(1240)] = config.H2DReservedFront;
			HostMessage[ByteArrayInfo.Length(HostMessage) - IntConstants.Get(1244)] = config.H2DReservedBack;

			// Initialize runs before TryConnect, so the port is set up before the first connection
			// attempt.
			Initialize(IntConstants.Get(1248) != 0);

			// The connection result is not checked here, because the plugin loop retries while the
			// dongle is missing.
			bool connected = TryConnect();
		}
	}
}
