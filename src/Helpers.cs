using System.IO;
namespace VirtualPendant
{
	internal static class ByteArrayFactory {
		internal static byte[] Create(int length) => new byte[length];
	}

	internal static class ByteArrayInfo {
		internal static int Length(byte[] array) => array.Length;
	}

	internal static class IntArrayFactory {
		internal static int[] Create(int length) => new int[length];
	}

	internal static class IntArrayInfo {
		internal static int Length(int[] array) => array.Length;
	}

	internal static class NullString {
		internal const string Value = null;
	}

	internal static class ObjectText {
		/// <summary>
		/// The message as text, null when there is none.
		/// </summary>
		internal static string Get(object message) => message?.ToString();
	}

	internal static class TextJoin {
		internal static string Concat(string first, string second) => first + second;
	}

	internal static class TextCompare {
		internal static bool Equal(string first, string second) => string.Equals(first, second);
	}

	internal static class StreamDefaults {
		internal static MemoryStream Empty => new MemoryStream(0);
	}

	/// <summary>
	/// The communicator's HostMessage, which the loop sends when it is marked updated.
	/// </summary>
	internal static class PendingMessage {
		internal static byte[] Data;
	}
}
