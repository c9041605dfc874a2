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
		private int port;
		private int byteLength;
		private bool ignoreLeftPadding;
		private FieldType endingByte;
		private bool isLittleEndian;
		private int multiplierLookupIndex;
		private int startingBit;
		private int intendedNumberOfBits;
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
		public PendantField(string name, int port, int byteLength, bool ignoreLeftPadding, FieldType endingByte,
		         bool isLittleEndian, int multiplierLookupIndex, int startingBit, int intendedNumberOfBits,
		         UCCNCplugin plugin) {
			this.name = name;
			this.port = port;
			this.byteLength = byteLength;
			this.ignoreLeftPadding = ignoreLeftPadding;
			this.endingByte = endingByte;
			this.isLittleEndian = isLittleEndian;
			this.multiplierLookupIndex = multiplierLookupIndex;
			this.startingBit = startingBit;
			this.intendedNumberOfBits = intendedNumberOfBits;
			this.plugin = plugin;

			totalBits = IntConstants.Get(416);
			int bitPosition = this.intendedNumberOfBits;

			int temp, dotByteCount;
			// The sign part exists only when isLittleEndian is set. signClearMask is the inverse
			// of signMask, so that bit can be cleared.
			if (isLittleEndian) {
				signByteIndex = bitPosition / IntConstants.Get(420);
				temp = bitPosition % IntConstants.Get(424);
				signMask = (byte)(IntConstants.Get(428) << (temp & IntConstants.Get(432)));
				signClearMask = (byte)~signMask;

				totalBits += IntConstants.Get(436);
				bitPosition += IntConstants.Get(440);
			}

			// Dot bits are laid out only for the field type that this constant selects. Otherwise
			// the number bits follow the sign bit directly.
			if ((byte)endingByte == IntConstants.Get(444)) {
				dotByteIndex = bitPosition / IntConstants.Get(448);
				dotBitIndex = bitPosition % IntConstants.Get(452);
				// Rounds up to the bytes spanned. For example, a dotBitIndex of 6 plus 4 bits
				// covers 10 bit slots, which spans 2 bytes.
				dotByteCount = (dotBitIndex + multiplierLookupIndex) / IntConstants.Get(456);
				if ((dotBitIndex + multiplierLookupIndex) % IntConstants.Get(460) != 0) {
					dotByteCount += IntConstants.Get(464);
				}
				dotMasks = ByteArrayFactory.Create(dotByteCount);
				// When the bits fit in one byte, a single mask covers them. When they span several
				// bytes, the first and last bytes get partial masks and the bytes between get full
				// masks.
				if (ByteArrayInfo.Length(dotMasks) == IntConstants.Get(468)) {
					dotMasks[IntConstants.Get(472)] = BitHelper.Mask(dotBitIndex, multiplierLookupIndex);
				} else if (ByteArrayInfo.Length(dotMasks) > IntConstants.Get(476)) {
					dotMasks[IntConstants.Get(480)] = BitHelper.Mask(dotBitIndex, IntConstants.Get(484) - dotBitIndex);
					dotMasks[ByteArrayInfo.Length(dotMasks) - IntConstants.Get(488)] = BitHelper.Mask(IntConstants.Get(492), (dotBitIndex + multiplierLookupIndex) % IntConstants.Get(496));
					if (ByteArrayInfo.Length(dotMasks) > IntConstants.Get(500)) {
						for (int i = IntConstants.Get(504); i < ByteArrayInfo.Length(dotMasks) - IntConstants.Get(516); i += IntConstants.Get(512)) {
							dotMasks[i] = (byte)IntConstants.Get(508);
						}
					}
				}

				// Every dot mask is inverted, so the stored masks keep the bits outside the dot
				// range.
				for (int i = IntConstants.Get(520); i < ByteArrayInfo.Length(dotMasks); i += IntConstants.Get(524)) {
					dotMasks[i] = (byte)~dotMasks[i];
				}

				// Advances past the dot bits so the number part starts right after them.
				totalBits += multiplierLookupIndex;
				bitPosition += multiplierLookupIndex;
			}

			// The number mask is built in the same way as the dot mask, with startingBit as its
			// width.
			numberByteIndex = bitPosition / IntConstants.Get(528);
			numberBitIndex = bitPosition % IntConstants.Get(532);
			temp = (numberBitIndex + startingBit) / IntConstants.Get(536);
			if ((numberBitIndex + startingBit) % IntConstants.Get(540) != 0) {
				temp += IntConstants.Get(544);
			}
			numberMasks = ByteArrayFactory.Create(temp);
			if (ByteArrayInfo.Length(numberMasks) == IntConstants.Get(548)) {
				numberMasks[IntConstants.Get(552)] = BitHelper.Mask(numberBitIndex, startingBit);
			} else if (ByteArrayInfo.Length(numberMasks) > IntConstants.Get(556)) {
				numberMasks[IntConstants.Get(560)] = BitHelper.Mask(numberBitIndex, IntConstants.Get(564) - numberBitIndex);
				numberMasks[ByteArrayInfo.Length(numberMasks) - IntConstants.Get(568)] = BitHelper.Mask(IntConstants.Get(572), (numberBitIndex + startingBit) % IntConstants.Get(576));
				if (ByteArrayInfo.Length(numberMasks) > IntConstants.Get(580)) {
					for (int i = IntConstants.Get(584); i < ByteArrayInfo.Length(numberMasks) - IntConstants.Get(596); i += IntConstants.Get(592)) {
						numberMasks[i] = (byte)IntConstants.Get(588);
					}
				}
			}

			// Number masks are also stored inverted.
			for (int i = IntConstants.Get(600); i < ByteArrayInfo.Length(numberMasks); i += IntConstants.Get(604)) {
				numberMasks[i] = (byte)~numberMasks[i];
			}

			totalBits += startingBit;
			bitPosition += startingBit;
		}
		static PendantField() {
			StaticFlag = (IntConstants.Get(608) != 0);
			StaticNumber = IntConstants.Get(612);
			StaticByte = (byte)IntConstants.Get(616);
		}
	}
}
