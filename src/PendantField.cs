using System;
using Plugins;
namespace VirtualPendant
{
/// <summary>
/// Lays out one numeric display field inside a message: an optional sign bit, then optional dot
/// bits, then the number bits.
/// </summary>
public class PendantField {
		public static bool StaticFlag;
		public static int StaticNumber;
		public static byte StaticByte;
		public enum FieldType : byte {
			Int = 0,
			Double = 1,
			Other = 2,
		}
		private UCCNCplugin plugin;
		private Communicator communicator;
		private string displayText = string.Empty;
		private string name;
		private int index;
		private int code;
		private bool isAS3;
		private FieldType type;
		private bool isSigned;
		private int bitsForDot;
		private int bitsForNumber;
		private int position;
		private int totalBits;
		private int signByteIndex;
		private byte signMask;
		private int dotByteIndex;
		private int dotBitIndex;
		private int numberByteIndex;
		private int numberBitIndex;
		private byte signClearMask;
		private byte[] dotMasks;
		private byte[] numberMasks;

		/// <summary>
		/// bitPosition moves forward through each part in turn. totalBits grows by the same
		/// amounts, so the two must stay in step.
		/// </summary>
		public PendantField(string name, int index, int code, bool isAS3, FieldType type,
		         bool isSigned, int bitsForDot, int bitsForNumber, int position,
		         UCCNCplugin plugin) {
			this.name = name;
			this.index = index;
			this.code = code;
			this.isAS3 = isAS3;
			this.type = type;
			this.isSigned = isSigned;
			this.bitsForDot = bitsForDot;
			this.bitsForNumber = bitsForNumber;
			this.position = position;
			this.plugin = plugin;

			totalBits = IntConstants.Get(416);
			int bitPosition = this.position;

			int temp, dotByteCount;
			// The sign part exists only when isSigned is set. signClearMask is the inverse
			// of signMask, so that bit can be cleared.
			if (isSigned) {
				signByteIndex = bitPosition / IntConstants.Get(420);
				temp = bitPosition % IntConstants.Get(424);
				signMask = (byte)(IntConstants.Get(428) << (temp & IntConstants.Get(432)));
				signClearMask = (byte)~signMask;

				totalBits += IntConstants.Get(436);
				bitPosition += IntConstants.Get(440);
			}

			// Dot bits are laid out only for the field type that this constant selects. Otherwise
			// the number bits follow the sign bit directly.
			if ((byte)type == IntConstants.Get(444)) {
				dotByteIndex = bitPosition / IntConstants.Get(448);
				dotBitIndex = bitPosition % IntConstants.Get(452);
				// Rounds up to the bytes spanned. For example, a dotBitIndex of 6 plus 4 bits
				// covers 10 bit slots, which spans 2 bytes.
				dotByteCount = (dotBitIndex + bitsForDot) / IntConstants.Get(456);
				if ((dotBitIndex + bitsForDot) % IntConstants.Get(460) != 0) {
					dotByteCount += IntConstants.Get(464);
				}
				dotMasks = new byte[dotByteCount];
				// When the bits fit in one byte, a single mask covers them. When they span several
				// bytes, the first and last bytes get the bits they hold (all eight where the bits end
				// on a byte boundary) and the bytes between get full masks.
				if (dotMasks.Length == IntConstants.Get(468)) {
					dotMasks[IntConstants.Get(472)] = BitHelper.Mask(dotBitIndex, bitsForDot);
				} else if (dotMasks.Length > IntConstants.Get(476)) {
					dotMasks[IntConstants.Get(480)] = BitHelper.Mask(dotBitIndex, IntConstants.Get(484) - dotBitIndex);
					dotMasks[dotMasks.Length - IntConstants.Get(488)] = BitHelper.Mask(IntConstants.Get(492), (dotBitIndex + bitsForDot - 1) % IntConstants.Get(496) + 1);
					if (dotMasks.Length > IntConstants.Get(500)) {
						for (int i = IntConstants.Get(504); i < dotMasks.Length - IntConstants.Get(516); i += IntConstants.Get(512)) {
							dotMasks[i] = (byte)IntConstants.Get(508);
						}
					}
				}

				// Every dot mask is inverted, so the stored masks keep the bits outside the dot
				// range.
				for (int i = IntConstants.Get(520); i < dotMasks.Length; i += IntConstants.Get(524)) {
					dotMasks[i] = (byte)~dotMasks[i];
				}

				// Advances past the dot bits so the number part starts right after them.
				totalBits += bitsForDot;
				bitPosition += bitsForDot;
			}

			// The number mask is built in the same way as the dot mask, with bitsForNumber as its
			// width.
			numberByteIndex = bitPosition / IntConstants.Get(528);
			numberBitIndex = bitPosition % IntConstants.Get(532);
			temp = (numberBitIndex + bitsForNumber) / IntConstants.Get(536);
			if ((numberBitIndex + bitsForNumber) % IntConstants.Get(540) != 0) {
				temp += IntConstants.Get(544);
			}
			numberMasks = new byte[temp];
			if (numberMasks.Length == IntConstants.Get(548)) {
				numberMasks[IntConstants.Get(552)] = BitHelper.Mask(numberBitIndex, bitsForNumber);
			} else if (numberMasks.Length > IntConstants.Get(556)) {
				numberMasks[IntConstants.Get(560)] = BitHelper.Mask(numberBitIndex, IntConstants.Get(564) - numberBitIndex);
				numberMasks[numberMasks.Length - IntConstants.Get(568)] = BitHelper.Mask(IntConstants.Get(572), (numberBitIndex + bitsForNumber - 1) % IntConstants.Get(576) + 1);
				if (numberMasks.Length > IntConstants.Get(580)) {
					for (int i = IntConstants.Get(584); i < numberMasks.Length - IntConstants.Get(596); i += IntConstants.Get(592)) {
						numberMasks[i] = (byte)IntConstants.Get(588);
					}
				}
			}

			// Number masks are also stored inverted.
			for (int i = IntConstants.Get(600); i < numberMasks.Length; i += IntConstants.Get(604)) {
				numberMasks[i] = (byte)~numberMasks[i];
			}

			totalBits += bitsForNumber;
			bitPosition += bitsForNumber;
		}
		static PendantField() {
			StaticFlag = (IntConstants.Get(608) != 0);
			StaticNumber = IntConstants.Get(612);
			StaticByte = (byte)IntConstants.Get(616);
		}

