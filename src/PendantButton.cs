using System.IO.Ports;
using System.Windows.Forms;
using Plugins;
namespace VirtualPendant
{
/// <summary>
/// Maps one pendant button to the pressed and released bits it occupies in a device message, and to
/// the codes those bits stand for.
/// </summary>
public class PendantButton {
		public static bool StaticFlag;
		public static int StaticNumber;
		public static byte ReservedFront;

		/// <summary>
		/// Marks a pressed code that has not been assigned.
		/// </summary>
		public const int UnsetPressedCode = -100;

		/// <summary>
		/// Marks a released code that has not been assigned.
		/// </summary>
		public const int UnsetReleasedCode = -101;

		private UCCNCplugin plugin;

		private Communicator communicator;

		private string name;

		private int index;

		private int pressedCode;

		private int releasedCode;

		private int position;

		private int pressedBitPosition;

		private int releasedBitPosition;

		private int bitCount;

		private int pressedByteIndex;

		private int releasedByteIndex;

		private int pressedBitIndex;

		private int releasedBitIndex;

		private byte pressedMask;

		private byte releasedMask;
		/// <summary>
		/// The pressed bit is laid out before the released bit. The released position is offset by
		/// the bit count that the pressed bit has already added.
		/// </summary>
		public PendantButton(string name, int index, int pressedCode, int releasedCode, int position, bool hasPressedBit,
		         bool hasReleasedBit, UCCNCplugin plugin) {
			this.plugin = plugin;
			this.name = name;
			this.index = index;
			this.pressedCode = pressedCode;
			this.releasedCode = releasedCode;
			this.position = position;

			pressedBitPosition = IntConstants.Get(108);
			releasedBitPosition = IntConstants.Get(112);
			bitCount = IntConstants.Get(116);

			// Without the pressed bit, the button keeps no pressed mask, and its pressed code is
			// overwritten by the constructor.
			if (hasPressedBit) {
				pressedBitPosition = this.position;
				bitCount += IntConstants.Get(120);
				// The byte index and bit-in-byte come from the same bit position, so the mask
				// selects exactly one bit of one byte.
				pressedByteIndex = pressedBitPosition / IntConstants.Get(124);
				pressedBitIndex = pressedBitPosition % IntConstants.Get(128);
				pressedMask = (byte)(IntConstants.Get(132) << (pressedBitIndex & IntConstants.Get(136)));
			} else {
				this.pressedCode = IntConstants.Get(140);
			}

			// Uses bitCount after the pressed branch may have grown it, so the order of these two
			// blocks sets where the released bit lands.
			if (hasReleasedBit) {
				releasedBitPosition = this.position + bitCount;
				bitCount += IntConstants.Get(144);
				releasedByteIndex = releasedBitPosition / IntConstants.Get(148);
				releasedBitIndex = releasedBitPosition % IntConstants.Get(152);
				releasedMask = (byte)(IntConstants.Get(156) << (releasedBitIndex & IntConstants.Get(160)));
			} else {
				this.releasedCode = IntConstants.Get(164);
			}
		}
		/// <summary>
		/// Static defaults are read from the shared constant table when the type is first used.
		/// </summary>
		static PendantButton() {
			StaticFlag = (IntConstants.Get(168) != 0);
			StaticNumber = IntConstants.Get(172);
			ReservedFront = (byte)IntConstants.Get(176);
		}

		public void SetCommunicator(Communicator communicator) {
			this.communicator = communicator;
		}

		public string GetName() {
			return name;
		}

		public int GetPressedCode() {
			return pressedCode;
		}

		public int GetReleasedCode() {
			return releasedCode;
		}

		public void SetPressedCode(int pressedCode) {
			this.pressedCode = pressedCode;
		}

		public void SetReleasedCode(int releasedCode) {
			this.releasedCode = releasedCode;
		}

		/// <summary>
		/// Button bits come in the frame whose front byte is ReservedFront, the client's C2H frame.
		/// </summary>
		public static bool HasButtonData(byte[] feedback) {
			return feedback[0] == ReservedFront;
		}

		/// <summary>
		/// A set pressed or released bit makes the host run that code; an unset code runs nothing.
		/// </summary>
		public void ProcessMessage() {
			byte[] feedback = communicator.DeviceFeedback;
			if ((feedback[pressedByteIndex] & pressedMask) != 0 && pressedCode != UnsetPressedCode) {
				plugin.UC.Callbutton(pressedCode);
			}
			if ((feedback[releasedByteIndex] & releasedMask) != 0 && releasedCode != UnsetReleasedCode) {
				plugin.UC.Callbutton(releasedCode);
			}
		}
	}
}
