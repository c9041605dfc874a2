using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Plugins;
namespace VirtualPendant
{
public partial class Communicator {
		private UCCNCplugin plugin;
		private Configuration config;
		private string usbVendorId;
		private string usbProductId;

		private SerialPort serialPort;

		private int deviceFeedbackLength;

		private int dongleStatusLength;

		public byte[] DeviceFeedback;

		public byte[] DongleStatus;

		public byte[] HostMessage;

		private bool isOpen = false;

		private const int BaudRate = 115200;

		/// <summary>
		/// How long a read waits for a byte, in milliseconds.
		/// </summary>
		private const int ReadTimeout = 100;

		/// <summary>
		/// Where Windows keeps the serial port of a USB device with the given vendor and product id.
		/// </summary>
		private const string UsbDeviceKey = @"SYSTEM\CurrentControlSet\Enum\USB\VID_{0}&PID_{1}";

		private const string DeviceParametersKey = @"\Device Parameters";

		private const string PortNameValue = "PortName";

		private bool clientConnected;
		/// <summary>
		/// Holds the serial link to the dongle and the buffers for feedback, dongle status and the
		/// outgoing host message.
		/// </summary>
		public Communicator(string usbVendorId, string usbProductId, int deviceFeedbackLength, int dongleStatusLength,
		         UCCNCplugin plugin, Configuration config) {
			this.plugin = plugin;
			this.config = config;
			this.usbVendorId = usbVendorId;
			this.usbProductId = usbProductId;

			this.deviceFeedbackLength = deviceFeedbackLength;
			this.dongleStatusLength = dongleStatusLength;

			// HostMessage is sized from dongleStatusLength, not from a separate message length.
			DeviceFeedback = new byte[deviceFeedbackLength];
			DongleStatus = new byte[dongleStatusLength];
			HostMessage = new byte[dongleStatusLength];

			// Zeroes the message before the reserved bytes are stamped at its front and back, so
			// only those framing bytes are non-zero.
			Array.Clear(HostMessage, IntConstants.Get(1236), HostMessage.Length);
			HostMessage[IntConstants.Get(1240)] = config.H2DReservedFront;
			HostMessage[HostMessage.Length - IntConstants.Get(1244)] = config.H2DReservedBack;

			// Initialize runs before TryConnect, so the port is set up before the first connection
			// attempt.
			Initialize(IntConstants.Get(1248) != 0);

			// The connection result is not checked here, because the plugin loop retries while the
			// dongle is missing.
			TryConnect();
		}

		/// <summary>
		/// Sets up the port, and the thread that reads it when startReading is set: Mono raises no
		/// DataReceived, so the reading runs on a thread of its own.
		/// </summary>
		private void Initialize(bool startReading) {
			serialPort = new SerialPort { BaudRate = BaudRate, ReadTimeout = ReadTimeout };
			if (startReading) {
				new Thread(ReadLoop) { IsBackground = true }.Start();
			}
		}

		/// <summary>
		/// Opens the port that the registry names for the dongle's vendor and product id.
		/// </summary>
		public bool TryConnect() {
			using (RegistryKey device = Registry.LocalMachine.OpenSubKey(string.Format(UsbDeviceKey, usbVendorId, usbProductId))) {
				foreach (string instance in device?.GetSubKeyNames() ?? new string[0]) {
					try {
						using (RegistryKey parameters = device.OpenSubKey(instance + DeviceParametersKey)) {
							serialPort.PortName = (string)parameters.GetValue(PortNameValue);
						}
						serialPort.Open();
						isOpen = true;
						return true;
					} catch (Exception) {
					}
				}
			}
			return false;
		}

		public bool IsDongleConnected() {
			return isOpen;
		}

		public bool IsClientConnected() {
			return isOpen && clientConnected;
		}

		/// <summary>
		/// A request is framed with the H2D bytes; the host message is already framed and goes as it is.
		/// </summary>
		public void SendMessage(bool isRequest, byte[] data) {
			if (!isOpen) {
				return;
			}
			byte[] frame = data;
			if (isRequest) {
				frame = new byte[data.Length + 2];
				frame[0] = config.H2DReservedFront;
				data.CopyTo(frame, 1);
				frame[frame.Length - 1] = config.H2DReservedBack;
			}
			try {
				serialPort.Write(frame, 0, frame.Length);
				plugin.DebugMessage("Sent " + BitConverter.ToString(frame));
			} catch (Exception) {
				Disconnect();
			}
		}

		/// <summary>
		/// Frames what comes in by its front byte; a frame whose back byte does not match is dropped.
		/// A failing port is closed, so the loop connects again when the dongle is back.
		/// </summary>
		private void ReadLoop() {
			while (true) {
				if (!isOpen) {
					Thread.Sleep(ReadTimeout);
					continue;
				}
				try {
					byte front = (byte)serialPort.ReadByte();
					if (front == config.D2HReservedFront && ReadFrame(DongleStatus, front, config.D2HReservedBack)) {
						DongleMessageReceived();
					} else if (front == config.C2HReservedFront && ReadFrame(DeviceFeedback, front, config.C2HReservedBack)
						|| front == config.C2HUpdateReservedFront && ReadFrame(DeviceFeedback, front, config.C2HUpdateReservedBack)) {
						plugin.MessageReceivedFromClient();
					}
				} catch (TimeoutException) {
				} catch (Exception) {
					Disconnect();
				}
			}
		}

		private bool ReadFrame(byte[] frame, byte front, byte back) {
			frame[0] = front;
			for (int i = 1; i < frame.Length; i++) {
				frame[i] = (byte)serialPort.ReadByte();
			}
			plugin.DebugMessage("Received " + BitConverter.ToString(frame));
			return frame[frame.Length - 1] == back;
		}

		/// <summary>
		/// The dongle answers with the request code: the address as text, or whether the client is
		/// connected. A client that connects gets the whole state.
		/// </summary>
		private void DongleMessageReceived() {
			if (DongleStatus[1] == config.RequestDongleAddress) {
				config.DongleAddress = Encoding.ASCII.GetString(DongleStatus, 2, DongleStatus.Length - 3).TrimEnd('\0');
				plugin.SetDongleStatusOnForm(true);
			} else if (DongleStatus[1] == config.RequestClientStatus && DongleStatus[2] == config.ClientConnected) {
				if (!clientConnected) {
					clientConnected = true;
					plugin.UpdateLedAndFieldValues();
					plugin.SetMessageUpdated(true);
				}
			} else if (DongleStatus[1] == config.RequestClientStatus && DongleStatus[2] == config.ClientDisconnected) {
				clientConnected = false;
			}
		}

		private void Disconnect() {
			isOpen = false;
			clientConnected = false;
			try {
				serialPort.Close();
			} catch (Exception) {
			}
		}
	}
}
