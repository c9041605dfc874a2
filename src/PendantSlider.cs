using System;
using System.IO;
using Plugins;
namespace VirtualPendant
{
/// <summary>
/// Same layout as PendantField, adding per-byte shifts and bit offsets plus an "updated" indicator
/// bit.
/// </summary>
public class PendantSlider {
		public static bool StaticFlag;
		public static int StaticNumber;
		public static byte ReservedFront;
		public enum SliderType : byte {
			Int = 0,
			Double = 1,
			Other = 2,
		}
		private UCCNCplugin plugin;
		private Communicator communicator;
		private string name;
		private int index;
		private int code;
		private bool isAS3;
		private SliderType type;
		private bool isSigned;
		private int bitsForDot;
		private int bitsForNumber;
		private int position;
		private int totalBits;
		private int signByteIndex;
		private int signBitIndex;
		private byte signMask;
		private int dotByteIndex;
		private int dotBitIndex;
		private int dotByteCount;
		private byte[] dotMasks;
		private int dotShift;
		private int[] dotBitOffsets;
		private int numberByteIndex;
		private int numberBitIndex;
		private int numberByteCount;
		private byte[] numberMasks;
		private int numberShift;
		private int[] numberBitOffsets;
		private int updatedBitByteIndex;
		private int updatedBitIndex;
		private byte updatedBitMask;

		public PendantSlider(string name, int index, int code, bool isAS3, SliderType type,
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

			// The updated-bit location starts from table defaults until SetUpdatedIndicationBit
			// changes it.
			totalBits = IntConstants.Get(768);
			updatedBitByteIndex = IntConstants.Get(772);
			updatedBitIndex = IntConstants.Get(776);
			updatedBitMask = (byte)IntConstants.Get(780);
			int bitPosition = this.position;

			// The sign bit is kept only as a mask. Unlike PendantField, no clear mask is derived.
			if (isSigned) {
				signByteIndex = bitPosition / IntConstants.Get(784);
				signBitIndex = bitPosition % IntConstants.Get(788);
				signMask = (byte)(IntConstants.Get(792) << (signBitIndex & IntConstants.Get(796)));
				totalBits += IntConstants.Get(800);
				bitPosition += IntConstants.Get(804);
			}

			// The dot part is laid out only for the selected slider type.
			if ((byte)type == IntConstants.Get(808)) {
				dotByteIndex = bitPosition / IntConstants.Get(812);
				dotBitIndex = bitPosition % IntConstants.Get(816);
				// Rounds up in the same way as the field layout, to count every byte the dot bits
				// touch.
				dotByteCount = (dotBitIndex + bitsForDot) / IntConstants.Get(820);
				if ((dotBitIndex + bitsForDot) % IntConstants.Get(824) != 0) {
					dotByteCount += IntConstants.Get(828);
				}
				dotMasks = new byte[dotByteCount];
				if (dotMasks.Length == IntConstants.Get(832)) {
					dotMasks[IntConstants.Get(836)] = BitHelper.Mask(dotBitIndex, bitsForDot);
				} else if (dotMasks.Length > IntConstants.Get(840)) {
					dotMasks[IntConstants.Get(844)] = BitHelper.Mask(dotBitIndex, IntConstants.Get(848) - dotBitIndex);
					dotMasks[dotMasks.Length - IntConstants.Get(852)] = BitHelper.Mask(IntConstants.Get(856), (dotBitIndex + bitsForDot - 1) % IntConstants.Get(860) + 1);
					if (dotMasks.Length > IntConstants.Get(864)) {
						for (int i = IntConstants.Get(868); i < dotMasks.Length - IntConstants.Get(880); i += IntConstants.Get(876)) {
							dotMasks[i] = (byte)IntConstants.Get(872);
						}
					}
				}

				// Each byte's offset is the previous offset plus the bit count of the previous
				// byte's mask, giving where that byte's bits sit within the assembled value.
				dotShift = dotBitIndex % IntConstants.Get(884);
				// dotBitOffsets has one entry per dot byte, so it has the same length as dotMasks.
				dotBitOffsets = new int[dotByteCount];
				dotBitOffsets[IntConstants.Get(888)] = IntConstants.Get(892);
				if (dotBitOffsets.Length > IntConstants.Get(896)) {
					for (int i = IntConstants.Get(900); i < dotBitOffsets.Length; i += IntConstants.Get(912)) {
						dotBitOffsets[i] = BitHelper.CountBits(dotMasks[i - IntConstants.Get(904)]) + dotBitOffsets[i - IntConstants.Get(908)];
					}
				}

				// Advances past the dot bits so the number part follows them.
				totalBits += bitsForDot;
				bitPosition += bitsForDot;
			}

			// The number part repeats the dot computation, with bitsForNumber as its width.
			numberByteIndex = bitPosition / IntConstants.Get(916);
			numberBitIndex = bitPosition % IntConstants.Get(920);
			numberByteCount = (numberBitIndex + bitsForNumber) / IntConstants.Get(924);
			if ((numberBitIndex + bitsForNumber) % IntConstants.Get(928) != 0) {
				numberByteCount += IntConstants.Get(932);
			}
			// Unlike PendantField, these masks are not inverted, because the offset pass counts
			// their set bits directly.
			numberMasks = new byte[numberByteCount];
			if (numberMasks.Length == IntConstants.Get(936)) {
				numberMasks[IntConstants.Get(940)] = BitHelper.Mask(numberBitIndex, bitsForNumber);
			} else if (numberMasks.Length > IntConstants.Get(944)) {
				numberMasks[IntConstants.Get(948)] = BitHelper.Mask(numberBitIndex, IntConstants.Get(952) - numberBitIndex);
				numberMasks[numberMasks.Length - IntConstants.Get(956)] = BitHelper.Mask(IntConstants.Get(960), (numberBitIndex + bitsForNumber - 1) % IntConstants.Get(964) + 1);
				if (numberMasks.Length > IntConstants.Get(968)) {
					for (int i = IntConstants.Get(972); i < numberMasks.Length - IntConstants.Get(984); i += IntConstants.Get(980)) {
						numberMasks[i] = (byte)IntConstants.Get(976);
					}
				}
			}

			numberShift = numberBitIndex % IntConstants.Get(988);
			// Accumulates per-byte bit offsets for the number, in the same way as for the dot
			// bits.
			numberBitOffsets = new int[numberByteCount];
			numberBitOffsets[IntConstants.Get(992)] = IntConstants.Get(996);
			if (numberBitOffsets.Length > IntConstants.Get(1000)) {
				for (int i = IntConstants.Get(1004); i < numberBitOffsets.Length; i += IntConstants.Get(1016)) {
					numberBitOffsets[i] = BitHelper.CountBits(numberMasks[i - IntConstants.Get(1008)]) + numberBitOffsets[i - IntConstants.Get(1012)];
				}
			}

			totalBits += bitsForNumber;
			bitPosition += bitsForNumber;
		}
		static PendantSlider() {
			StaticFlag = (IntConstants.Get(1020) != 0);
			StaticNumber = IntConstants.Get(1024);
			ReservedFront = (byte)IntConstants.Get(1028);
		}

