using Plugins;
namespace VirtualPendant
{
/// <summary>
/// Maps one status lamp to a single bit of a message and to the code that drives it.
/// </summary>
public class PendantLed {
		public static bool StaticFlag;
		public static int StaticNumber;
		public static byte StaticByte;
		private UCCNCplugin plugin;
		private Communicator communicator;
		private bool state;
		private string name;
		private int index;
		private int code;
		private int position;
		private int byteIndex;
		private int bitIndex;
		private byte mask;
		public PendantLed(string name, int index, int code, int position, UCCNCplugin plugin) {
			this.name = name;
			this.index = index;
			this.code = code;
			this.position = position;
			this.plugin = plugin;

			// The byte index and the bit-within-byte come from the same position, so the mask
			// selects exactly one bit.
			byteIndex = this.position / IntConstants.Get(3740);
			bitIndex = this.position % IntConstants.Get(3744);
			mask = (byte)(IntConstants.Get(3748) << (bitIndex & IntConstants.Get(3752)));
		}
		static PendantLed() {
			StaticFlag = (IntConstants.Get(3756) != 0);
			StaticNumber = IntConstants.Get(3760);
			StaticByte = (byte)IntConstants.Get(3764);
		}

		public void SetCommunicator(Communicator communicator) {
			this.communicator = communicator;
		}

		public string GetName() {
			return name;
		}

		public int GetCode() {
			return code;
		}

		public void SetCode(int code) {
			this.code = code;
		}

		/// <summary>
		/// Reads the host's LED; a changed state is written and the message marked updated.
		/// </summary>
		public void Refresh() {
			bool newState = plugin.UC.GetLED(code);
			if (newState != state) {
				state = newState;
				UpdateValue();
				plugin.SetMessageUpdated(true);
			}
		}

		public void UpdateValue() {
			byte[] message = communicator.HostMessage;
			message[byteIndex] = (byte)(state ? message[byteIndex] | mask : message[byteIndex] & ~mask);
		}
	}
}
