using System;
namespace VirtualPendant
{
/// <summary>
/// Constructor has no body, so creating a BitHelper sets up no state.
/// </summary>
public class BitHelper {
		public BitHelper() {
		}

		/// <summary>
		/// A byte with count bits set from bit start.
		/// </summary>
		public static byte Mask(int start, int count) => (byte)(((1 << count) - 1) << start);

		/// <summary>
		/// How many bits of the mask are set.
		/// </summary>
		public static int CountBits(byte mask) {
			int count = 0;
			for (; mask != 0; mask &= (byte)(mask - 1)) {
				count++;
			}
			return count;
		}
	}

	/// <summary>
	/// The constructor ignores its string argument, so applying this attribute records nothing at
	/// run time.
	/// </summary>
	class AssemblyInfoAttribute : Attribute {
		public AssemblyInfoAttribute(string str) { }
	}
}