		public void SetCommunicator(Communicator communicator) {
			this.communicator = communicator;
		}

		public int GetIndex() {
			return index;
		}

		public void SetUpdatedIndicationBit(int bit) {
			updatedBitByteIndex = bit / 8;
			updatedBitIndex = bit % 8;
			updatedBitMask = (byte)(1 << updatedBitIndex);
		}

		/// <summary>
		/// Slider bits come in the frame whose front byte is ReservedFront, the client's C2H_UPDATE frame.
		/// </summary>
		public static bool HasSliderData(byte[] feedback) {
			return feedback[0] == ReservedFront;
		}

		/// <summary>
		/// When the slider's updated bit is set, its sign, dot and number bits give the value that the
		/// host's field takes.
		/// </summary>
		public void ProcessMessage() {
			byte[] feedback = communicator.DeviceFeedback;
			if ((feedback[updatedBitByteIndex] & updatedBitMask) == 0) {
				return;
			}
			double value = ReadBits(feedback, numberByteIndex, numberShift, numberMasks, numberBitOffsets);
			if (type == SliderType.Double) {
				value /= Math.Pow(10, ReadBits(feedback, dotByteIndex, dotShift, dotMasks, dotBitOffsets));
			}
			if (isSigned && (feedback[signByteIndex] & signMask) != 0) {
				value = -value;
			}
			plugin.UC.Setfield(isAS3, value, code);
			plugin.UC.Validatefield(isAS3, code);
		}

		private static long ReadBits(byte[] message, int byteIndex, int shift, byte[] masks, int[] bitOffsets) {
			long value = 0;
			for (int i = 0; i < masks.Length; i++) {
				value |= (long)((message[byteIndex + i] & masks[i]) >> (i == 0 ? shift : 0)) << bitOffsets[i];
			}
			return value;
		}
	}
}