		public void SetCommunicator(Communicator communicator) {
			this.communicator = communicator;
		}

		/// <summary>
		/// Reads the host's field text; a changed text is written and the message marked updated.
		/// </summary>
		public void Refresh() {
			string text = plugin.UC.Getfield(isAS3, code);
			if (!string.Equals(text, displayText)) {
				displayText = text;
				UpdateValue();
				plugin.SetMessageUpdated(true);
			}
		}

		/// <summary>
		/// Writes the sign bit, how many decimals into the dot bits and the digits without the dot
		/// into the number bits, leaving every other bit of the message as it was.
		/// </summary>
		public void UpdateValue() {
			byte[] message = communicator.HostMessage;
			string text = displayText.Trim();
			int dot = text.IndexOf('.');
			long.TryParse(text.Replace(".", "").TrimStart('-', '+'), out long number);
			if (isSigned) {
				message[signByteIndex] = (byte)(message[signByteIndex] & signClearMask | (text.StartsWith("-") ? signMask : 0));
			}
			if (type == FieldType.Double) {
				WriteBits(message, dotByteIndex, dotBitIndex, dotMasks, dot < 0 ? 0 : text.Length - dot - 1);
			}
			WriteBits(message, numberByteIndex, numberBitIndex, numberMasks, number);
		}

		/// <summary>
		/// Writes the value's low bits first, from bitIndex on, through the inverted masks.
		/// </summary>
		private static void WriteBits(byte[] message, int byteIndex, int bitIndex, byte[] clearMasks, long value) {
			value <<= bitIndex;
			for (int i = 0; i < clearMasks.Length; i++) {
				message[byteIndex + i] = (byte)(message[byteIndex + i] & clearMasks[i] | (byte)(value >> 8 * i) & ~clearMasks[i]);
			}
		}
	}
}
